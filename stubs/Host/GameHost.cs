// Stand-in for the engine's player: runs the start, the frames and a player's input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameHost
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public GameHost(string dataPath = null)
    {
        Engine.Reset();
        if (dataPath != null) Engine.DataPath = dataPath;
        Engine.Boot();
        Engine.Frame();
    }

    public static void Main()
    {
        var host = new GameHost();
        string line;
        while (!Application.QuitRequested && (line = Console.In.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(host.Do(line));
            Console.Out.Flush();
        }
    }

    public string Do(string line)
    {
        // The line splits into at most three words, so for "type" everything after the field name
        // stays one text, spaces included.
        string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            switch (w[0])
            {
                case "wait": Engine.Run(F(w[1])); return "";
                case "click": return Click(w[1]);
                case "type": return Type(w[1], w.Length > 2 ? w[2] : "");
                case "tap": return Hold(w[1], 0);
                case "hold": return Hold(w[1], F(w[2]));
                case "drag": return Drag(F(w[1]), F(w[2]));
                case "pinch": return Pinch(F(w[1]));
                case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1])); Engine.Frame(); return "";
                case "screen": return Screen();
                default: return "unknown command: " + w[0] + "\n";
            }
        }
        catch (IndexOutOfRangeException) { return "missing argument: " + line + "\n"; }
        catch (Exception e)
        {
            Debug.LogException(e);
            return "error: " + (e.InnerException ?? e).Message + "\n";
        }
    }

    static float F(string s) => float.Parse(s, Inv);

    // The newest active object of that name (a path's tail also matches) that has a T.
    static T Find<T>(string name) where T : Component =>
        Engine.AllObjects.Where(g => g.activeInHierarchy && ("/" + Path(g)).EndsWith("/" + name))
            .Select(g => g.GetComponent<T>()).LastOrDefault(c => c != null);

    string Click(string name)
    {
        Button b = Find<Button>(name);
        // A Button of that name is tried first, and a Toggle is pressed only when no Button is
        // found.
        bool done = b != null ? b.Press() : Find<Toggle>(name) is Toggle t && t.Press();
        if (done) Engine.Frame();
        return done ? "" : "cannot click " + name + "\n";
    }

    string Type(string name, string text)
    {
        InputField f = Find<InputField>(name);
        if (f == null || !f.Type(text)) return "cannot type into " + name + "\n";
        Engine.Frame();
        return "";
    }

    string Hold(string name, float seconds)
    {
        Collider c = Find<Collider>(name);
        Camera cam = Camera.main;
        if (c == null || cam == null) return "cannot tap " + name + "\n";
        Vector3 p = cam.WorldToScreenPoint(c.bounds.center);
        Input.SetMouse(p, true);
        Engine.Frame();
        if (seconds > 0) Engine.Run(seconds);
        Input.SetMouse(p, false);
        Engine.Frame();
        return "";
    }

    // Fingers move from their start by the given screen offsets over a few frames.
    static void Touches(params (Vector2 from, Vector2 by)[] fingers)
    {
        const int steps = 10;
        // Step 0 begins the touches, steps 1 to 10 each move a tenth of the offset, and step 11
        // ends them at the full offset. A drag therefore takes twelve frames, plus one more with
        // no touches.
        for (int s = 0; s <= steps + 1; s++)
        {
            Input.SetTouches(fingers.Select((f, i) => new Touch
            {
                fingerId = i,
                position = f.from + f.by * Mathf.Min(s, steps) / steps,
                deltaPosition = s == 0 || s > steps ? Vector2.zero : f.by / steps,
                phase = s == 0 ? TouchPhase.Began : s > steps ? TouchPhase.Ended : TouchPhase.Moved
            }).ToArray());
            Engine.Frame();
        }
        Input.SetTouches();
        Engine.Frame();
    }

    static Vector2 Centre => new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

    string Drag(float dx, float dy)
    {
        Touches((Centre, new Vector2(dx, dy)));
        return "";
    }

    string Pinch(float factor)
    {
        Vector2 d = new Vector2(100, 0);
        // The fingers start 200 pixels apart and each moves outward by 100 × (factor − 1). A
        // factor of 2 ends them 400 apart, and 0.5 ends them 100 apart.
        Touches((Centre - d, -d * (factor - 1)), (Centre + d, d * (factor - 1)));
        return "";
    }

    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    public string Screen()
    {
        var sb = new StringBuilder();
        foreach (GameObject g in Engine.AllObjects.Where(o => o.transform.parent == null && o.activeSelf)) Print(g, sb);
        foreach (string label in GUILayout.Labels) sb.Append($"gui: \"{label}\"\n");
        Camera cam = Camera.main;
        if (cam != null)
        {
            Vector3 p = cam.transform.position;
            sb.Append(string.Format(Inv, "camera at ({0:0.#}, {1:0.#}, {2:0.#}) fov {3:0.#}\n", p.x, p.y, p.z, cam.fieldOfView));
        }
        return sb.ToString();
    }

    static void Print(GameObject g, StringBuilder sb)
    {
        string path = Path(g);
        if (g.GetComponent<Text>() is Text t && t.enabled && t.text != "") sb.Append(Labelled(g) != null ? At(g, path, t.text) : $"{path}: \"{t.text}\"\n");
        if (g.GetComponent<TMP_Text>() is TMP_Text m && m.enabled && m.text != "") sb.Append($"{path}: \"{m.text}\"\n");
        if (g.GetComponent<TextMesh>() is TextMesh tm && tm.text != "") sb.Append(At(g, path, tm.text));
        if (g.GetComponent<Button>() is Button b && b.enabled)
            sb.Append($"{path}: [button{(b.IsInteractable() ? "" : ", disabled")}]\n");
        if (g.GetComponent<Toggle>() is Toggle tg && tg.enabled) sb.Append($"{path}: [toggle {(tg.isOn ? "on" : "off")}]\n");
        if (g.GetComponent<InputField>() is InputField f && f.enabled) sb.Append($"{path}: [input \"{f.text}\"]\n");
        for (int i = 0; i < g.transform.childCount; i++)
        {
            GameObject c = g.transform.GetChild(i).gameObject;
            if (c.activeSelf) Print(c, sb);
        }
    }

    // The mesh that a label in the world (a tower's or a unit's count) labels: the first MeshRenderer under the label's parent.
    static Renderer Labelled(GameObject g) => g.transform.parent != null ? g.transform.parent.GetComponentInChildren<MeshRenderer>() : null;

    static string At(GameObject g, string path, string text)
    {
        Renderer r = Labelled(g);
        Vector3 p = g.transform.position;
        return string.Format(Inv, "{0}: \"{1}\" at ({2:0.#}, {3:0.#})", path, text, p.x, p.z) +
            (r != null && r.material != null ? $" colour {Name(r.material.color)}\n" : "\n");
    }

    static readonly (string name, Color c)[] Colours =
    {
        ("red", Color.red), ("green", Color.green), ("blue", Color.blue), ("yellow", Color.yellow),
        ("white", Color.white), ("grey", Color.grey), ("black", Color.black), ("cyan", Color.cyan), ("magenta", Color.magenta)
    };

    static string Name(Color c)
    {
        // This uses the approximate ==, so a colour only a rounding error off a named one still
        // prints under that name.
        foreach (var n in Colours) if (n.c == c) return n.name;
        return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", c.r, c.g, c.b);
    }
}
