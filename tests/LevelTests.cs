// The levels, played through the host with the mouse and keys; and the host tests' player:
// host commands, waits on the game's state, and reads of the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The host tests' base: a player on the example's host, and reads of what the game did.
public abstract class HostPlay : Play, IDisposable
{
    /// <summary>
    /// Each played sound is stored as "object:clip" by the hook set in Start; tests clear the list
    /// just before the step whose sounds they check.
    /// </summary>
    protected static readonly List<string> Played = new();
    /// <summary>
    /// Scene indices in load order. Start does not clear this list, so a test clears it just before
    /// the load it checks.
    /// </summary>
    protected static readonly List<int> Loads = new();

    // A fresh game at the menu, with the level counter (static in events_game) back at level 1.
    protected static void Start()
    {
        Host.Start();
        // The counter is static, so a game started in one test would otherwise begin at the level
        // that an earlier test reached.
        Counter = 1;
        Played.Clear();
        Engine.OnSceneLoaded = Loads.Add;
        AudioSource.OnPlay = s => Played.Add(s.gameObject.name + ":" + s.clip.name);
    }

    // events_game's level counter, static: it outlives scene loads and tests.
    protected static int Counter
    {
        // The field is static, so it is read and written with a null target.
        get => (int)CounterField.GetValue(null);
        set => CounterField.SetValue(null, value);
    }

    static readonly FieldInfo CounterField = typeof(events_game).GetField("currentLevel", BindingFlags.NonPublic | BindingFlags.Static);

    // Leaves the level counter as a new game has it, for the tests that follow.
    public void Dispose() => Counter = 1;

    /// <summary>
    /// Lines run one after another; this file uses "wait" with seconds, "click" and "mouse" with
    /// screen x and y, and "type" with keys.
    /// </summary>
    protected static void Run(params string[] lines)
    {
        foreach (string l in lines) Host.Run(l);
    }

    /// <summary>
    /// Seconds become a frame budget by dividing by Engine.FrameTime and truncating, so 3 s at a
    /// frame time of 0.02 s gives 150 frames. The condition is checked once more afterwards so the
    /// caller can assert on the result.
    /// </summary>
    protected static bool WaitFor(Func<bool> done, float seconds)
    {
        FramesUntil(done, (int)(seconds / Engine.FrameTime));
        return done();
    }

    /// <summary>
    /// Public and private instance fields are both found, which is how the private karmaList and
    /// old_cursor are read.
    /// </summary>
    protected static object Get(object o, string field) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Matches by prefix because bubble and restart texts can carry more after their name, such as
    /// en_bubble1.
    /// </summary>
    protected static bool Shows(string kind, string prefix) => GUI.Calls.Any(c => c.Kind == kind && c.Text.StartsWith(prefix));

    /// <summary>
    /// GetComponentsInChildren includes the object's own transform, so callers see the object
    /// itself as well as all its descendants.
    /// </summary>
    protected static IEnumerable<Transform> Kids(GameObject go) => go.GetComponentsInChildren(typeof(Transform)).Cast<Transform>();

    protected static int Named(string name) => Live(name).Count();

    protected static GameState State => camera_Clicker.state;
    /// <summary>
    /// Null once the monk's clone is gone, which the winning waits use to detect that it has left
    /// the level.
    /// </summary>
    protected static Transform Monk => GameObject.Find("Monk(Clone)")?.transform;
    /// <summary>
    /// Height is dropped and x and z are rounded to the nearest cell, so (1.02, 2.5, 0.98) gives
    /// (1, 1).
    /// </summary>
    protected static (int, int) CellOf(Transform t) => ((int)Math.Round(t.position.x), (int)Math.Round(t.position.z));

    // The top face as the game reads it: [x][z] cells.
    protected static Transform Top(int x, int z) =>
        (Transform)((UnityScript.Lang.Array)Find<transformations_rotate>("Main Camera").GetTopGrid()[x])[z];

    /// <summary>
    /// Uses the pathfinding's own reading of a top cell; the karma cube type is 3, the same value
    /// KarmaTests passes to InstantiateObject for it.
    /// </summary>
    protected static int TypeAt(int x, int z) => Find<algorithms_pathfinding>("Main Camera").GetCellType(Top(x, z));

    protected static void Level1()
    {
        Start();
        // The click hits the menu's start button; the level then has up to 3 seconds to load.
        Run("wait 0.5", "click 512 566");
        Assert.True(WaitFor(() => Application.loadedLevel == 1, 3));
        Run("wait 0.1");
    }

