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

    /// <summary>Boots the game with a blank save and plays the level scene as save slot 1.</summary>
    public static PlayerMovement Level(bool easyMode = false, int slot = 1)
    {
        Scenes.Boot();
        SaveLoadSystem.instance.SaveBlank();
        SaveLoadSystem.instance.SetEasyMode(easyMode);
        PlayerPrefs.SetInt("level", slot);
        Scenes.Load("Level1");
        return PlayerMovement.Instance;
    }

    /// <summary>Puts the player at a spot and lets it settle there for a few frames.</summary>
    public static void Place(float x, float y = 0.5f)
    {
        PlayerMovement.Instance.transform.position = new Vector3(x, y, 0);
        PlayerMovement.Instance._rigidbody2D.velocity = Vector2.zero;
        Engine.Wait(0.1f);
    }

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
