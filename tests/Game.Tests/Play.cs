// Plays the scenes as the start builds them, frame by frame with keys, the output captured.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly StringWriter output = new StringWriter();

    protected Play(string scene = "Maze1")
    {
        Console.SetOut(output);
        Engine.Reset();
        TeleporterStartHole.blackCounter = TeleporterStartHole.whiteCounter = TeleporterStartHole.totalTeleportCount = 0;
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Step();
    }

    public virtual void Dispose() => Engine.Reset();

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static Vector3 At(string name) => GameObject.Find(name).transform.position;

    protected static string Text(string panel) => Shown(panel) ? Find<TextMeshProUGUI>(panel + "Text").text : null;

    protected static string[] Items() => GameObject.Find("InventoryPanel").GetComponentsInChildren<Image>().Select(i => i.sprite.name).ToArray();

    protected static void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.Step();
    }

    protected static void Hold(KeyCode key, float seconds)
    {
        Input.Hold(key, true);
        Engine.Run(seconds);
        Input.Hold(key, false);
    }

    // Puts the player where the object stands, as walking there would, and lets a frame pass.
    protected static void Stand(string name)
    {
        GameObject.Find("Player").transform.position = At(name);
        Engine.Step();
    }

    // Space once each line has had time to be typed; the panel's text after each press (null once hidden).
    protected static List<string> Say(string panel, int presses)
    {
        List<string> said = new List<string>();
        for (int i = 0; i < presses; i++)
        {
            Press(KeyCode.Space);
            Engine.Run(4f);
            said.Add(Text(panel));
        }
        return said;
    }

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.2f, $"{actual} is not near {expected}");
}
