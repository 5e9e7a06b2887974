// The scripts no scene holds, put on objects the way a scene would,
// and the calls no script makes yet, made the way a script would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LooseScriptTests : HostPlay
{
    /// <summary>
    /// The clips are named name0 to name(n-1), each one second long. Played entries such as
    /// "birds:bird1" can then be matched by prefix, and the index shows which clip played.
    /// </summary>
    static AudioClip[] Clips(string name, int n) => Enumerable.Range(0, n).Select(i => new AudioClip(name + i, 1)).ToArray();

    static AudioSource Source(GameObject go, AudioClip clip = null)
    {
        var s = Add<AudioSource>(go);
        // With playOnAwake off, a source plays only when a script under test starts it. Any Played
        // entry from it is then the script's doing.
        s.playOnAwake = false;
        s.clip = clip;
        return s;
    }

    static GameObject Part(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        Add<MeshRenderer>(go).sharedMaterial = new Material { name = name };
        return go;
    }

    // What the action prints on standard output.
    static string Printed(Action action)
    {
        var output = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        // Standard output is restored in finally, so an action that throws cannot leave later
        // tests writing into this StringWriter.
        try { action(); }
        finally { Console.SetOut(output); }
        return printed.ToString();
    }

    // A fresh game on an empty scene (in place of level 2) with a camera, where the test puts its objects.
    static void Empty()
    {
        Start();
        Engine.RegisterScene(2, () => Add<Camera>(new GameObject("Main Camera")));
        Engine.LoadScene(2);
        // Loads is cleared after the empty scene is loaded, so a test sees only the loads its own
        // scripts cause.
        Loads.Clear();
    }

    [Fact]
    public void CreditsScreenReturnsToTheMenu()
    {
        Start();
        Run("wait 0.1");
        float speed = 0.1f;
        Engine.RegisterScene(2, () =>
        {
            Add<events_game>(new GameObject("Main Camera"));
            var text = new GameObject("credits text");
            Add<GUIText>(text);
            Engine.MakePrefab(text);
            var credits = Add<gui_credits>(new GameObject("Credits"));
            credits.creditsGuiTextPrefab = text;
            credits.creditsFile = new TextAsset("Made by monks");
            credits.textSpeed = speed;
            var music = new GameObject("credits music");
            Source(music, new AudioClip("credits tune", 60));
            // The music object carries a 60-second clip, so the tune is still playing when it is
            // checked one second later.
            Add<audio_CreditsMusic>(music);
        });
        Engine.LoadScene(2);
        Run("wait 1");
        var shown = GameObject.Find("credits text(Clone)");
        Assert.Equal("Made by monks", shown.guiText.text);
        Assert.Equal(0.2f, shown.transform.position.y, 0.01f);
        Assert.True(Find<audio_PersistentSounds>("audio_PersistentSounds").creditsThemeSource.isPlaying);
        var tune = GameObject.Find("credits music").audio;
        Assert.True(tune.isPlaying);
        Assert.Equal(0.5f, tune.volume);

        // Counter is set to 2 and Loads is cleared. The click's effect then shows only as one load
        // of level 0 with Counter down to 1.
        Counter = 2;
        Loads.Clear();
        Run("click 300 300");
        Assert.Equal(new[] { 0 }, Loads);
        Assert.Equal(1, Counter);

        speed = 10;
        Engine.LoadScene(2);
        Counter = 2;
        Loads.Clear();
        // At textSpeed 10 the credits finish without a click: no load within 0.3 s, then a load of
        // level 0 within 0.2 s more.
        Run("wait 0.3");
        Assert.Empty(Loads);
        Assert.True(WaitFor(() => Loads.Count > 0, 0.2f));
        Assert.Equal(new[] { 0 }, Loads);
        Assert.Equal(1, Counter);
    }

    [Fact]
    public void InGameMusicFadesInAndStops()
    {
        Empty();
        var go = new GameObject("music");
        var music = Add<audio_InGameMusic>(go);
        music.music = new AudioClip("theme", 100);
        music.initialWait = 0.5f;
        music.fadeWait = 0.5f;
        // After one frame the source is set to loop but is silent and stopped. It waits out
        // initialWait plus fadeWait (0.5 + 0.5 = 1.0 s), so it is still stopped at 0.9 s and
        // playing by 1.1 s.
        Engine.Frame();
        Assert.True(go.audio.loop && !go.audio.isPlaying && go.audio.volume == 0);
        Run("wait 0.9");
        Assert.False(go.audio.isPlaying);
        Run("wait 0.2");
        Assert.True(go.audio.isPlaying);
        Assert.InRange(go.audio.volume, 0.1f, 0.2f);
        // By 2.7 s in total, the fade-in has reached the full volume of 0.5.
        Run("wait 1.6");
        Assert.Equal(0.5f, go.audio.volume, 0.01f);
        // StopMusic fades out over about two seconds: after 1 s the source still plays below 0.3,
        // and by 2.1 s it is stopped at volume 0.
        music.StartCoroutine(music.StopMusic());
        Run("wait 1");
        Assert.True(go.audio.isPlaying && go.audio.volume < 0.3f);
        Run("wait 1.1");
        Assert.False(go.audio.isPlaying);
        Assert.Equal(0, go.audio.volume);
    }

    [Fact]
    public void SoundscapeStartsFadesAndStopsItsElements()
    {
        Empty();
        var wind = new GameObject("wind");
        Source(wind, new AudioClip("wind", 5));
        Add<audio_Soundscape_ConstantLooping>(wind);
        var birds = Add<audio_Soundscape_RandomlyTriggered>(new GameObject("birds"));
        birds.clips = Clips("bird", 2);
        birds.maxWait = 0.5f;
        var tune = new GameObject("tune");
        var sequence = Add<audio_Soundscape_MusicSequence>(tune);
        sequence.clips = Clips("note", 3);
        sequence.sources = new[] { Source(tune), Source(tune) };
        sequence.minWait = sequence.maxWait = 0.5f;
        var bells = new GameObject("bells");
        var tones = Add<audio_Soundscape_MusicTonesRandom>(bells);
        tones.clips = Clips("bell", 2);
        tones.sources = new[] { Source(bells) };
        tones.minWait = tones.maxWait = 0.5f;
        var scape = Add<audio_Soundscape>(new GameObject("soundscape"));
        scape.constantLoopings = new[] { wind };
        scape.randomTriggered = new[] { birds.gameObject };
        scape.musicSequence = new[] { tune };
        scape.tonesRandom = new[] { bells };
        // After 0.1 s the wind loops at almost no volume. After 2 s more it has faded up to about
        // 0.4.
        Run("wait 0.1");
        Assert.True(wind.audio.isPlaying && wind.audio.loop);
        Assert.True(wind.audio.volume < 0.05f);
        Run("wait 2");
        Assert.Equal(0.4f, wind.audio.volume, 0.02f);
        // The sequence plays its clips in array order through the tune object's sources: note0,
        // note1, then note2.
        Assert.Equal(new[] { "tune:note0", "tune:note1", "tune:note2" }, Played.Where(p => p.StartsWith("tune:")).Take(3));
        Assert.Contains(Played, p => p.StartsWith("birds:bird"));
        Assert.Contains(Played, p => p.StartsWith("bells:bell"));

        scape.StartCoroutine(scape.stopSoundscape());
        Run("wait 1");
        Assert.InRange(wind.audio.volume, 0.05f, 0.3f);
        // While the soundscape stops, the birds' volume follows the wind's to within 0.01, so
        // every element fades together.
        Assert.Equal(wind.audio.volume, birds.audio.volume, 0.01f);
        Run("wait 0.7");
        Assert.False(wind.audio.isPlaying);
        // Played is cleared once the wind has stopped. Three quiet seconds then show that no
        // element triggers again after stopSoundscape.
        Played.Clear();
        Run("wait 3");
        Assert.Empty(Played);
    }

    [Fact]
    public void OldMonkSoundsAndFaces()
    {
        Empty();
        var go = new GameObject("old monk");
        var monk = Add<audio_Monk_oldMethod>(go);
        monk.startStopSource = Source(go);
        monk.bounceSource = Source(go);
        monk.gruntSource = Source(go);
        monk.sitSource = Source(go);
        monk.riseSource = Source(go);
        monk.dieSource = Source(go);
        monk.startClip = new AudioClip("start", 0.2f);
        monk.stopClip = new AudioClip("stop", 0.2f);
        monk.bounceClips = Clips("bounce", 4);
        monk.gruntClips = Clips("grunt", 4);
        monk.sitClips = Clips("sit", 2);
        monk.riseClips = Clips("rise", 2);
        foreach (AudioSource s in go.GetComponents(typeof(AudioSource))) s.playOnAwake = true;
        Engine.Frame();
        Assert.All(go.GetComponents(typeof(AudioSource)), s => Assert.False(((AudioSource)s).playOnAwake));
        monk.StartBounce();
        Run("wait 1");
        Assert.Equal("old monk:start", Played[0]);
        // One second of bouncing yields three or four bounce sounds, and the start clip comes
        // first.
        Assert.InRange(Played.Count(p => p.StartsWith("old monk:bounce")), 3, 4);
        monk.StartCoroutine(monk.StopBounce());
        Run("wait 0.2");
        Assert.Equal("old monk:stop", Played.Last());
        Played.Clear();
        Run("wait 1");
        Assert.Empty(Played);
        // The SitDown coroutine is started and Rise is called straight after. The rise sound is
        // heard before the sit sound, and exactly two sounds play.
        monk.StartCoroutine(monk.SitDown());
        monk.Rise();
        Run("wait 0.2");
        Assert.Equal(2, Played.Count);
        Assert.StartsWith("old monk:rise", Played[0]);
        Assert.StartsWith("old monk:sit", Played[1]);

        var face = Part("head");
        // The face mesh is a named child of the head. SetDead changes that child's material and
        // leaves the head's own "head" material alone, while SetAlive is checked on the head's
        // renderer.
        var mesh = Part("monk_ref:mesh_face", face.transform);
        var facials = Add<character_facials>(face);
        facials.facialDead = new Material { name = "dead" };
        facials.facialAlive = new Material { name = "alive" };
        Engine.Frame();
        facials.SetDead();
        Assert.Same(facials.facialDead, mesh.renderer.sharedMaterial);
        Assert.Equal("head", face.renderer.sharedMaterial.name);
        facials.SetAlive();
        Assert.Same(facials.facialAlive, face.renderer.sharedMaterial);
    }

    [Fact]
    public void FrameRateMovesSpeedsColoursAndGlobals()
    {
        Empty();
        Add<performance_FPSCounter>(new GameObject("fps"));
        var mover = Add<transformations_move>(new GameObject("mover"));
        var anim = Add<Animation>(new GameObject("dancer"));
        anim.AddClip("walk", 1);
        anim.AddClip("jump", 1);
        Add<animations_IncreaseSpeed>(anim.gameObject);
        var painter = Add<test_colorscript>(new GameObject("painter"));
        var target = Part("target");
        initializers_globalVariables.STATE = 1234;
        Add<initializers_globalVariables>(new GameObject("globals"));
        Engine.Frame();
        Assert.Equal(1337, initializers_globalVariables.STATE);
        // After one frame, both the walk clip and the jump clip play at speed 1.5.
        Assert.All(anim.Cast<AnimationState>(), s => Assert.Equal(1.5f, s.speed));
        // The axes are held for a single frame and then zeroed. Horizontal 1 moves x by 0.002, and
        // vertical -0.5 moves z by -0.001: 0.002 per unit of axis in that frame.
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", -0.5f);
        Engine.Frame();
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Assert.True(Vector3.Distance(new Vector3(0.002f, 0, -0.001f), mover.transform.position) < 1e-5f);
        Run("wait 1.2");
        // The expected text is 50 formatted with "f2", so the decimal separator follows the same
        // culture as the counter's label.
        Assert.Equal(50.ToString("f2"), GUI.Calls.Single(c => c.Kind == "Label").Text);
        painter.ChangeColor(target.transform);
        // ChangeColor(null) leaves the target red from the call before it.
        painter.ChangeColor(null);
        Assert.Equal(Color.red, target.renderer.material.color);
    }

    [Fact]
    public void SkyArrowsMarksAndOutroCube()
    {
        Empty();
        Camera.main.transform.rotation = Quaternion.Euler(20, 30, 0);
        var sky = Add<skyplane_align>(new GameObject("sky"));
        var arrow = Part("arrow");
        Add<arrows_spriteAnimation>(arrow);
        var mark = Part("mark");
        Add<tiles_soldier_mark>(mark);

        var cube = new GameObject("outro cube");
        // A single triangle, with vertex x values of -0.5, 0.5 and 0, is shared by every cell.
        var mesh = new Mesh { vertices = new Vector3[] { new(-0.5f, 0, 0), new(0.5f, 0, 0), new(0, 1, 0) }, triangles = new[] { 0, 1, 2 } };
        var stone = new Material { name = "stone" };
        for (int i = 0; i < 3; i++)
        {
            // Only the first cell is named cube_Box. The cells sit at x = 0, 2 and 4, with y = 0,
            // 1 and 2.
            var cell = Part(i == 0 ? "cube_Box" : "tile", cube.transform);
            cell.transform.position = new Vector3(i * 2, i, 0);
            cell.renderer.sharedMaterial = stone;
            Add<MeshFilter>(cell).sharedMesh = mesh;
        }
        Add<performance_Combine_outro>(cube);

        Engine.Frame();
        // After the first frame the mark's alpha is 0.92. It still exists at 0.2 s and is
        // destroyed by 0.3 s. Unity's overloaded == reports a destroyed object as null, so the
        // test compares with == instead of Assert.Null.
        Assert.Equal(0.92f, mark.renderer.material.color.a, 0.001f);
        Run("wait 0.2");
        Assert.True(mark != null);
        Run("wait 0.1");
        Assert.True(mark == null);

        Run("wait 0.5");
        float t = Time.time;
        Engine.Frame();
        Quaternion q = Camera.main.transform.rotation;
        // The sky's rotation is the camera's with y and w negated.
        Assert.Equal(new Quaternion(q.x, -q.y, q.z, -q.w), sky.transform.rotation);

        // The sheet is read at ten frames per second over 16 frames in a 4 by 4 grid. For example,
        // t = 0.93 gives frame 9, so the offset is (9 % 4 * 0.25, 0.75 - 2 * 0.25) = (0.25, 0.25).
        int frame = (int)(t * 10) % 16;
        var m = arrow.renderer.material;
        Assert.Equal(new Vector2(0.25f, 0.25f), m.mainTextureScale);
        Assert.Equal(new Vector2(frame % 4 * 0.25f, 0.75f - frame / 4 * 0.25f), m.mainTextureOffset);

        var combined = cube.GetComponent<MeshFilter>().mesh;
        Assert.Equal(6, combined.vertices.Length);
        // Six vertices means two triangles. The cell at x = 2 gives 1.5, 2.5 and 2, and the cell
        // at x = 4 gives 3.5, 4.5 and 4, so the cube_Box cell at x = 0 is left out of the combined
        // mesh.
        Assert.Equal(new[] { 1.5f, 2.5f, 2, 3.5f, 4.5f, 4 }, combined.vertices.Select(v => v.x));
        Assert.True(cube.renderer.enabled);
        Assert.Equal("stone", cube.renderer.sharedMaterial.name);
        // Every child after the first has its renderer turned off once the cells are combined.
        Assert.All(Kids(cube).Skip(1), c => Assert.False(c.renderer.enabled));
    }

    [Fact]
    public void TurnHistoryAndLoseLevel()
    {
        Level1();
        Speech();
        Move("410 325");
        var events = Find<events_game>("Main Camera");
        // GetAndRemoveLastTurn pops the newest entry first. The move just added has no side, and
        // the turn beneath it has side 1 and no coordinates.
        events.AddCharacterMove(1, 2);
        var move = events.GetAndRemoveLastTurn();
        Assert.Equal(new object[] { null, 1, 2 }, new[] { move["side"], move["characterX"], move["characterY"] });
        var turn = events.GetAndRemoveLastTurn();
        Assert.Equal(new object[] { 1, null, null }, new[] { turn["side"], turn["characterX"], turn["characterY"] });
        Loads.Clear();
        // LoseLevel leads to one load of level 1 within a frame.
        events.LoseLevel();
        Engine.Frame();
        Assert.Equal(new[] { 1 }, Loads);
    }

    [Fact]
    public void PathColoursHiddenCubesLanguagesAndClickerHelpers()
    {
        Level1();
        Speech();
        var cam = GameObject.Find("Main Camera");
        var pf = cam.GetComponent<algorithms_pathfinding>();
        var rot = cam.GetComponent<transformations_rotate>();
        var path = pf.FindPath(rot.GetTopGrid(), 0, 0, 2, 2);
        pf.ColorPath(path);
        var colours = path.Cast<Transform>().Select(c => c.renderer.material.color).ToList();
        // The five-cell path from (0, 0) to (2, 2) is coloured blue at the start, yellow in
        // between and black at the end.
        Assert.Equal(new[] { Color.blue, Color.yellow, Color.yellow, Color.yellow, Color.black }, colours);

        var cube = GameObject.Find("Cube");
        var boxes = Kids(cube).Where(t => t.name == "cube_Box").ToList();
        foreach (var b in boxes) b.renderer.enabled = true;
        string printed = Printed(() => cam.GetComponent<performance_CubeOptimizations>().HideCubes(cube));
        Assert.All(boxes, b => Assert.False(b.renderer.enabled));
        // HideCubes prints one "Hiding box: cube_Box" line for each box it hides, and the level's
        // cube has 27 of them.
        Assert.Equal(27, printed.Split('\n').Count(l => l.Contains("Hiding box: cube_Box")));

        Assert.Equal(new object[] { "English", "Deutsch" }, Find<localization_reader>("Settings").GetLanguageNames().Cast<object>());

        var clicker = cam.GetComponent<camera_Clicker>();
        // Two PrintState calls in a row still trim to a single "input", so the second call adds no
        // text.
        Assert.Equal("input", Printed(() => { clicker.PrintState(); clicker.PrintState(); }).Trim());
        // DoWait sets the state to wait at once. It holds that state for the given 0.5 s and then
        // switches to input, which is why the check at 0.4 s sees wait and the one at 0.6 s sees
        // input.
        clicker.StartCoroutine(clicker.DoWait(0.5f, GameState.input));
        Assert.Equal(GameState.wait, State);
        Run("wait 0.4");
        Assert.Equal(GameState.wait, State);
        Run("wait 0.2");
        Assert.Equal(GameState.input, State);

        var portal = GameObject.Find("Portal");
        var parts = Kids(portal).Where(t => t.renderer != null).Select(t => t.renderer).ToList();
        // FadeOutObject fades the portal's parts one after another. At 1 s the first part is half
        // faded and the second is untouched; at 3 s the first is almost gone and the second is
        // half faded.
        clicker.StartCoroutine(clicker.FadeOutObject(portal.transform));
        Run("wait 1");
        Assert.InRange(parts[0].material.color.a, 0.4f, 0.6f);
        Assert.Equal(1, parts[1].material.color.a);
        Run("wait 2");
        Assert.True(parts[0].material.color.a < 0.05f);
        Assert.InRange(parts[1].material.color.a, 0.4f, 0.6f);
    }
}
