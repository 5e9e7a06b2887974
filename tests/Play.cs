// Test helpers: every test starts on a cleared engine; frames, clicks and keys as the host feeds
// them; cells and a 3x3x3 cube as the levels hold them; the example's levels; code run in OnGUI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected Play()
    {
        Engine.Reset();
        Engine.OnSceneLoaded = null;
        AudioSource.OnPlay = null;
        Screen.width = 1024;
        Screen.height = 768;
    }

    protected static void Frames(int n = 1)
    {
        for (; n > 0; n--) Engine.Frame();
    }

    // Runs frames until the condition holds (at most max); returns how many ran.
    protected static int FramesUntil(Func<bool> done, int max = 5000)
    {
        int n = 0;
        while (!done() && n < max) { Engine.Frame(); n++; }
        return n;
    }

    // The button is held for one frame and released on the next, the frame a click counts on.
    protected static void Click()
    {
        Input.SetButton(true);
        Engine.Frame();
        Input.SetButton(false);
        Engine.Frame();
    }

    // One key a frame.
    protected static void Type(string keys)
    {
        foreach (char c in keys)
        {
            Input.TypeChar(c);
            Engine.Frame();
        }
    }

    protected static T Add<T>(GameObject go) where T : Component => (T)go.AddComponent(typeof(T));

    protected static GameObject Obj(string name, Vector3 pos = default, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.position = pos;
        if (parent != null) g.transform.parent = parent;
        return g;
    }

    protected static GameObject Prefab(string name)
    {
        var g = new GameObject(name);
        Engine.MakePrefab(g);
        return g;
    }

    protected static IEnumerable<GameObject> Live(string name) => Engine.SceneObjects.Where(g => g.name == name);

    // Runs the action in OnGUI every frame, where the game's scripts make their GUI calls.
    protected static void OnGui(Action gui) => Add<Hook>(Obj("Hook")).gui = gui;

    // A cell as the levels hold it: cube_Box with a tiles_attributes whose tile1..tile6 have these
    // types (Passable for those not given).
    protected static Transform Cell(Vector3 pos, Transform parent = null, params tileTypes[] faces)
    {
        var a = Add<tiles_attributes>(Obj("cube_Box", pos, parent));
        var t = new Tile[6];
        for (int i = 0; i < 6; i++) t[i] = new Tile { tileType = i < faces.Length ? faces[i] : tileTypes.Passable };
        (a.tile1, a.tile2, a.tile3, a.tile4, a.tile5, a.tile6) = (t[0], t[1], t[2], t[3], t[4], t[5]);
        return a.transform;
    }

    // The level's cube: "Cube" holding 27 passable cells at whole coordinates 0..2, as [x, y, z].
    protected static Transform[,,] Cube()
    {
        var root = Obj("Cube").transform;
        var cells = new Transform[3, 3, 3];
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 3; y++)
                for (int z = 0; z < 3; z++)
                    cells[x, y, z] = Cell(new Vector3(x, y, z), root);
        return cells;
    }

    // Quarter turns as transformations_rotate leaves a cell: 'X' a row turn, 'Z' a column turn,
    // in that order, each about the world axis.
    protected static void Turn(Transform cell, string turns)
    {
        foreach (char c in turns)
            cell.rotation = Quaternion.AngleAxis(90, c == 'X' ? Vector3.right : Vector3.forward) * cell.rotation;
    }

    // A level of the example as a player reaches it: the menu makes the Settings and the
    // persistent sounds, the level loads (no speech: not the first level played) and runs until
    // input opens at 5.5 s.
    protected static void Level(int index)
    {
        Scenes.Register();
        Engine.LoadScene(0);
        Frames(1);
        GameObject.Find("Settings").GetComponent<gui_store>().showSpeechBubbles = false;
        Engine.LoadScene(index);
        Frames(300);
    }
}

public class Hook : MonoBehaviour
{
    public Action gui;

    void OnGUI() => gui?.Invoke();
}
