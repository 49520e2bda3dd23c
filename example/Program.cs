// The host's command loop: starts the game at scene Main, then reads one command a line and runs
// frames until the input ends or the game quits.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

const string Usage = "commands: wait S | press KEY | hold KEY | release KEY | click NAME | type NAME [TEXT] | scroll N | show";

Scenes.Boot();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    string command = words.FirstOrDefault() ?? "";
    string argument = words.Length > 1 ? words[1] : null;
    if (command == "show" && words.Length == 1)
    {
        Show();
    }
    else if (command == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && words.Length == 2)
    {
        Engine.Wait(seconds);
    }
    else if (command == "scroll" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float amount) && words.Length == 2)
    {
        Engine.Scroll(amount);
    }
    else if (command is "press" or "hold" or "release" && Enum.TryParse(argument, out KeyCode key) && Enum.IsDefined(key) && words.Length == 2)
    {
        if (command == "press") Engine.Press(key);
        else if (command == "hold") Engine.Hold(key);
        else Engine.Release(key);
    }
    else if (command is "click" or "type" && argument != null && (command == "type" || words.Length == 2))
    {
        GameObject target = Engine.Find(argument);
        TMP_InputField field = target?.GetComponent<TMP_InputField>();
        if (target == null) Console.WriteLine($"no active object {argument}");
        else if (command == "click") Engine.Click(target);
        else if (field == null) Console.WriteLine($"{argument} is no input field");
        else field.text = words.Length > 2 ? words[2] : "";
    }
    else
    {
        Console.WriteLine(Usage);
    }
}

// Prints the scene's name, then each object active in the hierarchy with what it shows.
static void Show()
{
    Console.WriteLine($"scene {SceneManager.GetActiveScene().name}");
    foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy))
    {
        string shows = string.Concat(go.components.Select(component => component switch
        {
            SpriteRenderer r => r.enabled ? $" sprite {r.sprite?.name ?? "none"} {r.color}" : " sprite hidden",
            TextMeshProUGUI t => $" text \"{t.text}\"",
            TMP_InputField f => $" input \"{f.text}\"",
            Image i => $" image {i.sprite?.name ?? "none"} {i.color}",
            Toggle t => t.isOn ? " toggle on" : " toggle off",
            Slider s => $" slider {s.value} ({s.minValue}..{s.maxValue})",
            Button => " button",
            Camera c => $" camera fov {c.fieldOfView:F1} {c.backgroundColor} rect {c.rect}",
            ParticleSystem p => p.isPlaying ? " particles playing" : " particles stopped",
            TrailRenderer t => t.emitting ? " trail emitting" : " trail off",
            Tilemap m => $" {m.tiles.Count} tiles",
            _ => ""
        }));
        Console.WriteLine($"{go.name} {go.transform.position}{shows}");
    }
}