    // Clicks the monk's speech bubbles away until input opens.
    protected static void Speech()
    {
        // Each round waits 1.3 s, which is longer than a bubble's fade in (0.8 alpha a second,
        // about 1.25 s), because clicks made during the fade are lost. After 12 rounds it gives
        // up, and the assertion reports the state.
        for (int i = 0; i < 12 && State != GameState.input; i++) Run("wait 1.3", "click 300 700");
        Assert.Equal(GameState.input, State);
    }

    // Clicks and waits until the monk can be played again.
    protected static void Move(string click, float seconds = 15)
    {
        Run("click " + click);
        // The failure message carries the click and the state the game was left in.
        Assert.True(WaitFor(() => State == GameState.input, seconds), click + ": " + State);
    }

    // Level 1's win: karma at 2,0, row 1 turned, karma at 1,1, gate bubble, walk to the finish.
    protected static void WinLevel1()
    {
        Move("512 431");
        Move("410 325");
        // This step ends in speech_gate instead of input, so it cannot use Move.
        Run("click 512 502");
        Assert.True(WaitFor(() => State == GameState.speech_gate, 5), "gate: " + State);
        // The wait lets the gate bubble appear, so the next click closes it instead of walking.
        Run("wait 1.4");
        Move("648 502");
        // With the gate bubble gone, this click walks to the finish; level 2 then has 20 seconds
        // to load.
        Run("click 648 502");
        Assert.True(WaitFor(() => Application.loadedLevel == 2, 20));
    }
}

/// <summary>
/// Each test starts its own game through Level1, and Dispose resets the level counter afterwards.
/// </summary>
public class LevelTests : HostPlay
{
    // The one object of that name at that spot in the cube (none or two throw).
    static Transform Tile(string name, float x, float y, float z) =>
        Kids(GameObject.Find("Cube")).Single(t => t.name == name && Near(t, x, y, z));

    /// <summary>
    /// Positions count as equal within 0.01 units, which absorbs float drift after rotations.
    /// </summary>
    static bool Near(Transform t, float x, float y, float z) => Vector3.Distance(t.position, new Vector3(x, y, z)) < 0.01f;

    /// <summary>
    /// Checks the object's own renderer and every descendant's, so a tile counts as shown if any of
    /// its parts is drawn.
    /// </summary>
    static bool Visible(Transform t) => Kids(t.gameObject).Any(k => k.renderer != null && k.renderer.enabled);

    static IEnumerable<Transform> Boxes => Kids(GameObject.Find("Cube")).Where(t => t.name == "cube_Box");

    /// <summary>
    /// Counts only karma cubes still under the cube; a picked-up one no longer counts here even
    /// while it is still alive.
    /// </summary>
    static int CubeKarma => Kids(GameObject.Find("Cube")).Count(t => t.name == "tile_Karmakube");

    static gui_store Store => Find<gui_store>("Settings");

    static Vector3 At(string name) => GameObject.Find(name).transform.position;

    /// <summary>
    /// Slot objects are told apart by their prefab clone names, karma_slot_empty or
    /// karma_slot_full.
    /// </summary>
    static string[] Slots => ((GameObject[])Get(Find<karma_score>("KarmaScore"), "karmaList")).Select(g => g.name).ToArray();

