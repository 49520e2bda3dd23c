// What the tests share: they run one at a time, since the engine is one static state, and they
// click and read objects by the names the scenes give them.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public static GameObject Find(string name) => Engine.Find(name) ?? throw new Exception($"no active object {name}");

    public static void Click(string name) => Engine.Click(Find(name));

    public static T Get<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>Runs the action and gives back what it wrote to standard output and error.</summary>
    public static string Output(Action action)
    {
        TextWriter output = Console.Out, error = Console.Error;
        StringWriter written = new();
        Console.SetOut(written);
        Console.SetError(written);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return written.ToString();
    }
}
