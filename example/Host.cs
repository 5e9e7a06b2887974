// Host: does what Unity's player does for the game: starts it on the engine stand-in, runs frames
// of 0.02 s and feeds it the mouse and keys from typed commands, printing what happens.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
    static readonly CultureInfo C = CultureInfo.InvariantCulture;

    // Clears the engine, registers the scenes and loads scene 0 on a 1024x768 screen.
    public static void Start()
    {
        Engine.Reset();
        Screen.width = 1024;
        Screen.height = 768;
        Engine.OnSceneLoaded = i => Console.WriteLine($"scene {i} loaded");
        AudioSource.OnPlay = s => Console.WriteLine($"sound {s.gameObject.name}: {s.clip.name}");
        Scenes.Register();
        Engine.LoadScene(0);
    }

    public static void Frames(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0; i--) Engine.Frame();
    }

    // One command: wait S, mouse X Y, click [X Y], type TEXT, screen, find NAME.
    public static void Run(string line)
    {
        string[] w = line.Trim().Split(' ', 2);
        string arg = w.Length > 1 ? w[1] : "";
        float[] n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => float.TryParse(s, NumberStyles.Float, C, out float f) ? f : float.NaN).ToArray();
        switch (w[0])
        {
            case "wait":
                Frames(n[0]);
                break;
            case "mouse":
                Input.SetMouse(n[0], n[1]);
                break;
            case "click":
                if (n.Length >= 2) Input.SetMouse(n[0], n[1]);
                Input.SetButton(true);
                Engine.Frame();
                Input.SetButton(false);
                Engine.Frame();
                break;
            case "type":
                foreach (char c in arg)
                {
                    Input.TypeChar(c);
                    Engine.Frame();
                }
                break;
            case "screen":
                foreach (GUI.Call c in GUI.Calls)
                    Console.WriteLine(string.Format(C, "  {0} ({1:0}, {2:0}, {3:0}x{4:0}) {5} alpha {6:0.##}",
                        c.Kind, c.Rect.x, c.Rect.y, c.Rect.width, c.Rect.height, c.Text == "" ? "-" : c.Text, c.Alpha));
                break;
            case "find":
                foreach (GameObject go in Engine.SceneObjects.Where(g => g.name == arg).ToList()) Console.WriteLine("  " + Describe(go));
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    // Path, position, angles, screen point, renderer state and the clip its Animation plays.
    public static string Describe(GameObject go)
    {
        string path = go.name;
        for (Transform p = go.transform.parent; p != null; p = p.parent) path = p.name + "/" + path;
        Transform t = go.transform;
        Camera cam = Camera.main;
        Vector3 sp = cam == null ? default : cam.WorldToScreenPoint(t.position);
        string screen = sp.z > 0 ? V(sp, 2) : "-";
        Renderer r = go.renderer;
        Animation a = go.animation;
        string clip = a == null ? "-" : a.Cast<AnimationState>().FirstOrDefault(s => a.IsPlaying(s.name))?.name ?? "none";
        return $"{path} at {V(t.position, 3)} angles {V(t.eulerAngles, 3)} screen {screen} renderer {(r == null ? "-" : r.enabled ? "on" : "off")} clip {clip}";
    }

    static string V(Vector3 v, int n) => string.Format(C, n == 2 ? "({0:0}, {1:0})" : "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
}