    [Fact]
    public void LevelStartPlacesTilesAndPlaysTheIntro()
    {
        // The level-1 play is only the way to reach level 2; every check below is about level 2's
        // start.
        Level1();
        Speech();
        WinLevel1();
        Run("wait 0.1");
        var cube = GameObject.Find("Cube").transform;
        var tiles = Kids(cube.gameObject).Where(t => t.name.StartsWith("tile_")).ToList();
        Assert.Equal(54 + 6, tiles.Count);
        // The karma cube floats half a unit above the top cell (1,2,1) that is its parent.
        Assert.Equal(new Vector3(1, 2, 1), Tile("tile_Karmakube", 1, 2.5f, 1).parent.position);
        Tile("tile_Forrest_b", 0, 2.5f, 1);
        var soldiers = new[] { Tile("tile_Soldiers", 0, 2.5f, 2), Tile("tile_Soldiers", 1, 0, -0.5f), Tile("tile_Soldiers", 2.5f, 0, 1) };
        Tile("tile_Forrest_c", 1, 2, -0.5f);
        Tile("tile_Karmakube", 2, 1, -0.5f);
        Tile("tile_Karmakube", 2.5f, 0, 2);
        // Soldiers on a side play the hanging idle, and the one on top stands.
        Assert.True(soldiers[1].animation.IsPlaying("hangs on the side idle") && soldiers[2].animation.IsPlaying("hangs on the side idle"));
        Assert.True(soldiers[0].animation.IsPlaying("standing idle"));
        var ground = tiles.Where(t => t.name == "tile_Passable").ToList();
        Assert.Equal(45 + 6, ground.Count);
        // Ground tiles are drawn through the cube's combined mesh, so their own renderers are off.
        Assert.All(ground, t => Assert.False(t.renderer.enabled));
        // Each ground tile adds 8 vertices to the combined mesh, so 51 tiles give 408.
        Assert.Equal(8 * ground.Count, cube.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.True(cube.renderer.enabled);
        Assert.DoesNotContain(GUI.Calls, c => c.Text.StartsWith("en_bubble"));

        // The fade box is the one wider than the screen. A drop of more than 0.3 within a second
        // shows that the fade in is running.
        var fade = GUI.Calls.Single(c => c.Kind == "Box" && c.Rect.width > Screen.width).Alpha;
        Run("wait 1");
        Assert.True(GUI.Calls.Single(c => c.Kind == "Box" && c.Rect.width > Screen.width).Alpha < fade - 0.3f);
        Assert.True(WaitFor(() => State == GameState.startup, 2));
        float t0 = Time.timeSinceLevelLoad;
        var portal = GameObject.Find("portal_opening(Clone)");
        // The portal has to appear within 1.1 s of startup, and its gate is drawn while the monk
        // is still hidden.
        Assert.True(WaitFor(() => portal.animation.IsPlaying("appear"), 1.1f));
        Assert.True(Kids(portal).Single(t => t.name == "skn_gate").renderer.enabled);
        Assert.False(Monk.renderer.enabled);
        Assert.True(WaitFor(() => Monk.animation.IsPlaying("portal out"), 2.1f));
        Assert.True(Monk.renderer.enabled);
        Assert.True(WaitFor(() => State == GameState.input, 3));
        // The intro, from startup to input, must last between 5.45 and 5.6 seconds.
        Assert.InRange(Time.timeSinceLevelLoad - t0, 5.45f, 5.6f);
        var music = Find<audio_PersistentSounds>("audio_PersistentSounds").inGameMusicSource;
        Assert.True(music.isPlaying);
        Assert.Equal("inGameClips1", music.clip.name);
        Assert.True(GameObject.Find("soundscape_wind").audio.isPlaying);
    }

    [Fact]
    public void SpeechBubblesOnePerClickWithArrows()
    {
        Level1();
        // Right after the load the game waits in pre_speech, and the first bubble comes within 3
        // seconds.
        Assert.Equal(GameState.pre_speech, State);
        Assert.True(WaitFor(() => State == GameState.speech, 3));
        Run("wait 1.3");
        Assert.True(Monk.renderer.enabled && Monk.animation.IsPlaying("speech"));
        Assert.True(Shows("Button", "en_bubble1"));
        Run("click 300 700", "wait 1.3");
        Assert.True(Shows("Button", "en_bubble2"));
        // This is the level bar's button for level 1 (see LevelBarRestartsTheCurrentLevel), so the
        // level restarts in the middle of the speech.
        Run("click 24 744", "wait 0.1");
        Assert.Equal(GameState.pre_speech_restart, State);
        Assert.True(Store.levelRestarted);
        Assert.True(WaitFor(() => State == GameState.speech, 3));
        Run("wait 1.3");
        Assert.True(Shows("Button", "en_bubble1"));
        var cursor = Find<mouse_cursor>("GUI");
        // After the restart the speech runs five bubbles. Only the fourth shows the column arrow
        // and row arrows at x 1 and x 2; on the others the single row arrow is parked at 1000,
        // which is hidden.
        for (int i = 1; i <= 5; i++)
        {
            Assert.True(Shows("Button", "en_bubble" + i), "bubble " + i);
            Assert.Equal(i == 4, cursor.tmpColArrow != null);
            float[] rows = Engine.SceneObjects.Where(g => g.name == "arrow_row(Clone)").Select(g => g.transform.position.x).OrderBy(x => x).ToArray();
            Assert.Equal(i == 4 ? new float[] { 1, 2 } : new float[] { 1000 }, rows);
            Run("click 300 700", "wait 1.3");
        }
        // Once the last bubble is clicked away, speech bubbles are switched off in the store and
        // none is drawn.
        Assert.Equal(GameState.input, State);
        Assert.False(Store.showSpeechBubbles);
        Assert.DoesNotContain(GUI.Calls, c => c.Text.StartsWith("en_bubble"));
    }

    [Fact]
    public void HoverShowsArrowsAndTrail()
    {
        Level1();
        Speech();
        // Each pointed spot shows exactly one arrow. The allowed and not-allowed shapes of a row
        // or column swap, and the unused one moves back to 1000.
        Run("mouse 410 325", "wait 0.1");
        Assert.Equal(1, At("arrow_row(Clone)").x);
        Assert.Equal(1000, At("arrow_row_no(Clone)").x);
        Run("mouse 355 366", "wait 0.1");
        Assert.Equal(0, At("arrow_row_no(Clone)").x);
        Assert.Equal(1000, At("arrow_row(Clone)").x);
        Run("mouse 669 366", "wait 0.1");
        Assert.Equal(2, At("arrow_column(Clone)").z);
        Assert.Equal(1000, At("arrow_row_no(Clone)").x);
        Run("mouse 549 277", "wait 0.1");
        Assert.Equal(0, At("arrow_column_no(Clone)").z);
        Assert.Equal(1000, At("arrow_column(Clone)").z);

        // Pointing at the finish cell draws a path of three marks that goes around the cell (0,1),
        // plus a last mark at (2,2).
        Run("mouse 648 502", "wait 0.1");
        Assert.Equal(1000, At("arrow_column_no(Clone)").z);
        var marks = Engine.SceneObjects.Where(g => g.name == "trail_mark(Clone)").Select(g => CellOf(g.transform)).ToList();
        Assert.Equal(3, marks.Count);
        Assert.DoesNotContain((0, 1), marks);
        Assert.Equal((2, 2), CellOf(GameObject.Find("trail_mark_last(Clone)").transform));
        // Pointing at a cell that cannot be walked clears the whole trail and leaves the cursor as
        // Impassable.
        Run("mouse 449 529", "wait 0.1");
        Assert.Equal(0, Named("trail_mark(Clone)") + Named("trail_mark_last(Clone)"));
        Assert.Equal(CursorTypes.Impassable, Get(Find<mouse_cursor>("GUI"), "old_cursor"));
    }

    [Fact]
    public void WalkAroundTreesAndCollectKarma()
    {
        Level1();
        Speech();
        var cells = new List<(int, int)>();
        Run("click 512 502");
        // The monk's cell is recorded on every waited frame, so the distinct cells show the path:
        // it goes around the tree instead of crossing (0,1).
        Assert.True(WaitFor(() => { cells.Add(CellOf(Monk)); return State == GameState.input; }, 5));
        Assert.Equal((1, 1), CellOf(Monk));
        Assert.Equal(new[] { (0, 0), (1, 0), (1, 1) }, cells.Distinct());
        Assert.True(Monk.animation.IsPlaying("standing idle"));
        Assert.Equal(new[] { "karma_slot_empty(Clone)", "karma_slot_empty(Clone)" }, Slots);

        // Picking up the karma at (2,0) bursts particles at once and leaves two karma cubes on the
        // cube. The first slot fills within 3 seconds, while the second stays empty.
        Move("512 431");
        Assert.Equal((2, 0), CellOf(Monk));
        var burst = GameObject.Find("karma_explosion(Clone)");
        Assert.True(Kids(burst).Single(t => t.name == "particles_burst").particleEmitter.emitCount > 0);
        Assert.Equal(2, CubeKarma);
        Assert.True(WaitFor(() => Slots[0] == "karma_slot_full(Clone)", 3));
        Assert.Equal("karma_slot_empty(Clone)", Slots[1]);
        Run("wait 3.1");
        // After 3.1 s only two karma cubes remain alive, so the picked-up one is gone by then.
        Assert.Equal(2, Named("tile_Karmakube"));
    }

    [Fact]
    public void TurnRowsAndColumns()
    {
        Level1();
        Speech();
        Played.Clear();
        var topTree = Tile("tile_Forrest_b", 1, 2.5f, 2);
        var frontKarma = Tile("tile_Karmakube", 1, 1, -0.5f);
        var frontTree = Tile("tile_Forrest_c", 1, 2, -0.5f);
        Assert.True(Visible(topTree));
        // Clicking where the row arrow showed turns row x 1, with a rotate sound from the camera
        // and the front tree's animation "0".
        Run("click 410 325", "wait 0.1");
        Assert.Equal(GameState.rotating, State);
        Assert.Contains(Played, p => p.StartsWith("Main Camera:rotateSounds"));
        Assert.True(frontTree.animation.IsPlaying("0"));
        Assert.True(WaitFor(() => State == GameState.input, 5));
        Run("wait 0.6");
        Assert.Contains(Played, p => p.StartsWith("tile_Forrest_c:treeClips"));
        // Only boxes in row x 1 turn 90 degrees about x. The front karma moves onto the top, and
        // the top tree moves to the back, where it is hidden.
        Assert.All(Boxes, b => Assert.Equal(Math.Round(b.position.x) == 1 ? 90 : 0, Mathf.Round(b.eulerAngles.x)));
        Assert.True(Near(frontKarma, 1, 2.5f, 1) && Near(frontTree, 1, 2.5f, 2) && Near(topTree, 1, 0, 2.5f));
        Assert.Equal(3, TypeAt(1, 1));
        Assert.False(Visible(topTree));

        Played.Clear();
        // Clicking a row and a column that cannot turn plays only the monk's refusal sound, once
        // each, and input stays open.
        Run("click 355 366", "wait 1.1", "click 549 277", "wait 0.1");
        Assert.Equal(GameState.input, State);
        Assert.Equal(new[] { "Monk(Clone):dontRotateSound", "Monk(Clone):dontRotateSound" }, Played);

        var rightKarma = Tile("tile_Karmakube", 2.5f, 1, 1);
        // This turns column z 1: the boxes there turn 90 degrees about z, the right-side karma
        // comes up onto the top, and the karma from the last turn goes to the hidden left side.
        Run("click 614 325");
        Assert.True(WaitFor(() => State != GameState.rotating, 5));
        Run("wait 0.6");
        Assert.All(Boxes, b => Assert.Equal(Math.Round(b.position.z) == 1 ? 90 : 0, Mathf.Round(b.eulerAngles.z)));
        Assert.True(Near(rightKarma, 1, 2.5f, 1) && Near(frontKarma, -0.5f, 1, 1));
        Assert.Equal(3, TypeAt(1, 1));
        Assert.False(Visible(frontKarma));
        Assert.True(Visible(rightKarma));
    }

    [Fact]
    public void SoldierComesUpAndKillsTheMonk()
    {
        Level1();
        Speech();
        Played.Clear();
        var soldier = Tile("tile_Soldiers", 2, 0, -0.5f);
        // Moving next to the soldier's column makes the soldier climb onto the top at (2,0) and
        // mark its three-cell path toward the monk.
        Run("click 471 360");
        Assert.True(WaitFor(() => Named("trail_mark_soldier(Clone)") == 3, 3));
        Assert.Equal(GameState.ai_moving, State);
        Assert.True(Near(soldier, 2, 2.5f, 0));
        Assert.Equal(new[] { (0, 0), (1, 0), (2, 0) }, Engine.SceneObjects.Where(g => g.name == "trail_mark_soldier(Clone)").Select(g => CellOf(g.transform)).OrderBy(c => c));
        // The soldier steps to (1,0), attacks and shoots the monk; restart follows within 6
        // seconds.
        Assert.True(WaitFor(() => State == GameState.ending, 3));
        Assert.True(Near(soldier, 1, 2.5f, 0));
        Assert.True(soldier.animation.IsPlaying("attack"));
        Assert.True(Monk.animation.IsPlaying("getting shot"));
        Assert.True(WaitFor(() => State == GameState.restart, 6));
        Assert.Contains("tile_Soldiers:attackClip", Played);
        Assert.Contains("Monk(Clone):dyingClip", Played);
        Assert.True(WaitFor(() => Shows("Button", "en_restart_big"), 3));
        Loads.Clear();
        // The restart button reloads scene 1 once, in the after_restart state.
        Run("click 512 384", "wait 0.1");
        Assert.Equal(new[] { 1 }, Loads);
        Assert.Equal(GameState.after_restart, State);
        var portal = GameObject.Find("portal_opening(Clone)").animation;
        // Input has to come before any portal animation is seen, so a restart skips the portal
        // intro. The monk is back at (0,0) and the soldier is back on its side.
        Assert.True(WaitFor(() => portal.isPlaying || State == GameState.input, 4));
        Assert.Equal(GameState.input, State);
        Assert.True(Monk.renderer.enabled && CellOf(Monk) == (0, 0));
        Tile("tile_Soldiers", 2, 0, -0.5f);
    }

    [Fact]
    public void QuotaOpensThePortalAndTheFinishWins()
    {
        Level1();
        Speech();
        Move("512 431");
        Move("410 325");
        var portal = GameObject.Find("Portal");
        Assert.False(Visible(portal.transform));
        Assert.Equal(2, CubeKarma);
        Played.Clear();
        // Picking up the second karma meets the level's quota of two. That bursts the last cube
        // karma (the one on the right side), opens the portal and plays the exit wind.
        Run("click 512 502");
        Assert.True(WaitFor(() => State == GameState.speech_gate, 5));
        Assert.Equal((1, 1), CellOf(Monk));
        Assert.Equal(0, CubeKarma);
        Assert.Contains(Live("karma_explosion(Clone)"), g => Near(g.transform, 2.5f, 1, 1));
        Assert.True(portal.animation.IsPlaying("open") && Visible(portal.transform));
        Assert.Contains("audio_PersistentSounds:exitPortalWind", Played);
        Run("wait 1.4");
        Assert.True(Shows("Button", "en_gate_bubble"));
        // This click only closes the gate bubble, so the monk stays at (1,1); the next click walks
        // to the finish.
        Move("648 502");
        Assert.Equal((1, 1), CellOf(Monk));
        Assert.False(Store.showGateSpeechBubble);
        Run("click 648 502");
        Assert.True(WaitFor(() => State == GameState.winning, 5));
        Assert.Equal((2, 2), CellOf(Monk));
        Assert.True(Monk.animation.IsPlaying("happy"));
        // The monk may already be gone before "portal in" is seen, so null also ends the wait.
        Assert.True(WaitFor(() => Monk == null || Monk.animation.IsPlaying("portal in"), 5));
        Assert.True(WaitFor(() => Monk == null, 5));
        Run("wait 1");
        // One second after the monk leaves, the fade out is partway through, and scene 2 loads
        // within 3 more seconds.
        Assert.InRange(GUI.Calls.Single(c => c.Text == "fadeOutTexture").Alpha, 0.2f, 0.8f);
        Loads.Clear();
        Assert.True(WaitFor(() => Loads.Count > 0, 3));
        Assert.Equal(new[] { 2 }, Loads);
    }

    [Fact]
    public void LastLevelPlaysOutroAndCreditsThenMenu()
    {
        Level1();
        Speech();
        WinLevel1();
        Assert.True(WaitFor(() => State == GameState.input, 10));
        Move("512 502");
        // These two moves reach level 2's finish area with the counter at 2, so the finish leads
        // to the outro instead of another level.
        Move("475 277");
        Assert.Equal(2, Counter);
        Played.Clear();
        Run("click 648 502");
        Assert.True(WaitFor(() => State == GameState.outro, 5));
        Assert.True(Shows("Box", "buddhaActive"));
        Assert.True(WaitFor(() => GameObject.Find("buddha(Clone)") != null, 8));
        // The outro removes the monk and the level cube and puts the outro cube in their place.
        Assert.True(Monk == null && GameObject.Find("Cube") == null && GameObject.Find("OutroCube(Clone)") != null);
        Assert.True(WaitFor(() => GameObject.Find("buddha_celebration(Clone)") != null, 15));
        var soldiers = Engine.SceneObjects.Where(g => g.name == "outro_soldiers(Clone)").ToList();
        Assert.Equal(2, soldiers.Count);
        Assert.All(soldiers.SelectMany(Kids).Where(t => t.name == "burst"), b => Assert.True(b.particleEmitter.emitCount > 0));
        Assert.Equal(8, Played.Count(p => p == "audio_PersistentSounds:plingClip"));
        Assert.Contains("audio_PersistentSounds:outroSoldierClips1", Played);
        Assert.All(soldiers, s => Assert.True(s.animation.IsPlaying("idle")));
        Assert.True(WaitFor(() => State == GameState.credits, 8));
        Assert.True(Find<audio_PersistentSounds>("audio_PersistentSounds").creditsThemeSource.isPlaying);
        Assert.True(WaitFor(() => Shows("Label", "credits"), 3));
        float y = GUI.Calls.Single(c => c.Text == "credits").Rect.y;
        Run("wait 1");
        // The credits rise 100 px in one second, at the 2 px a frame that GuiTests uses for them.
        Assert.Equal(y - 100, GUI.Calls.Single(c => c.Text == "credits").Rect.y, 1f);
        Loads.Clear();
        Run("click 300 700");
        // Clicking during the credits ends them, loads the menu (scene 0) and sets the counter
        // back to 1.
        Assert.True(WaitFor(() => Loads.Count > 0, 8));
        Assert.Equal(new[] { 0 }, Loads);
        Assert.Equal(1, Counter);
    }

    [Fact]
    public void LevelBarRestartsTheCurrentLevel()
    {
        Level1();
        Speech();
        Move("512 502");
        Assert.Equal((1, 1), CellOf(Monk));
        Run("mouse 24 744", "wait 0.1");
        // The level bar draws five items at x 0, 30, 60, 90 and 120: the hovered level 1 button,
        // arrows, and inactive level 2 and buddha icons.
        Assert.Equal(new[] { "Button cube1_hover 0", "Box arrowIcon 30", "Box cube2_inactive 60", "Box arrowIcon 90", "Box buddhaInactive 120" },
            GUI.Calls.Take(5).Select(c => $"{c.Kind} {c.Text.Replace("(Clone)", "")} {c.Rect.x}"));
        Loads.Clear();
        // Clicking at x 84 does not land on a level button, so nothing loads.
        Run("click 84 744", "wait 0.1");
        Assert.Empty(Loads);
        Run("click 24 744", "wait 0.1");
        Assert.Equal(new[] { 1 }, Loads);
        Assert.True(Store.levelRestarted);
        Assert.Equal(GameState.after_restart, State);
        Assert.True(WaitFor(() => State == GameState.input, 3));
        Assert.Equal((0, 0), CellOf(Monk));
    }

    [Fact]
    public void CheatKeys()
    {
        Level1();
        Loads.Clear();
        // The cheat loads the next level; typed again on level 2, it loads scene 0 and sets the
        // counter back to 1.
        Run("type amlvl", "wait 0.1");
        Assert.Equal(new[] { 2 }, Loads);
        Run("type amlvl", "wait 0.1");
        Assert.Equal(new[] { 2, 0 }, Loads);
        Assert.Equal(1, Counter);

        Level1();
        Speech();
        // This cheat sets the quota to the current count plus one, so the next single pickup opens
        // the portal and bursts every karma on the cube.
        Run("type amkma");
        var portal = GameObject.Find("Portal");
        Assert.False(portal.animation.isPlaying);
        Run("click 512 431");
        Assert.True(WaitFor(() => State == GameState.speech_gate, 5));
        Assert.True(portal.animation.IsPlaying("open"));
        Assert.Equal(0, CubeKarma);
    }

    [Fact]
    public void IdleMonkMeditatesAndSoldiersFidget()
    {
        Level1();
        Speech();
        var monk = Monk.animation;
        // Meditation must start between 4.8 and 5.1 seconds of idle input.
        Run("wait 4.8");
        Assert.False(monk.IsPlaying("meditation down"));
        Run("wait 0.3");
        Assert.True(monk.IsPlaying("meditation down"));
        Assert.True(WaitFor(() => monk.IsPlaying("meditation idle"), 1.1f));
        Played.Clear();
        Run("click 512 502", "wait 0.1");
        // A click first plays "meditation up" with exactly one rise sound, and then the walk.
        Assert.True(monk.IsPlaying("meditation up"));
        Assert.True(WaitFor(() => monk.IsPlaying("walk"), 1));
        Assert.True(Played.Count(p => p.StartsWith("Monk(Clone):riseClips")) == 1);
        Assert.True(WaitFor(() => State == GameState.input, 3));
        var soldier = Tile("tile_Soldiers", 0, 2.5f, 2).animation;
        Assert.True(soldier.IsPlaying("standing idle"));
        // The top soldier fidgets within 30 seconds and returns to its standing idle within 2
        // seconds.
        Assert.True(WaitFor(() => soldier.IsPlaying("impatient") || soldier.IsPlaying("salut"), 30));
        Assert.True(WaitFor(() => soldier.IsPlaying("standing idle"), 2));
    }
}
