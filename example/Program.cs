// The start: it does the engine's part for the game's scripts. It loads "Start", then reads one command a line
// from standard input (a key name such as Space, Escape, W, A, S, D, LeftArrow: pressed for one frame;
// "hold KEY SECONDS"; "wait SECONDS"), runs the frames and prints what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.relayUrl = Environment.GetEnvironmentVariable("RELAY_URL") ?? Scenes.relayUrl;
        Scenes.Register();
        Engine.LoadScene("Start");
        Engine.Step();
        Screen.Print();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "hold" && Key(words[1], out KeyCode key) && Seconds(words[2], out float held))
            {
                Input.Hold(key, true);
                Engine.Run(held);
                Input.Hold(key, false);
            }
            else if (words.Length == 2 && words[0] == "wait" && Seconds(words[1], out float waited))
            {
                Engine.Run(waited);
            }
            else if (words.Length == 1 && Key(words[0], out KeyCode pressed))
            {
                Input.Press(pressed);
                Engine.Step();
            }
            else if (words.Length > 0)
            {
                Console.WriteLine("Commands: a key (Space, Escape, W, A, S, D, LeftArrow, ...), hold KEY SECONDS, wait SECONDS");
            }
            Screen.Print();
        }
        Engine.Reset();
    }

    private static bool Key(string word, out KeyCode key) => Enum.TryParse(word, true, out key) && Enum.IsDefined(key);

    private static bool Seconds(string word, out float seconds) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
}

// What the screen would show, as lines; each print gives the lines that changed since the last one.
public static class Screen
{
    private static Dictionary<string, string> shown = new Dictionary<string, string>();
    private static readonly Dictionary<string, HashSet<Vector3Int>> seen = new Dictionary<string, HashSet<Vector3Int>>();

    public static void Print()
    {
        Dictionary<string, string> now = new Dictionary<string, string>();
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            if (go.transform is RectTransform && go.transform.parent is null)
            {
                now[go.name] = go.name + ": " + string.Join(" | ", go.Tree().Skip(1).Where(o => o.activeInHierarchy).Select(Element).Where(e => e != null));
            }
            if (go.GetComponent<Rigidbody2D>() != null || go.GetComponent<Camera>() != null || go.GetComponent<LightMovement>() != null || go.GetComponent<RedMovement>() != null)
            {
                now[go.name + " position"] = $"{go.name} at ({go.transform.position.x:0.00}, {go.transform.position.y:0.00})";
            }
            Light2D light = go.GetComponent<Light2D>();
            if (light != null)
            {
                now[go.name + " light"] = $"{go.name}: {(light.enabled ? "on" : "off")}, intensity {light.intensity:0.00}";
            }
            Tilemap map = go.GetComponent<Tilemap>();
            if (map != null)
            {
                now[go.name + " tiles"] = Rows(go.name, map);
            }
        }
        foreach (KeyValuePair<string, string> item in now.Where(i => !shown.TryGetValue(i.Key, out string old) || old != i.Value))
        {
            Console.WriteLine(item.Value);
        }
        foreach (string gone in shown.Keys.Except(now.Keys))
        {
            Console.WriteLine(gone + ": hidden");
        }
        shown = now;
    }

    // A text in quotes; a button or slider by name, marked "> " when highlighted or selected; an item by its sprite.
    private static string Element(GameObject go)
    {
        TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
        Image image = go.GetComponent<Image>();
        Slider slider = go.GetComponent<Slider>();
        if (text != null)
        {
            return "\"" + text.text + "\"";
        }
        if (go.GetComponent<Button>() != null || slider != null)
        {
            bool lit = (image != null && image.enabled && image.color.a > 0.5f) || EventSystem.current?.currentSelectedGameObject == go;
            return (lit ? "> " : "") + go.name + (slider != null ? $" {slider.value:0.0}" : "");
        }
        return image?.sprite?.name;
    }

    // The tilemap's rows that have held a tile, # for a tile and . for none, over the columns that have held one.
    private static string Rows(string name, Tilemap map)
    {
        if (!seen.TryGetValue(name, out HashSet<Vector3Int> cells))
        {
            seen[name] = cells = new HashSet<Vector3Int>();
        }
        cells.UnionWith(map.cells);
        if (cells.Count == 0)
        {
            return name + ": empty";
        }
        int minX = cells.Min(c => c.x);
        int maxX = cells.Max(c => c.x);
        IEnumerable<string> rows = cells.Select(c => c.y).Distinct().OrderDescending()
            .Select(y => new string(Enumerable.Range(minX, maxX - minX + 1).Select(x => map.HasTile(new Vector3Int(x, y, 0)) ? '#' : '.').ToArray()) + "  y " + y);
        return $"{name}, x from {minX}:\n" + string.Join("\n", rows);
    }
}
