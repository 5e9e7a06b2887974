/*
 * Runs one level of a cube puzzle as a per-frame state machine held in the static field state.
 * Update does the per-frame work for the current GameState, and OnGUI runs the HUD, fades and
 * speech bubbles; each moves state on once its step reports done. Awake and Start find scene
 * objects and sibling components, build the tile grid, spawn the player and the opening portal,
 * and then DoInit picks the first state. A click on the cube either rotates a row or column
 * (rotating, then waitForSoldierAnimations, then ai) or walks the player along a found path
 * (start_moving). In ai the nearest soldier group walks toward the player; reaching the player
 * leads to ending and a restart, while reaching the far corner after ActivatePortal leads to
 * winning, or to the outro and credits on the last level.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Awake fetches these sibling components with GetComponent, and RequireComponent makes Unity add
/// them to the object. Grid coordinates in this class are the rounded world x and z of cells, so
/// player_x/player_y and finish_x/finish_y compare directly with cell positions.
/// </summary>
[Serializable]
[RequireComponent(typeof(transformations_rotate))]
[RequireComponent(typeof(character_movement))]
[RequireComponent(typeof(audio_RotateRows))]
[RequireComponent(typeof(algorithms_pathfinding))]
[RequireComponent(typeof(events_game))]
[RequireComponent(typeof(performance_CubeOptimizations))]
[RequireComponent(typeof(gui_speechbubble))]
public class camera_Clicker : MonoBehaviour
{
    //PRIVATE
    private transformations_rotate script_transformations_rotate = null;
    private character_movement script_move = null;
    private audio_RotateRows script_soundRowTurn = null;
    private algorithms_pathfinding script_pathfinding = null;
    private events_game script_gameevents = null;
    private performance_CubeOptimizations script_performanceCubeOptimizations = null;
    private gui_speechbubble script_speechBubbles = null;
    /// <summary>
    /// Comes from an object named Settings that is kept between loads. It is null when that object
    /// is absent, and each use below checks it first.
    /// </summary>
    private gui_store script_settings = null;
    private performance_Combine script_combine = null;
    /// <summary>
    /// Found by object name in Start. It starts the soundscape and music only on a fresh load, not
    /// after a restart, so the music carries on across restarts.
    /// </summary>
    private audio_PersistentSounds script_persistentSounds = null;
    private tiles_karmekubes script_tiles_karmaKube = null;

    /// <summary>
    /// World position of the last top-face cell clicked. DoMouseClick rounds its x and z to get the
    /// path target.
    /// </summary>
    private Vector3 destpoint;
    /// <summary>
    /// Cells from the player's cell to the clicked cell as returned by FindPath, starting cell
    /// first. DoMoving hands it to character_movement.
    /// </summary>
    private Array player_path;
    /// <summary>
    /// Player grid position, recomputed at the start of every Update from the character's rounded
    /// world x (player_x) and z (player_y).
    /// </summary>
    private int player_x;
    private int player_y;
    /// <summary>
    /// Goal cell: the last cell of the last row of topGrid, set once in DoInit. DoInput ends the
    /// level when the player stands here while portalActive is set.
    /// </summary>
    private int finish_x;
    private int finish_y;
    /// <summary>
    /// Trail sprites for the path under the mouse. ClearMouseTrail destroys them and resets this to
    /// null before a new trail is built.
    /// </summary>
    private GameObject[] mouse_trail = null;

    /// <summary>
    /// Rows of cell Transforms on the cube's top face, indexed [x][y]. Its length is the cube's
    /// edge size N, used below for sizes and thresholds. It is read again after every rotation
    /// because cells change places.
    /// </summary>
    private Array topGrid;
    /// <summary>
    /// Both are held as plain objects and called by method name through
    /// UnityRuntimeServices.Invoke, so a misnamed method only shows up when the call runs.
    /// </summary>
    private System.Object mouseCursor = null;
    private System.Object gui = null;

    //PUBLIC
    public GameObject playerCharacterPrefab = null;
    private Transform playerCharacter = null;
    private System.Object monkSoundScript = null;

    /// <summary>
    /// Speeds handed to character_movement for the player walk and the soldier walk.
    /// </summary>
    public float playerSpeed = 5;
    public float enemySpeed = 5;

    public GameObject trail_mark;
    public GameObject trail_mark_last;
    public float trail_mark_offset_y = 0.05f;
    public GameObject trail_mark_soldier;

    /// <summary>
    /// Index of the speech bubble at which all rotate arrows appear; the bubble after it hides them
    /// again. With 3, arrows show on bubble 3 and hide on bubble 4.
    /// </summary>
    public int speechBubbleShowArrows = 3;


    [NonSerialized]
    public static GameState state = GameState.input;
    /// <summary>
    /// State to enter once WaitForSoldiersAnimation sees the top soldiers idle. DoRotating sets it
    /// to ai, and it is reset to input after use.
    /// </summary>
    private GameState nextState = GameState.input;

    private Transform cube_root;
    /// <summary>
    /// Set by ActivatePortal. DoInput only accepts the win while this is true, and DoMoving checks
    /// it to decide on the gate speech bubble.
    /// </summary>
    private bool portalActive = false;
    public Transform portalLightPrefab = null;
    public Transform portalStartupLightPrefab = null;
    /// <summary>
    /// Light spawned over the goal by ActivatePortal. PlayOutro strips its children and later
    /// switches its light off.
    /// </summary>
    private System.Object winningPortalLight;
    /// <summary>
    /// Raised by PostRotating after each finished rotation and lowered by PreRotating when the next
    /// one starts.
    /// </summary>
    private bool cubesMoved = false;

    private GameObject portalObject = null;

    //DEBUG
    public bool debugMode = false;
    /// <summary>
    /// Time of the last walk or non-input frame. DoIdle starts meditation when input has been idle
    /// for 5 seconds after this.
    /// </summary>
    private float timeAtLastMove = 0;
    /// <summary>
    /// True while the monk sits in meditation. DoMoving plays the rise animation first when it is
    /// set.
    /// </summary>
    private bool meditating = false;
    private float timeAtLastSoldierImpatientCheck = 0;
    /// <summary>
    /// Time since level load when the intro fade-in finished; DoStartup times every portal step
    /// from it.
    /// </summary>
    private float timeAtFadeout = 0;
    /// <summary>
    /// Soldier group chosen by DoAI. GotoEndLevel and DoEnding drive its attack and shooting.
    /// </summary>
    private Transform movingEnemy = null;
    private bool dead = true;
    /// <summary>
    /// Plane that covers the cut face while a row or column turns. DoMouseClick creates it and
    /// DoRotating destroys it when the turn is done.
    /// </summary>
    private GameObject groundInside;

    //Opening portal
    public GameObject openingPortalPrefab;
    private Transform openingPortal;
    /// <summary>
    /// Taken from GetComponentInChildren. Enumerating the returned Transform visits its child
    /// transforms, and the loops over it look for the gate skin and the explosion emitter by name.
    /// </summary>
    private System.Object objectsInOpeningPortal;
    private bool portalIsOpen = false;
    /// <summary>
    /// One-shot guards so that DoStartup, DoWinning and DoEnding run their spawn, sound or wait
    /// only once while being called every frame.
    /// </summary>
    private bool firstOpeningPortalExplosion = false;
    private bool portalHasSpawned = false;
    private bool playedJumpingIntoPortalSound = false;
    /// <summary>
    /// Time DoEnding first saw the soldier animating. Shooting is stopped 0.8 seconds after it.
    /// </summary>
    private float startedShooting;
    private bool firstTimeEnding = true;
    private bool monkJumpedOut = false;
    private Transform openingPortalLight;
    private bool turnOffLight = false;
    /// <summary>
    /// Running intensity for KillStartupLight. It starts at 0.5 and falls by 0.5 per second.
    /// </summary>
    private float openingPortalLightTurnOffIntensity = 0.5f;
    private bool openingPortalSoundHasPlayed = false;

    //Speech
    private bool showSpeechBubbles = false;
    /// <summary>
    /// Copied from the settings in Start. It selects the restart fade and skips the soundscape and
    /// monk-fall start on reloads.
    /// </summary>
    private bool levelRestarted = false;

    //Outro
    private bool gameFinished = false;
    private bool isLastLevel = false;
    public Outro outroSeq;

    /// <summary>
    /// Rolling buffer of the last letter keys typed, at most five, that DoKeyboard matches against
    /// key phrases.
    /// </summary>
    private string lastInput = string.Empty;
    private bool cheatAMLVL = false;
    private bool cheatAMKMA = false;

    /// <summary>
    /// Last state printed by PrintState, so it prints only on change.
    /// </summary>
    private GameState old_state;
    /// <summary>
    /// Keeps EndLevel from calling WinLevel more than once while OnGUI keeps reporting the fade as
    /// done.
    /// </summary>
    private bool levelHasEnded = false;

    /*LOADING*/
    public void Awake()
    {
        // Scene objects are found by exact name. If Cube, Portal or GUI is missing, the .transform
        // or GetComponent call on the null result throws.
        cube_root = GameObject.Find("Cube").transform;
        portalObject = GameObject.Find("Portal");

        GameObject GUI = GameObject.Find("GUI");
        mouseCursor = GUI.GetComponent(typeof(mouse_cursor));
        gui = GUI.GetComponent(typeof(gui_level));
        // The speech bubble component lives on the GUI object, so it is fetched through the
        // gui_level component by a dynamic GetComponent call and coerced to gui_speechbubble.
        script_speechBubbles = (gui_speechbubble)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(gui, "GetComponent", new System.Object[] { typeof(gui_speechbubble) }, typeof(MonoBehaviour)), typeof(gui_speechbubble));

        script_transformations_rotate = (transformations_rotate)gameObject.GetComponent(typeof(transformations_rotate));
        script_move = (character_movement)gameObject.GetComponent(typeof(character_movement));
        script_soundRowTurn = (audio_RotateRows)gameObject.GetComponent(typeof(audio_RotateRows));
        script_pathfinding = (algorithms_pathfinding)gameObject.GetComponent(typeof(algorithms_pathfinding));
        script_gameevents = (events_game)gameObject.GetComponent(typeof(events_game));
        script_performanceCubeOptimizations = (performance_CubeOptimizations)gameObject.GetComponent(typeof(performance_CubeOptimizations));
        System.Object guiLevelScript = gameObject.GetComponent(typeof(gui_level));
        script_combine = (performance_Combine)cube_root.gameObject.GetComponent(typeof(performance_Combine));
        script_tiles_karmaKube = (tiles_karmekubes)gameObject.GetComponent(typeof(tiles_karmekubes));

        // Spawns the player at the origin. Start lifts it onto the top face, and it stays hidden
        // until the startup, speech or restart step makes it visible.
        playerCharacter = (Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(MonoBehaviour.Instantiate(playerCharacterPrefab, new Vector3(0, 0, 0), Quaternion.identity), "transform"), typeof(Transform));
        this.RenderingState(playerCharacter, false);
        // Faces the monk toward +x, along the row direction, before any walk or speech turns it.
        playerCharacter.transform.LookAt(new Vector3(1, 0, 0));
        // The monk sound script sits on a child, so it is found with GetComponentInChildren and
        // afterwards called by method name.
        monkSoundScript = playerCharacter.GetComponentInChildren(typeof(audio_Monk));
    }

    public void Start()
    {
        // GenerateTiles has to run before GetTopGrid, because the grid is read from the generated
        // tiles. Everything after this in Start and DoInit indexes topGrid.
        System.Object cubeDefinitions = cube_root.gameObject.GetComponent(typeof(tiles_cubeDefinitions));
        UnityRuntimeServices.Invoke(cubeDefinitions, "GenerateTiles", new object[0], typeof(MonoBehaviour));

        topGrid = (Array)script_transformations_rotate.GetTopGrid();

        // Puts the player half a unit above the first top cell: a cell at y 3 puts the monk at y
        // 3.5, keeping its x and z.
        playerCharacter.position = new Vector3(playerCharacter.position.x, Convert.ToSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetSlice(topGrid[0], "", new System.Object[] { 0 }), "position"), "y"), 0.5f)), playerCharacter.position.z);
        // Tells the optimization script the edge size N of the cube.
        this.script_performanceCubeOptimizations.gridLength = topGrid.length;

        GameObject sett = GameObject.Find("Settings");
        // Without a Settings object, levelRestarted and showSpeechBubbles stay false, shadows stay
        // on and DoInit goes straight to intro.
        if (sett)
        {
            script_settings = (gui_store)sett.GetComponent(typeof(gui_store));
            levelRestarted = script_settings.levelRestarted;
            showSpeechBubbles = script_settings.showSpeechBubbles;
            GameObject sceneLights = GameObject.Find("Scene Lights");
            // When the settings turn shadows off, every direct child light of Scene Lights loses
            // its shadows.
            if (sceneLights && !script_settings.shadows_on)
            foreach (Transform light in sceneLights.transform)
                light.gameObject.light.shadows = LightShadows.None;
        }
        else
        print("No settings");

        GameObject SceneSounds = GameObject.Find("audio_PersistentSounds");
        if (SceneSounds)
        {
            script_persistentSounds = (audio_PersistentSounds)SceneSounds.GetComponent(typeof(audio_PersistentSounds));
            // Soundscape, level music and the monk-fall sound start only on a fresh load; a
            // restart keeps what is already playing. The fall sound plays only when no speech
            // bubbles are shown.
            if (!levelRestarted)
            {
                script_persistentSounds.StartSoundscape();
                script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayInGameMusic(Application.loadedLevel));
                if (!showSpeechBubbles) script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayMonkFall());
            }
        }


        // Hides back faces of the cube for speed unless debugMode is on. PostRotating repeats this
        // after every turn because different faces then point away.
        if (!debugMode) script_performanceCubeOptimizations.HideBackface(cube_root.gameObject);
        UnityRuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.Passable }, typeof(MonoBehaviour));

        // Default wrap is Once; the walk and both idle clips loop so they can run for as long as a
        // state lasts.
        playerCharacter.animation.wrapMode = WrapMode.Once;
        playerCharacter.animation["walk"].wrapMode = WrapMode.Loop;
        playerCharacter.animation["standing idle"].wrapMode = WrapMode.Loop;
        playerCharacter.animation["meditation idle"].wrapMode = WrapMode.Loop;
        playerCharacter.animation["meditation up"].wrapMode = WrapMode.Once;
        // Stops any auto-played clip so the monk is still until a state chooses an animation.
        playerCharacter.animation.Stop();

        // Places the opening portal 0.6 units outside the grid edge at x = -0.6, 1.1 above the top
        // cell height, and turns it 90 degrees about y.
        openingPortal = (Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(MonoBehaviour.Instantiate(openingPortalPrefab, new Vector3(0.6f * -1, Convert.ToSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetSlice(topGrid[0], "", new System.Object[] { 0 }), "position"), "y"), 1.1f)), 0), Quaternion.identity), "transform"), typeof(Transform));
        openingPortal.transform.eulerAngles = new Vector3(0, 90, 0);
        openingPortal.animation.wrapMode = WrapMode.Once;
        openingPortal.animation.Stop();
        // The gate skin is hidden and the right explosion emitter stopped here, so DoStartup can
        // reveal them on its timeline.
        objectsInOpeningPortal = openingPortal.gameObject.GetComponentInChildren(typeof(Transform));
        foreach (System.Object o in ((IEnumerable)(objectsInOpeningPortal)))
        {
            if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(o, "name"), "skn_gate"))
            {
                RuntimeServices.SetProperty(RuntimeServices.GetProperty(o, "renderer"), "enabled", false);
            }
            else if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(o, "name"), "Particles_gate_explosion_right"))
            {
                RuntimeServices.SetProperty(RuntimeServices.GetProperty(o, "particleEmitter"), "emit", false);
            }
        }

        // The last level is the one with the highest build index; it plays the outro instead of
        // the portal exit.
        if (Application.loadedLevel == Application.levelCount - 1) isLastLevel = true;

        // The goal portal stays invisible until ActivatePortal opens it.
        RenderingState(portalObject.transform, false);
        // DoInit comes last because it needs topGrid and the animation setup above.
        DoInit();
    }

    /// <summary>
    /// Prints the state only when it differs from the last printed one, which keeps the console
    /// from flooding each frame.
    /// </summary>
    public void PrintState()
    {
        if (old_state != state) //only write state if it changes
        {
            print(state);
            old_state = state;
        }
    }

    public void Update()
    {
        if (playerCharacter)
        {
            // Positions are rounded to whole cells; x is the row index and world z is the column
            // index, as used for topGrid[x][y].
            player_x = Convert.ToInt32(Mathf.Round(playerCharacter.transform.position.x));
            player_y = Convert.ToInt32(Mathf.Round(playerCharacter.transform.position.z));
        }

        if (state != GameState.startup || state != GameState.speech) this.DoIdle();

        // Coroutine states are started again on each frame the state holds. DoMoving and DoAI
        // therefore change state before their first yield, and DoRotating changes it only in the
        // frame its turn completes. DoEnding works each frame on the current animation state.
        switch (state)
        {
            case GameState.after_restart:
                this.DoAfterRestart();
                break;
            case GameState.input:
                this.DoInput();
                break;
            case GameState.rotating:
                StartCoroutine_Auto(DoRotating());
                break;
            case GameState.start_moving:
                StartCoroutine_Auto(DoMoving());
                break;
            case GameState.ai:
                StartCoroutine_Auto(DoAI());
                break;
            case GameState.ending:
                StartCoroutine_Auto(DoEnding());
                break;
            case GameState.waitForSoldierAnimations:
                WaitForSoldiersAnimation();
                break;
            case GameState.winning:
                DoWinning();
                break;
            case GameState.startup:
                DoStartup();
                break;

            case GameState.speech:
                // Plays the speech clip again whenever it is not already playing, so the monk
                // keeps gesturing while OnGUI shows the bubbles.
                if (!playerCharacter.animation.IsPlaying("speech"))
                DoSpeech();
                break;
        }
    }

    public void OnGUI()
    {
        // Runs from OnGUI because it reads Event.current, which only holds keyboard events during
        // GUI calls.
        DoKeyboard();

        // Draws the HUD every GUI call, switching to the finished HUD once PlayOutro has set
        // gameFinished.
        if (gameFinished) UnityRuntimeServices.Invoke(gui, "GameFinishedHUD", new object[0], typeof(MonoBehaviour));
        else UnityRuntimeServices.Invoke(gui, "LevelHUD", new object[0], typeof(MonoBehaviour));

        switch (state)
        {
            // Both pre-speech states fade in, with the restart flag choosing the fade; once FadeIn
            // reports done, the GUI values are reset and the bubbles start.
            case GameState.pre_speech:
            case GameState.pre_speech_restart:
                if (RuntimeServices.ToBool(RuntimeServices.Invoke(gui, "FadeIn", new object[] { levelRestarted })))
                {
                    UnityRuntimeServices.Invoke(gui, "ResetValues", new object[0], typeof(MonoBehaviour));
                    state = GameState.speech;
                }
                break;
            case GameState.speech:
                // Makes the monk visible again each GUI call; it was hidden since Awake.
                this.RenderingState(playerCharacter, true);
                int currentBubble = script_speechBubbles.CurrentBubbleIndex();
                if (currentBubble == speechBubbleShowArrows) UnityRuntimeServices.Invoke(mouseCursor, "ShowAllArrows", new object[0], typeof(MonoBehaviour));
                else if (currentBubble == speechBubbleShowArrows + 1) UnityRuntimeServices.Invoke(mouseCursor, "HideAllArrows", new object[0], typeof(MonoBehaviour));
                
                // ShowBubbles returns true once the last bubble is done. The flag in the settings
                // is then cleared so later loads skip the bubbles, and input begins.
                if (script_speechBubbles.ShowBubbles(playerCharacter.position))
                {
                    if (script_settings) script_settings.showSpeechBubbles = false;
                    UnityRuntimeServices.Invoke(monkSoundScript, "StopWaveAndJump", new object[0], typeof(MonoBehaviour));
                    state = GameState.input;
                }
                break;
            case GameState.speech_gate:
                // Gate bubble set up by DoMoving; input resumes after it is dismissed.
                if (script_speechBubbles.ShowGateBubble(playerCharacter.position)) state = GameState.input;
                break;
            case GameState.after_restart:
                // After a restart, input starts once the fade-in is done.
                if (RuntimeServices.ToBool(RuntimeServices.Invoke(gui, "FadeIn", new object[] { levelRestarted }))) state = GameState.input;
                break;
            case GameState.restart:
                // The restart fade-out reloads the same level through EndLevel(true) when it
                // completes.
                if (RuntimeServices.ToBool(RuntimeServices.Invoke(gui, "FadeOutRestart", new object[0]))) EndLevel(true);
                break;


            case GameState.intro:
                // Records the fade-in end time that DoStartup measures all portal steps from.
                if (RuntimeServices.ToBool(RuntimeServices.Invoke(gui, "FadeIn", new object[] { levelRestarted }))) { timeAtFadeout = Time.timeSinceLevelLoad; state = GameState.startup; }
                break;
            case GameState.credits:
            case GameState.winning:
                // The credits branch sends the game back to level 0 once ShowEndCredits reports
                // done, after resetting level progress.
                if (state == GameState.credits && RuntimeServices.ToBool(RuntimeServices.Invoke(gui, "ShowEndCredits", new object[0])))
                {
                    script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.StopCreditsTheme());
                    script_gameevents.ResetLevels();
                    Application.LoadLevel(0);
                }
                // Winning ends after DoWinning has destroyed the character and the fade-out
                // completes; EndLevel then moves on to the next level once.
                if (!playerCharacter && RuntimeServices.ToBool(RuntimeServices.Invoke(gui, "FadeOut", new object[] { false })))
                    EndLevel(false);
                break;
        }
    }

    /// <summary>
    /// The restart flag is stored in the settings before the reload, so the next Start reads it as
    /// levelRestarted.
    /// </summary>
    public void EndLevel(bool restart)
    {
        if (script_settings) script_settings.levelRestarted = restart;
        if (restart)
        {
            script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayRestartSound());
            Application.LoadLevel(Application.loadedLevel);
        }
        else if (!levelHasEnded)
        {
            levelHasEnded = true;
            this.script_gameevents.WinLevel();
        }

    }

    /// <summary>
    /// Fades the renderer-bearing descendants one after another: alpha falls from 1 by half the
    /// frame time per frame, about two seconds each, written as a white color with that alpha.
    /// </summary>
    public IEnumerator FadeOutObject(Transform @object)
    {
        System.Object particles = @object.gameObject.GetComponentsInChildren(typeof(Transform));
        foreach (System.Object particle in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "renderer")))
            {
                for (float alpha = 1; alpha >= 0; alpha -= 0.5f * Time.deltaTime)
                {
                    Vector4 alpha_value = new Vector4(1, 1, 1, alpha);
                    RuntimeServices.SetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(particle, "renderer"), "material"), "color", alpha_value);
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Starts the speech sound, shows the monk at normal speed and crossfades to a one-shot speech
    /// clip.
    /// </summary>
    public void DoSpeech()
    {
        UnityRuntimeServices.Invoke(monkSoundScript, "PlayWaveAndJump", new object[0], typeof(MonoBehaviour));
        this.RenderingState(playerCharacter, true);
        this.SetAnimationSpeed(1, playerCharacter);
        playerCharacter.animation["speech"].wrapMode = WrapMode.Once;
        playerCharacter.animation.CrossFade("speech");
    }

    /// <summary>
    /// Called each frame in after_restart until OnGUI's fade-in moves to input.
    /// </summary>
    public void DoAfterRestart()
    {
        this.RenderingState(playerCharacter, true);
        playerCharacter.animation.CrossFade("standing idle", 0.3f);
    }

    /// <summary>
    /// Set wait state before continuing with the supplied state after specified time.
    /// </summary>
    /// <param name="seconds">Seconds to wait.</param>
    /// <param name="next_state">Next state to do, after wait.</param>
    public IEnumerator DoWait(float seconds, GameState next_state)
    {
        // No handler in Update or OnGUI acts on the wait state, so the game stands still until the
        // timer sets next_state.
        state = GameState.wait;
        yield return new WaitForSeconds(seconds);
        state = next_state;
    }

    /// <summary>
    /// Soldiers are set up before a start state is chosen. The goal cell is computed last, from
    /// topGrid.
    /// </summary>
    public void DoInit()
    {
        // Hanging soldiers on the cube's sides get their idle pose and face before anything is
        // drawn.
        this.StartAnimationSoldiersHanging(true);
        this.SetSoldierAnimationSettings();
        this.InitSoldierPositions();
        SetAnimationSpeed(1, cube_root.transform);
        SetAnimationSpeed(1, playerCharacter);

        if (script_settings)
        {
            if (showSpeechBubbles)
            {
                playerCharacter.animation.Stop();
                // With speech bubbles shown, the monk stands still and the fade variant follows
                // the restart flag; otherwise a restart skips the intro.
                state = levelRestarted == false ? GameState.pre_speech : GameState.pre_speech_restart;
            }
            else if (levelRestarted) state = GameState.after_restart;
            else state = GameState.intro;
        }
        else
        state = GameState.intro;

        // The goal is the far corner: the last row's last cell, indexed with the first row's
        // length. On a 4-wide grid that is topGrid[3][3], whose rounded x and z become finish_x
        // and finish_y.
        finish_x = System.Convert.ToInt32(Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetSlice(topGrid[(topGrid.length - 1)], "", new System.Object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetProperty(topGrid[0], "length"), 1) }), "transform"), "position"), "x"))));
        finish_y = System.Convert.ToInt32(Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetSlice(topGrid[(topGrid.length - 1)], "", new System.Object[] { RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetProperty(topGrid[0], "length"), 1) }), "transform"), "position"), "z"))));

    }

    /// <summary>
    /// Timeline measured in seconds since the intro fade-in: 0.1 portal sound, 1 portal appears
    /// with explosion and light, 2 pause, 3 monk jumps out, 4 portal disappears, 5.5 gate hidden
    /// and input begins. The branches are checked from the latest down, so only one runs per frame.
    /// </summary>
    public void DoStartup()
    {
        System.Object particles = null;
        // Past 6 seconds the startup has nothing left to do.
        if (Time.timeSinceLevelLoad - timeAtFadeout > 6) return;

        if (Time.timeSinceLevelLoad - timeAtFadeout > 5.5f)
        {
            foreach (System.Object obj in ((IEnumerable)(objectsInOpeningPortal)))
            {
                if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(obj, "name"), "skn_gate"))
                {
                    particles = UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(obj, "gameObject"), "GetComponentsInChildren", new System.Object[] { typeof(Transform) }, typeof(MonoBehaviour));
                    foreach (System.Object o2 in ((IEnumerable)(particles)))
                    {
                        if (RuntimeServices.ToBool(RuntimeServices.GetProperty(o2, "renderer")))
                        {
                            RuntimeServices.SetProperty(RuntimeServices.GetProperty(o2, "renderer"), "enabled", false);
                        }
                    }
                }
            }

            // Input begins together with the light fade-out, and the portal object is destroyed 3
            // seconds later so its disappear animation can finish.
            state = GameState.input;
            StartCoroutine_Auto(KillStartupLight());
            Destroy(openingPortal.gameObject, 3);
        }
        else if (Time.timeSinceLevelLoad - timeAtFadeout > 4)
        {
            // The explosion emitter is stopped so the portal leaves without new particles.
            openingPortal.animation.wrapMode = WrapMode.Once;
            openingPortal.animation.CrossFade("disappear");
            foreach (System.Object o in ((IEnumerable)(objectsInOpeningPortal)))
                if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(o, "name"), "Particles_gate_explosion_right"))
                {
                    RuntimeServices.SetProperty(RuntimeServices.GetProperty(o, "particleEmitter"), "emit", false);
                }
        }
        else if (Time.timeSinceLevelLoad - timeAtFadeout > 3)
        {
            // Guarded so the jump-out sound and animation start on the first frame after 3 seconds
            // only; idle is queued after the jump.
            if (!monkJumpedOut)
            {
                UnityRuntimeServices.Invoke(monkSoundScript, "StartJumpingOutoffPortal", new object[0], typeof(MonoBehaviour));
                playerCharacter.animation.Play("portal out");
                RenderingState(playerCharacter, true);
                playerCharacter.animation.CrossFadeQueued("standing idle", 0.3f);
                monkJumpedOut = true;
            }
        }
        else if (Time.timeSinceLevelLoad - timeAtFadeout > 2)
        {
            // Second 2 to 3 is a pause between the portal appearing and the monk jumping out.
            return;
        }
        else if (Time.timeSinceLevelLoad - timeAtFadeout > 1)
        {
            // Runs once: plays the appear clip and shows every renderer under the gate skin that
            // Start hid.
            if (!portalHasSpawned)
            {
                openingPortal.animation.CrossFade("appear");

                foreach (System.Object obj in ((IEnumerable)(objectsInOpeningPortal)))
                {
                    if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(obj, "name"), "skn_gate"))
                    {
                        particles = UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(obj, "gameObject"), "GetComponentsInChildren", new System.Object[] { typeof(Transform) }, typeof(MonoBehaviour));
                        foreach (System.Object o2 in ((IEnumerable)(particles)))
                        {
                            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(o2, "renderer")))
                            {
                                RuntimeServices.SetProperty(RuntimeServices.GetProperty(o2, "renderer"), "enabled", true);
                            }
                        }
                    }
                }

                portalHasSpawned = true;

                // The explosion emitter is turned on a single time for the opening.
                if (!firstOpeningPortalExplosion)
                {
                    foreach (System.Object o in ((IEnumerable)(objectsInOpeningPortal)))
                    {
                        if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(o, "name"), "Particles_gate_explosion_right"))
                        {
                            RuntimeServices.SetProperty(RuntimeServices.GetProperty(o, "particleEmitter"), "emit", true);
                        }
                    }
                    firstOpeningPortalExplosion = true;
                }

                //Start light effect
                if (portalStartupLightPrefab)
                {
                    // Startup light sits two units above the grid at (0, N+2, 0), over the first
                    // corner; on a 4-wide grid that is y 6. It is pitched 90 degrees about x so
                    // its forward axis points down.
                    openingPortalLight = (Transform)UnityEngine.Object.Instantiate(portalStartupLightPrefab, new Vector3(0, topGrid.length + 2, 0), Quaternion.identity);
                    openingPortalLight.eulerAngles = new Vector3(90, 0, 0);
                    particles = openingPortalLight.gameObject.GetComponentsInChildren(typeof(Transform));
                    foreach (System.Object o5 in ((IEnumerable)(particles)))
                    {
                        if (RuntimeServices.ToBool(RuntimeServices.GetProperty(o5, "particleEmitter")))
                        {
                            UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(o5, "particleEmitter"), "Emit", new object[] { }, typeof(MonoBehaviour));
                        }
                    }
                }
                else
                print("WARNING, no startup light set!");
            }
        }
        else if (Time.timeSinceLevelLoad - timeAtFadeout > 0.1f && !openingPortalSoundHasPlayed)
        {
            // Plays the portal sound once, just after the fade-in.
            System.Object PortalSound = openingPortal.GetComponent(typeof(audio_PortalSound));
            UnityRuntimeServices.Invoke(PortalSound, "PortalSound", new object[0], typeof(MonoBehaviour));
            openingPortalSoundHasPlayed = true;
        }
    }

    /// <summary>
    /// Lowers the startup light by 0.5 intensity per second from 0.5, about one second. Then child
    /// objects not parented to the light root are destroyed, the root light is switched off, and
    /// other children are destroyed.
    /// </summary>
    public IEnumerator KillStartupLight()
    {
        System.Object particles;
        while (openingPortalLight.light.intensity > 0)
        {
            openingPortalLightTurnOffIntensity = openingPortalLightTurnOffIntensity - 0.5f * Time.deltaTime;
            openingPortalLight.light.intensity = openingPortalLightTurnOffIntensity;
            yield return null;
        }
        // GetComponentsInChildren includes the light root itself; its parent is null, so it goes
        // to the light branch and is switched off rather than destroyed.
        particles = openingPortalLight.GetComponentsInChildren(typeof(Transform));
        foreach (System.Object particle in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "parent")) && !RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(particle, "parent"), "name"), openingPortalLight.name))
            {
                UnityRuntimeServices.Invoke(particle, "Destroy", new System.Object[] { RuntimeServices.GetProperty(particle, "gameObject") }, typeof(MonoBehaviour));
            }
            else if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "light")))
            {
                RuntimeServices.SetProperty(RuntimeServices.GetProperty(particle, "light"), "enabled", false);
            }
            else
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)RuntimeServices.Coerce(RuntimeServices.GetProperty(particle, "gameObject"), typeof(UnityEngine.Object)));
            }
        }
    }

    /// <summary>
    /// Called each frame in winning. While the portal-in clip plays, the monk keeps facing the
    /// portal; when all clips end, the character is destroyed, which OnGUI takes as the sign to
    /// fade out.
    /// </summary>
    public void DoWinning()
    {
        if (playerCharacter)
        {
            if (playerCharacter.animation.IsPlaying("portal in"))
            {

                // The jump sound starts once at the first frame of portal in.
                if (!playedJumpingIntoPortalSound)
                {
                    System.Object monkSoundScript = playerCharacter.GetComponentInChildren(typeof(audio_Monk));
                    UnityRuntimeServices.Invoke(monkSoundScript, "StartJumpingIntoPortal", new object[0], typeof(MonoBehaviour));
                    playedJumpingIntoPortalSound = true;
                }

                // Turns only around y by keeping the monk's own height in the look target.
                playerCharacter.transform.LookAt(new Vector3(portalObject.transform.position.x, playerCharacter.transform.position.y, portalObject.transform.position.z));
            }
            if (!playerCharacter.animation.isPlaying) Destroy(playerCharacter.gameObject);
        }

    }

    /// <summary>
    /// Scripted ending for the last level, run as one coroutine: camera tilt and monk levitation,
    /// swap to the outro cube and buddha, two soldier groups exploding and shooting, falling
    /// stones, then credits. Each stage waits on animations, a loop or fixed seconds before the
    /// next begins.
    /// </summary>
    public IEnumerator PlayOutro()
    {

        //Spinning around Buddha
        Vector3 originalRotation = Camera.main.transform.eulerAngles;
        System.Object buddhaExplosion = MonoBehaviour.Instantiate(outroSeq.buddhaIndicatorExplosion);
        System.Object explosions = UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(buddhaExplosion, "gameObject"), "GetComponentsInChildren", new System.Object[] { typeof(Transform) }, typeof(MonoBehaviour));
        foreach (System.Object explosion in ((IEnumerable)(explosions)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(explosion, "particleEmitter")))
            {
                UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(explosion, "particleEmitter"), "Emit", new System.Object[] { }, typeof(MonoBehaviour));
            }
        }
        // From here OnGUI draws the finished HUD.
        gameFinished = true;
        while (playerCharacter.animation.IsPlaying("happy")) yield return null;
        while (playerCharacter.animation.isPlaying) yield return null;

        // Waits for the happy clip and then for any queued clip to finish before the completion
        // sound starts.
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.GameCompleted());

        // Strips particle children from the goal light.
        System.Object particles = UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(winningPortalLight, "gameObject"), "GetComponentsInChildren", new System.Object[] { typeof(Transform) }, typeof(MonoBehaviour));
        foreach (System.Object part in ((IEnumerable)(particles)))
        {
            // The light itself stays: it is switched off after the camera has tilted up.
            if (!RuntimeServices.EqualityOperator(part, winningPortalLight)) UnityRuntimeServices.Invoke(part, "Destroy", new System.Object[] { RuntimeServices.GetProperty(part, "gameObject") }, typeof(MonoBehaviour));
        }

        playerCharacter.animation.CrossFade("meditation idle");



        // Starts the levitation particles on the monk for the climb.
        particles = playerCharacter.GetComponentsInChildren(typeof(Transform));
        foreach (System.Object o in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(o, "name"), "particles_buddha_levitater"))
            {
                RuntimeServices.SetProperty(RuntimeServices.GetProperty(o, "particleEmitter"), "emit", true);
            }
        }

        // Faces the monk toward x twice the portal's and one unit higher, toward z = -1.
        playerCharacter.transform.LookAt(new Vector3(portalObject.transform.position.x * 2, playerCharacter.transform.position.y + 1, -1));
        // Target of the climb; it is used as the end point of a spherical interpolation from the
        // monk's current position.
        Vector3 endClimbRotation = new Vector3(1, 8, 1);
        Vector3 beginClimbRotation = playerCharacter.transform.position;
        float journeyLength = Vector3.Distance(endClimbRotation, this.transform.position);
        float startCamTime = 6.0F;
        float animationTime = 1.0F;
        float timeCounter = 0;
        bool cameraIsAtStartupPosition = false;
        bool camTransformationIsFinished = false;
        float buddhaSpinTimer = 0;
        // Each frame the camera pitches down at 6 degrees per second while above 25, and the monk
        // moves along the Slerp with a step of 6 times the frame time over journeyLength. The loop
        // ends once the monk's timer has reached 1 and the pitch is below 25.
        while (!camTransformationIsFinished)
        {
            if (Camera.main.transform.eulerAngles.x > 25)
                Camera.main.transform.Rotate(new Vector3(1, 0, 0), startCamTime * -1 * Time.deltaTime);
            if (buddhaSpinTimer < 1)
            {
                playerCharacter.transform.position = Vector3.Slerp(beginClimbRotation, endClimbRotation, buddhaSpinTimer);
                buddhaSpinTimer += startCamTime * Time.deltaTime / journeyLength;
            }
            else if (Camera.main.transform.eulerAngles.x < 25)
                camTransformationIsFinished = true;
            yield return null;
        }

        // Only now is the goal light switched off; the level cube is then replaced by the outro
        // cube, whose tiles are generated the same way as in Start.
        RuntimeServices.SetProperty(RuntimeServices.GetProperty(winningPortalLight, "light"), "enabled", false);
        UnityEngine.Object.Destroy(cube_root.gameObject);
        System.Object outroCube = MonoBehaviour.Instantiate(outroSeq.outroCubePrefab, new Vector3(0, 0, 0), Quaternion.identity);
        System.Object cubeDefinition = UnityRuntimeServices.Invoke(outroCube, "GetComponent", new System.Object[] { typeof(tiles_cubeDefinitions) }, typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(cubeDefinition, "GenerateTiles", new object[0], typeof(MonoBehaviour));

        // Appearance particles are spawned now but emitted only after the levitation particles are
        // stopped below.
        System.Object appearance = MonoBehaviour.Instantiate(outroSeq.buddhaParticleAppearance);
        particles = UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(appearance, "gameObject"), "GetComponentsInChildren", new System.Object[] { typeof(Transform) }, typeof(MonoBehaviour));

        // Turns the monk's levitation particles off before the model is replaced.
        foreach (System.Object o in ((IEnumerable)(playerCharacter.GetComponentsInChildren(typeof(Transform)))))
        {
            if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(o, "name"), "particles_buddha_levitater"))
            {
                RuntimeServices.SetProperty(RuntimeServices.GetProperty(o, "particleEmitter"), "emit", false);
            }
        }

        foreach (System.Object particle in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "particleEmitter")))
            {
                UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(particle, "particleEmitter"), "Emit", new System.Object[0], typeof(MonoBehaviour));
            }
        }

        //Replace monkstone with buddha
        if (!cameraIsAtStartupPosition)
        {
            // The buddha takes the monk's exact position, faces the same way and loops its idle;
            // blast is set to play once.
            Vector3 loc = playerCharacter.transform.position;
            UnityEngine.Object.Destroy(playerCharacter.gameObject);
            playerCharacter = (Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(MonoBehaviour.Instantiate(outroSeq.buddhaPrefab, loc, Quaternion.identity), "transform"), typeof(Transform));
            playerCharacter.transform.LookAt(new Vector3(portalObject.transform.position.x * 2, playerCharacter.transform.position.y, -1));
            cameraIsAtStartupPosition = true;

            playerCharacter.animation["idle"].wrapMode = WrapMode.Loop;
            playerCharacter.animation["blast"].wrapMode = WrapMode.Once;
            playerCharacter.animation.CrossFade("idle");
        }

        MonoBehaviour.Instantiate(outroSeq.buddhaParticleBackground, new Vector3(0, 0, 0), Quaternion.identity);
        // Lets the background particles and idle run for 3.1 seconds before the soldiers appear.
        yield return new WaitForSeconds(3.1f);

        //Spawn soldiers
        System.Object loadSoldiers = MonoBehaviour.Instantiate(outroSeq.soldiersPrefab, new Vector3(1.560356f, 2.5f, 1.032204f), Quaternion.identity);
        // Each soldier group gets a fixed spot and heading, a looping idle and a one-shot take,
        // and is stopped until its cue.
        RuntimeServices.SetProperty(RuntimeServices.GetProperty(loadSoldiers, "transform"), "eulerAngles", new Vector3(0, 163.9897f, 0));
        RuntimeServices.SetProperty(RuntimeServices.GetSlice(loadSoldiers, "animation", new object[] { "idle" }), "wrapMode", WrapMode.Loop);
        RuntimeServices.SetProperty(RuntimeServices.GetSlice(loadSoldiers, "animation", new object[] { "Take 001" }), "wrapMode", WrapMode.Once);
        UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(loadSoldiers, "animation"), "Stop", new System.Object[0], typeof(MonoBehaviour));

        System.Object loadSoldiers2 = MonoBehaviour.Instantiate(outroSeq.soldiersPrefab, new Vector3(0.2328507f, 2.5f, 0.3242326f), Quaternion.identity);
        RuntimeServices.SetProperty(RuntimeServices.GetProperty(loadSoldiers2, "transform"), "eulerAngles", new Vector3(0, 123.1717f, 0));
        RuntimeServices.SetProperty(RuntimeServices.GetSlice(loadSoldiers2, "animation", new object[] { "idle" }), "wrapMode", WrapMode.Loop);
        RuntimeServices.SetProperty(RuntimeServices.GetSlice(loadSoldiers2, "animation", new object[] { "Take 001" }), "wrapMode", WrapMode.Once);
        UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(loadSoldiers2, "animation"), "Stop", new System.Object[0], typeof(MonoBehaviour));

        // Second climb, to (1, 5, 1), with the same step rule as the first; the camera is first
        // snapped to a fixed outro angle.
        endClimbRotation = new Vector3(1, 5, 1);
        beginClimbRotation = playerCharacter.transform.position;
        journeyLength = Vector3.Distance(endClimbRotation, this.transform.position);
        startCamTime = 6.0F;
        animationTime = 1.0F;
        timeCounter = 0;
        bool cameraIsAtOutroPosition = false;
        if (!cameraIsAtOutroPosition)
        {
            Camera.main.transform.eulerAngles = new Vector3(34.69118f, 310.8912f, 0.6638514f);
            cameraIsAtOutroPosition = true;
        }
        // Moves the buddha along the Slerp until the timer reaches 1.
        while (timeCounter < animationTime)
        {
            if (timeCounter < animationTime)
            {
                playerCharacter.transform.position = Vector3.Slerp(beginClimbRotation, endClimbRotation, timeCounter);
                timeCounter += startCamTime * Time.deltaTime / journeyLength;
            }
            yield return null;
        }

        // Emits the voodoo particles on the buddha before the blast.
        particles = playerCharacter.gameObject.GetComponentsInChildren(typeof(Transform));
        foreach (System.Object part in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(part, "name"), "particles_buddha_voodoo"))
            {
                UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(part, "particleEmitter"), "Emit", new System.Object[0], typeof(MonoBehaviour));
            }
        }

        //Cause sodiers to explode
        playerCharacter.animation.CrossFade("blast");
        // Idle is queued after the blast, then the groups explode one after the other with 0.3
        // seconds between them.
        playerCharacter.animation.CrossFadeQueued("idle");
        yield return new WaitForSeconds(1);
        yield return StartCoroutine_Auto(OutroSoldierExplosions((Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(loadSoldiers, "transform"), typeof(Transform))));
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine_Auto(OutroSoldierExplosions((Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(loadSoldiers2, "transform"), typeof(Transform))));
        yield return new WaitForSeconds(0.2f);

        //Make sounds
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayOutroSoldier1());
        // The first group plays its take, then shoots 0.9 seconds later; the second group starts
        // after that and shoots 0.6 seconds later.
        UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(loadSoldiers, "animation"), "Play", new System.Object[] { "Take 001" }, typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(loadSoldiers, "animation"), "CrossFadeQueued", new System.Object[] { "idle" }, typeof(MonoBehaviour));

        character_soldier_fire_outro soldierOutroScript = (character_soldier_fire_outro)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(loadSoldiers, "GetComponent", new System.Object[] { typeof(character_soldier_fire_outro) }, typeof(MonoBehaviour)), typeof(character_soldier_fire_outro));
        yield return new WaitForSeconds(0.9f);
        soldierOutroScript.StartShooting();
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayOutroSoldier2());
        UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(loadSoldiers2, "animation"), "Play", new System.Object[] { "Take 001" }, typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(loadSoldiers2, "animation"), "CrossFadeQueued", new System.Object[] { "idle" }, typeof(MonoBehaviour));
        character_soldier_fire_outro soldierOutroScript2 = (character_soldier_fire_outro)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(loadSoldiers2, "GetComponent", new System.Object[] { typeof(character_soldier_fire_outro) }, typeof(MonoBehaviour)), typeof(character_soldier_fire_outro));

        yield return new WaitForSeconds(0.6f);
        soldierOutroScript2.StartShooting();
        // Both groups shoot together for 3 seconds before stopping.
        yield return new WaitForSeconds(3);

        //Stop sounds
        soldierOutroScript.StopShooting();
        soldierOutroScript2.StopShooting();

        //Spawn falling stones
        MonoBehaviour.Instantiate(outroSeq.buddhaParticleCelebration, new Vector3(0, 0, 0), Quaternion.identity);
        // Seven seconds of falling stones, then the credits theme starts, GUI values are reset and
        // OnGUI takes over in credits.
        yield return new WaitForSeconds(7);

        script_persistentSounds.PlayCreditsTheme();
        UnityRuntimeServices.Invoke(gui, "ResetValues", new System.Object[0], typeof(MonoBehaviour));
        state = GameState.credits;
    }

    /// <summary>
    /// Four pulses 0.3 seconds apart, each with a pling sound, emitting from the particles whose
    /// parent is named particles_soldier1 to particles_soldier4 in that order.
    /// </summary>
    public IEnumerator OutroSoldierExplosions(Transform soldiers)
    {
        System.Object particles = soldiers.gameObject.GetComponentsInChildren(typeof(Transform));
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayPling());
        foreach (System.Object particle in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "parent")) && RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(particle, "parent"), "name"), "particles_soldier1"))
            {
                UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(particle, "particleEmitter"), "Emit", new System.Object[] { }, typeof(MonoBehaviour));
            }
        }
        yield return new WaitForSeconds(0.3f);
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayPling());
        foreach (System.Object particle in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "parent")) && RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(particle, "parent"), "name"), "particles_soldier2"))
            {
                UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(particle, "particleEmitter"), "Emit", new System.Object[] { }, typeof(MonoBehaviour));
            }
        }
        yield return new WaitForSeconds(0.3f);
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayPling());
        foreach (System.Object particle in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "parent")) && RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(particle, "parent"), "name"), "particles_soldier3"))
            {
                UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(particle, "particleEmitter"), "Emit", new System.Object[] { }, typeof(MonoBehaviour));
            }
        }
        yield return new WaitForSeconds(0.3f);
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayPling());
        foreach (System.Object particle in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(particle, "parent")) && RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(particle, "parent"), "name"), "particles_soldier4"))
            {
                UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(particle, "particleEmitter"), "Emit", new System.Object[] { }, typeof(MonoBehaviour));
            }
        }
    }




#region "State control"
    /// <summary>
    /// Handle state: input. Set left mouse click with some input
    /// </summary>
    public void DoInput()
    {
        // Win check comes first: the player on the goal cell with the portal active. Other levels
        // cheer, queue portal in and enter winning; the last level enters outro and starts
        // PlayOutro.
        if (finish_x == player_x && finish_y == player_y && portalActive)
        {
            SetAnimationSpeed(1, playerCharacter);
            UnityRuntimeServices.Invoke(monkSoundScript, "WinDance", new System.Object[0], typeof(MonoBehaviour));
            playerCharacter.transform.LookAt(new Vector3(portalObject.transform.position.x * 2, playerCharacter.transform.position.y, -1));
            playerCharacter.animation.Play("standing idle");
            playerCharacter.animation.CrossFade("happy");
            if (!isLastLevel)
            {
                script_persistentSounds.LevelEnd();
                playerCharacter.animation.CrossFadeQueued("portal in", 0.3f);
                state = GameState.winning;
            }
            else
            {
                state = GameState.outro;
                StartCoroutine_Auto(PlayOutro());
            }

        }
        else
        {
            //Handle positions, hover, and mouseclick
            RaycastHit hit = new RaycastHit();
            // The ray from the mouse is cast twice; the first result gives ray_hit and the second
            // fills hit.
            Vector3 rayPos = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
            Vector3 rayDir = Camera.main.ScreenPointToRay(Input.mousePosition).direction;
            bool ray_hit = Physics.Raycast(rayPos, rayDir, out hit);
            float yPosition = 0;
            Vector3 hitNormal = new Vector3(0, 0, 0);
            GameObject realObj = null;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                // Only cube boxes can be clicked; on anything else the trail is cleared and the
                // cursor reset.
                if (!hit.transform.name.Equals("cube_Box"))
                {
                    ClearMouseTrail();
                    UnityRuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.Passable, 0 }, typeof(MonoBehaviour));
                    return ;
                }

                // Face normals are rounded to -1, 0 or 1 so the handlers below can compare them
                // exactly.
                yPosition = Mathf.Round(hit.transform.position.y);
                hitNormal.z = Mathf.Round(hit.normal.z);
                hitNormal.x = Mathf.Round(hit.normal.x);
                hitNormal.y = Mathf.Round(hit.normal.y);
                if (hit.collider.gameObject != null) realObj = (GameObject)RuntimeServices.Coerce(RuntimeServices.GetProperty(hit.collider, "gameObject"), typeof(GameObject));
            }
            // Hover runs before click, so a click clears the trail that hover may have just drawn.
            DoMouseOver(ray_hit, hit, hitNormal, yPosition, realObj);
            DoMouseClick(ray_hit, hit, hitNormal, yPosition, realObj);
        }
    }

    /// <summary>
    /// Watches typed letters for key phrases: amlvl wins the level, or on the last level resets
    /// progress and loads level 0, and amkma calls DoCheat on the karma-kube script. Each phrase
    /// works once per level load.
    /// </summary>
    public void DoKeyboard()
    {
        string inputS = string.Empty;
        Event curEvent = Event.current;
        if (curEvent.type == EventType.KeyDown)
        {
            // Only the letters k, a, m, l and v are kept; other keys add an empty string and leave
            // the buffer unchanged.
            if (!string.IsNullOrEmpty(curEvent.character.ToString()) && !curEvent.character.Equals(string.Empty) && !curEvent.character.Equals(" ")
                            && (curEvent.character.ToString() == "k" || curEvent.character.ToString() == "a" || curEvent.character.ToString() == "m" ||
                curEvent.character.ToString() == "l" || curEvent.character.ToString() == "v" || curEvent.character.ToString() == "l"))
                inputS = curEvent.character.ToString();

            // Keeps the last five letters: when the buffer already holds "xamlv", it drops the
            // first letter to "amlv", then appending "l" gives "amlvl".
            if(lastInput.Length == 5)
            lastInput = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(lastInput[1].ToString(), lastInput[2].ToString()), lastInput[3].ToString()), lastInput[4].ToString());

            lastInput = RuntimeServices.op_Addition(lastInput, inputS);
        }

        if (lastInput.Contains("amlvl") && !cheatAMLVL)
        {
            cheatAMLVL = true;
            if (isLastLevel)
            {
                script_gameevents.ResetLevels();
                Application.LoadLevel(0);
            }
            else
                script_gameevents.WinLevel();
        }

        if (lastInput.Contains("amkma") && !cheatAMKMA)
        {
            cheatAMKMA = true;
            script_tiles_karmaKube.DoCheat();

        }

    }
    /// <summary>
    /// Handle state: rotating.
    /// Animate the rotation of a group.
    /// </summary>
    public IEnumerator DoRotating()
    {
        // Turns the grouped side by 105 times the frame time each frame, about 1.75 at 60 frames
        // per second. RotateSide returns true once the turn is complete.
        bool done = script_transformations_rotate.RotateSide(Time.deltaTime * 105);
            if (done)
            {
                // After the turn the group is dissolved and the grid re-read, because cells have
                // moved.
                script_transformations_rotate.UnGroupSide();
                topGrid = (Array)script_transformations_rotate.GetTopGrid();

                // Soldiers must finish their turn animations before the AI step; the state is
                // changed before the yield, so only this coroutine reaches the combine.
                nextState = GameState.ai;
                state = GameState.waitForSoldierAnimations;
                Destroy(groundInside);
                // Meshes are combined again half a second after the turn, then back faces are
                // hidden.
                yield return new WaitForSeconds(0.5f);
                script_combine.DoCombine();
                PostRotating();
            }
    }

    /// <summary>
    /// Handle state: start_moving.
    /// Animate movement of object.
    /// </summary>
    public IEnumerator DoMoving()
    {
        // Leaving start_moving at once keeps Update from starting a second walk.
        state = GameState.moving;
        // A meditating monk first plays the rise, and the walk waits 0.7 seconds for it.
        if(meditating || playerCharacter.animation.IsPlaying("meditation down"))
        {
            UnityRuntimeServices.Invoke(monkSoundScript, "Rise", new System.Object[0], typeof(MonoBehaviour));
            playerCharacter.animation.CrossFade("meditation up", 0.15f);
            meditating = false;
            timeAtLastMove = Time.time;

            yield return new WaitForSeconds(0.7f);
        }
        System.Object monkSound = playerCharacter.GetComponentInChildren(typeof(audio_Monk));
        UnityRuntimeServices.Invoke(monkSound, "StartBounce", new System.Object[0], typeof(MonoBehaviour));
        this.SetAnimationSpeed(1.5f, playerCharacter);
        
        playerCharacter.animation.Stop();
        playerCharacter.animation.CrossFade("walk", 0.15f);
        
        // The walk runs at 1.5 animation speed; MoveObject calls GotoInput when it arrives. The
        // idle and sound stop afterwards happen after input has resumed.
        yield return script_move.StartCoroutine_Auto(script_move.MoveObject(playerCharacter, playerSpeed, player_path, new CompilerGenerated.fc(GotoInput), new CompilerGenerated.fd(script_move.preApproachMonk), new CompilerGenerated.fe(script_move.postApproachMonk)));
        this.SetAnimationSpeed(1, playerCharacter);
        playerCharacter.animation.CrossFade("standing idle", 0.15f);
        timeAtLastMove = Time.time;
        UnityRuntimeServices.Invoke(monkSound, "StopBounce", new System.Object[0], typeof(MonoBehaviour));

        // The gate bubble shows once after a walk while the portal is open, and only if the player
        // did not stop on the goal.
        if (script_settings != null && portalActive && script_settings.showGateSpeechBubble)
        {
            script_settings.showGateSpeechBubble = false;
            if (player_x != finish_x || player_y != finish_y) state = GameState.speech_gate;
        }
    }

    /// <summary>
    /// Wait until the soldiers on top of the cube have finished their turning animations
    /// before continuing with the next state.
    /// </summary>
    public void WaitForSoldiersAnimation()
    {
        // Top-layer soldiers are those at height N - 0.5 or more (3.5 on a 4-wide cube). Any of
        // them with an animation not playing standing idle keeps the state waiting.
        bool still_there = false;
        System.Object transformations = cube_root.transform.GetComponentsInChildren(typeof(Transform));
        foreach (Transform transformation in ((IEnumerable)(transformations)))
        {
            if (transformation.transform.name.EndsWith("Soldiers") && transformation.transform.position.y >= topGrid.length - 0.5f)
                if (transformation.animation)
                    if (!transformation.animation.IsPlaying("standing idle"))
                    {
                        still_there = true;
                        break;
                    }
        }

        // Called each frame until the soldiers are idle; then nextState is taken once and reset to
        // input.
        if (!still_there)
        {
            state = nextState;
            nextState = GameState.input;
        }
    }

    /// <summary>
    /// Handle state: ending.
    /// Let the soldier shoot, and restart the level when the animations are done.
    /// </summary>
    public IEnumerator DoEnding()
    {
        // Runs on every frame in ending. The first frame the soldier animates, it records the time
        // and waits 2.5 seconds before shooting starts and the monk's face turns dead.
        character_monk_facials monkFacialAnimationScript = (character_monk_facials)playerCharacter.GetComponentInChildren(typeof(character_monk_facials));
        character_soldier_fire soldierFireAnimationScript = (character_soldier_fire)movingEnemy.GetComponentInChildren(typeof(character_soldier_fire));

        
        if (movingEnemy.animation.isPlaying)
        {
            if (firstTimeEnding)
            {
                startedShooting = Time.time;
                yield return new WaitForSeconds(2.5f);
                firstTimeEnding = false;
            }

            UnityRuntimeServices.Invoke(soldierFireAnimationScript, "StartShooting", new System.Object[0], typeof(MonoBehaviour));
            UnityRuntimeServices.Invoke(monkFacialAnimationScript, "SetDead", new System.Object[0], typeof(MonoBehaviour));
        }

        // Shooting stops 0.8 seconds after startedShooting, or when the monk's clips end.
        if (Time.time > startedShooting + 0.8f)
            UnityRuntimeServices.Invoke(soldierFireAnimationScript, "StopShooting", new System.Object[0], typeof(MonoBehaviour));

        // Restart comes only when both the monk and the soldier have finished all clips.
        if (!playerCharacter.animation.isPlaying)
        {
            UnityRuntimeServices.Invoke(soldierFireAnimationScript, "StopShooting", new System.Object[0], typeof(MonoBehaviour));
            if (!movingEnemy.animation.isPlaying) state = GameState.restart;
        }
    }

    /// <summary>
    /// Let the monk meditate and the soldiers get impatient while waiting for input.
    /// </summary>
    public void DoIdle()
    {
        // Any frame outside input resets the idle clock, so meditation counts only uninterrupted
        // input time.
        if (state != GameState.input) timeAtLastMove = Time.time;
        // After 5 idle seconds in input the monk meditates once; DoMoving clears the flag.
        if (Time.time - timeAtLastMove > 5f && !meditating && state == GameState.input)
        {
            MonkMeditation();
            meditating = true;
        }
        // Every 10 seconds in input the top soldiers may fidget.
        if (Time.time - timeAtLastSoldierImpatientCheck > 10f && state == GameState.input)
        {
            SoldierImpatient();
            timeAtLastSoldierImpatientCheck = Time.time;
        }
    }
#endregion
#region "AI"
    /// <summary>
    /// Handle state: ai.
    /// Find the soldier with the shortest path to the player, show the path, then move
    /// the soldier along it. Without a path the game state goes back to 'input'.
    /// </summary>
    public IEnumerator DoAI()
    {
        Transform currentSoldierArray = null;
        Array def_path = null;
        // x and y count rows and cells so that FindPath gets grid coordinates matching
        // topGrid[x][y].
        int x = 0;
        foreach (Array row in ((IEnumerable)(topGrid)))
        { //NOTE: If having trouble with performance, try going through only the borders whose x or y match (0 or size-1)
            int y = 0;
            foreach (Transform t in ((IEnumerable)(row)))
            {
                // Cells of type 2 are searched; each gets a path to the player.
                if (script_pathfinding.GetCellType(t) == 2)
                {
                    Array temp_path = (Array)script_pathfinding.FindPath(topGrid, x, y, this.player_x, this.player_y);
                    // A path needs more than one cell to include a step. On equal lengths the
                    // first found cell wins because the compare is strict.
                    if (temp_path.length > 1)
                    if (def_path == null || temp_path.length < def_path.length)
                    {
                        currentSoldierArray = t;
                        def_path = temp_path;
                    }
                }
                y = System.Convert.ToInt32(y + 1);
            }
            x = System.Convert.ToInt32(x + 1);
        }
        // With no usable path, or no soldier child in the chosen cell, the state goes straight
        // back to input.
        if (def_path != null && def_path.length > 1)
        {
            Transform newPositionForSoldier = null;
            // Among the chosen cell's children named ...Soldiers, the highest one is taken.
            foreach (Transform t in ((IEnumerable)(currentSoldierArray)))
            {
                if (RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.GetProperty(t, "name"), "EndsWith", new System.Object[] { "Soldiers" })))
                    if (newPositionForSoldier)
                    {
                        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(t, "position"), "y"), newPositionForSoldier.position.y))) //Justify soldiers accordingly (assist later animation): make soldier object root in current
                        newPositionForSoldier = (Transform)RuntimeServices.Coerce(t, typeof(Transform));
                    }
                    else
                    {
                        newPositionForSoldier = (Transform)RuntimeServices.Coerce(t, typeof(Transform));
                    }
            }
            // Changing state before the yield keeps Update from starting this coroutine again
            // while the path shows.
            if (newPositionForSoldier)
            {
                state = GameState.ai_moving;
                yield return StartCoroutine_Auto(ShowEnemyPath(def_path, newPositionForSoldier));

                // After the path display the old cell becomes type 0 and the player's cell type 3,
                // and the soldier is re-parented to the player's cell before walking.
                script_pathfinding.SetCellType(currentSoldierArray, 0);
                Transform playerCell = (Transform)RuntimeServices.Coerce(RuntimeServices.GetSlice(topGrid[player_x], "", new System.Object[] { player_y }), typeof(Transform));
                script_pathfinding.SetCellType(playerCell, 3);
                newPositionForSoldier.parent = playerCell;
                movingEnemy = newPositionForSoldier;
                SetSoldierObjectAnimations(movingEnemy);
                SetAnimationSpeed(1.5f, newPositionForSoldier);
                System.Object soldierSound = newPositionForSoldier.gameObject.GetComponentInChildren(typeof(audio_Soldier));
                UnityRuntimeServices.Invoke(soldierSound, "StartWalk", new System.Object[0], typeof(MonoBehaviour));

                // A meditating monk stands up when a soldier starts walking.
                if (playerCharacter.animation.IsPlaying("meditation idle") || playerCharacter.animation.IsPlaying("meditation down") || playerCharacter.animation.IsPlaying("meditation up"))
                {
                    UnityRuntimeServices.Invoke(monkSoundScript, "Rise", new System.Object[0], typeof(MonoBehaviour));
                    playerCharacter.animation.CrossFade("meditation up");
                }
                // Stops fidget clips so the walk animation is not blended with them.
                if (movingEnemy.animation.IsPlaying("impatient") || movingEnemy.animation.IsPlaying("salut")) movingEnemy.animation.Stop();

                // The soldier walks at 1.5 speed and MoveSoldierObject calls GotoEndLevel on
                // arrival, which starts the ending.
                yield return script_move.StartCoroutine_Auto(script_move.MoveSoldierObject(newPositionForSoldier, enemySpeed, def_path, new CompilerGenerated.fc(GotoEndLevel), new CompilerGenerated.fd(script_move.preApproachSoldier), new CompilerGenerated.fe(script_move.postApproachSoldier)));
                SetAnimationSpeed(1, newPositionForSoldier);
            }
            else GotoInput();
        }
        else GotoInput();
    }

    /// <summary>
    /// Show the soldier's path with trail sprites that fade out twice, then remove them.
    /// </summary>
    /// <param name="enemy_path">The shortest path, made by algorithms_pathfinding</param>
    /// <param name="soldiers">The soldiers that will walk the path</param>
    public IEnumerator ShowEnemyPath(Array enemy_path, Transform soldiers)
    {
        float path_alpha = 0;
        GameObject[] path_trail = null;

        // Builds the soldier trail and blinks it twice before removing it.
        path_trail = this.CreateSoldierTrail(enemy_path, soldiers);
        // Two blink passes; each lowers alpha from 1 by ten times the frame time per step, about
        // 0.17 at 60 frames per second.
        for (int j = 0; j < 2; j++)
        {
            for (float alpha = 1; alpha > 0; alpha -= 10 * Time.deltaTime)
            {
                for (int i = 0; i < path_trail.Length; i++)
                {
                    GameObject path_part = path_trail[i];
                    if (path_part)
                    {
                        path_alpha = alpha;
                        Color trail_color = path_part.renderer.material.color;
                        trail_color.a = path_alpha;
                        path_part.renderer.material.color = trail_color;
                    }
                    // Yields after every sprite, so one step of one pass takes as many frames as
                    // there are trail slots.
                    yield return null;
                }
            }
            yield return null;
        }
        yield return null;
        // All trail sprites are destroyed once the blinking is done.
        foreach (GameObject sprite in path_trail)
        {
            Destroy(sprite);
        }
    }
#endregion

#region "Helper functions"
    /// <summary>
    /// Turns renderer.enabled on or off for the object and all its descendants; objects without a
    /// renderer are skipped.
    /// </summary>
    private void RenderingState(Transform @object, bool renderingState)
    {
        System.Object particles = @object.gameObject.GetComponentsInChildren(typeof(Transform));
        foreach (System.Object o in ((IEnumerable)(particles)))
        {
            if (RuntimeServices.ToBool(RuntimeServices.GetProperty(RuntimeServices.GetProperty(o, "gameObject"), "renderer")))
            {
                RuntimeServices.SetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(o, "gameObject"), "renderer"), "enabled", renderingState);
            }
        }
    }

    /// <summary>
    /// Start soldier hanging animation
    /// </summary>
    public void StartAnimationSoldiersHanging(bool doAnimation)
    {
        System.Object soldiers = cube_root.transform.GetComponentsInChildren(typeof(Transform));
        foreach (Transform transform in ((IEnumerable)(soldiers)))
        {
            // Soldiers below the top layer, y under N - 0.5, hang on a side of the cube.
            if (transform.transform.name.EndsWith("Soldiers") && transform.transform.position.y < topGrid.length - 0.5f)
                if (!transform.animation.IsPlaying("turns ccw") || !transform.animation.IsPlaying("turn"))
                {
                    if (doAnimation)
                    {
                        transform.animation.CrossFade("hangs on the side idle");
                    }

                    // Each hanging soldier looks up toward height N, then gets an extra tilt for
                    // its face. The compare uses tenths: on a 4-wide grid the threshold is
                    // round(3.4 * 10) = 34, so x 3.5 gives 35 and takes the -90 z tilt.
                    transform.transform.LookAt(new Vector3(transform.transform.position.x, topGrid.length + 0, transform.transform.position.z));
                    if (Mathf.Round(transform.transform.position.x * 10) > Mathf.Round((topGrid.length - 0.6f) * 10))
                        transform.transform.eulerAngles += new Vector3(0, 0, -90);
                    else if (transform.transform.position.x < 0.1f * -1)
                        transform.transform.eulerAngles += new Vector3(0, 0, 90);
                    else if (Mathf.Round(transform.transform.position.z * 10) > Mathf.Round((topGrid.length - 0.6f) * 10))
                        transform.transform.eulerAngles += new Vector3(0, 180, 0);
                    else if (transform.transform.position.y < 0.1f * -1)
                        transform.transform.eulerAngles += new Vector3(-90, 0, 0);
                }
        }
    }

    /// <summary>
    /// Sets wrap modes on every soldier group in the cube.
    /// </summary>
    public void SetSoldierAnimationSettings()
    {
        System.Object soldiers = cube_root.transform.GetComponentsInChildren(typeof(Transform));
        foreach (Transform soldier in ((IEnumerable)(soldiers)))
        {
            if (soldier.transform.name.EndsWith("Soldiers"))
            {
                SetSoldierObjectAnimations(soldier);
            }
        }
    }

    /// <summary>
    /// Idles loop; salut, attack, turns, landing and win salut each play once.
    /// </summary>
    public void SetSoldierObjectAnimations(Transform soldier)
    {
        soldier.animation.wrapMode = WrapMode.Once;
        soldier.animation["standing idle"].wrapMode = WrapMode.Loop;
        soldier.animation["hangs on the side idle"].wrapMode = WrapMode.Loop;
        soldier.animation["salut"].wrapMode = WrapMode.Once;
        soldier.animation["attack"].wrapMode = WrapMode.Once;
        soldier.animation["turns ccw"].wrapMode = WrapMode.Once;
        soldier.animation["turn"].wrapMode = WrapMode.Once;
        soldier.animation["lands on the ground"].wrapMode = WrapMode.Once;
        soldier.animation["win salut"].wrapMode = WrapMode.Once;
    }

    /// <summary>
    /// Scans every cell's descendants for top-layer soldiers, those not below N - 0.5, and gives
    /// each a 50% chance to fidget.
    /// </summary>
    public void SoldierImpatient()
    {
        System.Object temp;
        Transform t;
        foreach (System.Object row in ((IEnumerable)(topGrid)))
            foreach (System.Object cell in ((IEnumerable)(row))) {
                temp = UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(cell, "gameObject"), "GetComponentsInChildren", new System.Object[] { typeof(Transform) }, typeof(MonoBehaviour));

                foreach (System.Object o in ((IEnumerable)(temp)))
                {
                    t = (Transform)RuntimeServices.Coerce(o, typeof(Transform));
                    if (t.name.EndsWith("Soldiers"))
                        if (!(t.transform.position.y < (topGrid.length - 0.5f)))
                        {
                            int random = UnityEngine.Random.Range(0, 2); //1 in 2 chance for animation...
                            if (random < 1)
                            {
                                random = UnityEngine.Random.Range(0, 2); //... 50/50 for the right one
                                if (random < 1)
                                {
                                    t.animation.CrossFade("impatient");
                                }
                                else
                                {
                                    t.animation.CrossFade("salut");
                                }
                                t.animation.CrossFadeQueued("standing idle"); //back to idle afterwards
                            }
                        }
                }
            }
    }

    public void InitSoldierPositions()
    {
        System.Object soldiers = cube_root.transform.GetComponentsInChildren(typeof(Transform));
        foreach (Transform transform in ((IEnumerable)(soldiers)))
        {
            if (transform.transform.name.EndsWith("Soldiers"))
                if (transform.transform.position.y < topGrid.length - 0.5f)
                {
                }
        }
    }

    /// <summary>
    /// Set speed for specified animationobject and its children
    /// </summary>
    public void SetAnimationSpeed(float animSpeed, Transform animationObject)
    {
        // Sets the speed of every clip on the object's Animation. The loop then visits child
        // transforms and recurses into each child whose parent carries the object's name.
        if (animationObject.animation)
        {
            foreach (AnimationState s in ((IEnumerable)(animationObject.animation)))
            {
                s.speed = animSpeed;
            }
        }
        System.Object parents = animationObject.transform.GetComponentInChildren(typeof(Transform));
        foreach (Transform gameObj in ((IEnumerable)(parents)))
        {
            if (gameObj.parent && gameObj.parent.name == animationObject.name)
            {
                if (gameObj.animation)
                {
                    foreach (AnimationState s in ((IEnumerable)(gameObj.animation)))
                    {
                        s.speed = animSpeed;
                    }
                }
                SetAnimationSpeed(animSpeed, gameObj);
            }
        }
    }

    /// <summary>
    /// Called when the end point in shown on the grid.
    /// </summary>
    public void ActivatePortal()
    {
        // The emerge sound plays except on the last level.
        if(!isLastLevel)
        script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PortalEmerge());

        if (portalLightPrefab)
        {
            // Goal light over the far corner at (N-1, N+2, N-1), on a 4-wide grid (3, 6, 3),
            // pitched 90 degrees and with all its emitters fired once.
            winningPortalLight = UnityEngine.Object.Instantiate(portalLightPrefab, new Vector3(topGrid.length - 1, topGrid.length + 2, topGrid.length - 1), Quaternion.identity);
            RuntimeServices.SetProperty(winningPortalLight, "eulerAngles", new Vector3(90, 0, 0));

            System.Object particles = UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(winningPortalLight, "gameObject"), "GetComponentsInChildren", new System.Object[] { typeof(Transform) }, typeof(MonoBehaviour));
            foreach (System.Object o in ((IEnumerable)(particles)))
            {
                if (RuntimeServices.ToBool(RuntimeServices.GetProperty(o, "particleEmitter")))
                {
                    UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(o, "particleEmitter"), "Emit", new System.Object[] { }, typeof(MonoBehaviour));
                }
            }
        }
        else print("WARNING, no winning light set!");

        // From here DoInput accepts the win when the player reaches the goal.
        portalActive = true;
        portalObject.animation.Stop();
        portalObject.animation.wrapMode = WrapMode.Once;
        portalObject.animation.Play("open");

        // The portal's renderers are shown only on levels other than the last.
        if (!isLastLevel)
        {
            System.Object particles = portalObject.gameObject.GetComponentInChildren(typeof(Transform));
            foreach (System.Object o in ((IEnumerable)(particles)))
            {
                if (RuntimeServices.ToBool(RuntimeServices.GetProperty(RuntimeServices.GetProperty(o, "gameObject"), "renderer")))
                {
                    RuntimeServices.SetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(o, "gameObject"), "renderer"), "enabled", true);
                }
            }
        }
    }

    public void AddStoneToPortal(int totalAmount)
    {
    }

    /// <summary>
    /// Make playerCharacter meditate
    /// </summary>
    public void MonkMeditation()
    {
        // Turns the monk to 90 degrees about y, plays the sit-down sound and blends into the
        // meditation loop.
        playerCharacter.transform.eulerAngles = new Vector3(0, 90, 0);
        UnityRuntimeServices.Invoke(monkSoundScript, "SitDown", new System.Object[0], typeof(MonoBehaviour));
        playerCharacter.animation.CrossFade("meditation down", 0.15f);
        playerCharacter.animation.CrossFadeQueued("meditation idle", 0.3f);
    }

    /// <summary>
    /// Sets the cursor for the face under the mouse. Whenever SetCursor returns true, the trail is
    /// cleared, and on top faces a new trail is drawn to the hovered cell.
    /// </summary>
    public void DoMouseOver(bool ray_hit, RaycastHit hit, Vector3 hitNormal, float yPosition, GameObject obj)
    {
        if (ray_hit)
        {

            int mouse_x = Convert.ToInt32(Mathf.Round(hit.transform.position.x));
            int mouse_y = Convert.ToInt32(Mathf.Round(hit.transform.position.z));
            // Front faces (normal z -1) choose rows by x; the row the player stands on gets the
            // no-rotate cursor.
            if (hitNormal.z == -1) if (mouse_x != player_x) { if (RuntimeServices.ToBool(RuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.RotateRow, mouse_x }))) ClearMouseTrail(); }
                    else if (RuntimeServices.ToBool(RuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.NoRotateRow, mouse_x }))) ClearMouseTrail();
            // Side faces (normal x 1) choose columns by y, with the same rule for the player's
            // column.
            if (hitNormal.x == 1) if (mouse_y != player_y) { if (RuntimeServices.ToBool(RuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.RotateCol, mouse_y }))) ClearMouseTrail(); }
                    else if (RuntimeServices.ToBool(RuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.NoRotateCol, mouse_y }))) ClearMouseTrail();
            // Top faces pass a flat cell index x + N*y; on a 4-wide grid cell (1, 2) gives 9.
            if (hitNormal.y == 1) if (RuntimeServices.ToBool(RuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.Passable, mouse_x + (topGrid.length * mouse_y) })))
                    {
                        ClearMouseTrail();
                        this.UpdateMouseTrail(mouse_x, mouse_y);
                    }
        }
        else
        {
            // With nothing under the mouse the cursor goes back to passable.
            if (RuntimeServices.ToBool(RuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.Passable }))) ClearMouseTrail();
        }
    }

    /// <summary>
    /// Soldiers on the bottom layer (y not above 0) face -z for a front-face hit or x = N for a
    /// side-face hit.
    /// </summary>
    public void SetBottomSoldierLookat(Vector3 hitNormal)
    {
        System.Object soldiers = cube_root.transform.GetComponentsInChildren(typeof(Transform));
        foreach (Transform soldier in ((IEnumerable)(soldiers)))
        {
            if (soldier.transform.name.EndsWith("Soldiers"))
                if (!(soldier.transform.position.y > 0))
                    if (hitNormal.z == -1)
                    {
                        soldier.transform.LookAt(new Vector3(soldier.transform.position.x, soldier.transform.position.y, -1));
                    }
                    else if (hitNormal.x == 1)
                    {
                        soldier.transform.LookAt(new Vector3(topGrid.length, soldier.transform.position.y, soldier.transform.position.z));
                    }
                    

        }
    }

    /// <summary>
    /// A left click turns a row (front face), turns a column (side face) or walks the player (top
    /// face); the player's own row or column cannot be turned and gives an alert sound instead.
    /// </summary>
    public void DoMouseClick(bool ray_hit, RaycastHit hit, Vector3 hitNormal, float yPosition, GameObject obj)
    {
        if (Input.GetMouseButtonDown(0))
        {
            ClearMouseTrail();
            if (ray_hit)
            {
                int mouse_x = Convert.ToInt32(Mathf.Round(hit.transform.position.x));
                int mouse_y = Convert.ToInt32(Mathf.Round(hit.transform.position.z));

                if (hitNormal.z == -1)
                {
                    if (mouse_x != player_x) //is the player on the row we want to move?
                    {
                        // Combined meshes are split before grouping so each cell can move;
                        // DoRotating combines them again after the turn.
                        script_combine.DoUnCombine();
                        UnityRuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.Passable, mouse_x }, typeof(MonoBehaviour));
                        PreRotating();
                        script_soundRowTurn.StartCoroutine_Auto(script_soundRowTurn.rotateSound());
                        state = GameState.rotating;
                        script_transformations_rotate.GroupRow(mouse_x, false);
                        script_transformations_rotate.DoHangingAnimation();
                        // Rows are reported to the game events as indices 0 to N-1.
                        script_gameevents.AddSideTurn(mouse_x);
                        script_transformations_rotate.DoTreesTurning();
                        script_transformations_rotate.DoSoldiersTurningAnimation();
                        // No inside plane is made for row 0.
                        if (mouse_x != 0)
                        {
                            //Create groundInside
                            groundInside = (GameObject)MonoBehaviour.Instantiate(script_transformations_rotate.groundInsidePrefab, hit.transform.position, Quaternion.identity);
                            groundInside.transform.localEulerAngles = new Vector3(0, 90, 0); //Rotate plane vertically from the horizantal plane
                            // The plane sits half a unit before the hit cell and in the cube's
                            // middle: on a 4-wide grid with hit x 2 it is at (1.5, 1.5, 1.5),
                            // scaled 4 by 4 and nearly flat.
                            groundInside.transform.position = new Vector3(hit.transform.position.x - 0.5f, topGrid.length / 2f - 0.5f, topGrid.length / 2f - 0.5f); //Move plane to position
                            groundInside.transform.localScale = new Vector3(topGrid.length, topGrid.length, 0.0000001f); //Scale plane to correct size
                         }
                    }
                    else
                        UnityRuntimeServices.Invoke(monkSoundScript, "RotateAlert", new System.Object[0], typeof(MonoBehaviour));
                }

                if (hitNormal.x == 1)
                if (mouse_y != player_y) //is the player on the row we want to move?
                {
                    script_combine.DoUnCombine();
                    UnityRuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.Passable }, typeof(MonoBehaviour));
                    PreRotating();
                    script_soundRowTurn.StartCoroutine_Auto(script_soundRowTurn.rotateSound());
                    state = GameState.rotating;
                    script_transformations_rotate.GroupColumn(mouse_y, false);
                    script_transformations_rotate.DoHangingAnimation();
                    // Columns are numbered after the rows: column 1 on a 4-wide grid is side turn
                    // 5.
                    script_gameevents.AddSideTurn(topGrid.length + mouse_y);
                    script_transformations_rotate.DoTreesTurning();
                    script_transformations_rotate.DoSoldiersTurningAnimation();
                    //Create groundInside
                    if(mouse_y != topGrid.length - 1)
                    {
                        // No plane for the last column; otherwise it sits half a unit past the hit
                        // cell in z, centred in x and y.
                        groundInside = (GameObject)MonoBehaviour.Instantiate(script_transformations_rotate.groundInsidePrefab, hit.transform.position, Quaternion.identity);
                        groundInside.transform.localEulerAngles = new Vector3(0, 0, 0); //Rotate plane vertically from the horizantal plane
                        groundInside.transform.position = new Vector3(topGrid.length / 2f - 0.5f, topGrid.length / 2f - 0.5f, hit.transform.position.z + 0.5f); //Move plane to position
                        groundInside.transform.localScale = new Vector3(topGrid.length, topGrid.length, 0.0000001f); //Scale plane to correct size
                    }
                }
                    else
                        UnityRuntimeServices.Invoke(monkSoundScript, "RotateAlert", new System.Object[0], typeof(MonoBehaviour));

                // Only free cells (type 0) or the player's cell (type 3) can be walked to; a path
                // needs at least one step to start moving.
                if (hitNormal.y == 1)
                {
                    destpoint = hit.transform.position;
                    Vector3 destpoint_rounded = new Vector3(Mathf.Round(destpoint.x), 0, Mathf.Round(destpoint.z));
                    Transform destObjGrid = obj.transform;
                    if (script_pathfinding.GetCellType(destObjGrid) == 0 || script_pathfinding.GetCellType(destObjGrid) == 3)
                    {
                        player_path = (Array)script_pathfinding.FindPath(topGrid, player_x, player_y, (int)destpoint_rounded.x, (int)destpoint_rounded.z);
                        if (player_path.length > 1) state = GameState.start_moving;
                    }

                    // Clicking the player's own cell plays a click sound.
                    if (mouse_y == player_y && mouse_x == player_x)
                    UnityRuntimeServices.Invoke(monkSoundScript, "ClickMonk", new System.Object[0], typeof(MonoBehaviour));
                }

            }
        }
    }

    /// <summary>
    /// Start determining new path for the character
    /// </summary>
    public void UpdateMouseTrail(int mouse_x, int mouse_y)
    {
        // FindPath returns the path with the player's cell first; under two cells there is no step
        // and the cursor shows impassable.
        this.ClearMouseTrail();
        Array path = (Array)this.script_pathfinding.FindPath(topGrid, player_x, player_y, mouse_x, mouse_y);
        if (path.length < 2) UnityRuntimeServices.Invoke(mouseCursor, "SetCursor", new System.Object[] { CursorTypes.Impassable }, typeof(MonoBehaviour));
        else
        {
            // One slot per step. Middle cells get a mark facing the next cell; the goal cell gets
            // the last-mark sprite, turned like the mark before it. For a path of 4 cells, cells 1
            // and 2 fill slots 0 and 1, and cell 3 fills slot 2.
            mouse_trail = new GameObject[path.length - 1];
            Quaternion lastRotation = playerCharacter.rotation;
            for (int i = 1; i < path.length - 1; i++) //start at 1 to avoid trail coming under monk
            {
                Transform track_obj = (Transform)RuntimeServices.Coerce(path[i], typeof(Transform));
                Transform pre_track_obj = (Transform)RuntimeServices.Coerce(path[(i + 1)], typeof(Transform));
                GameObject sprite = CreateMouseTrailMark(new Vector3(track_obj.position.x, track_obj.position.y, track_obj.position.z), false);
                sprite.transform.LookAt(pre_track_obj);
                // All marks are set to the player's height plus trail_mark_offset_y, not to the
                // cell height.
                sprite.transform.position = sprite.transform.position = new Vector3(sprite.transform.position.x, playerCharacter.position.y + trail_mark_offset_y, sprite.transform.position.z);
                lastRotation = sprite.transform.rotation;
                mouse_trail[i - 1] = sprite;
            }
            Transform last_track_obj = (Transform)RuntimeServices.Coerce(path[(path.length - 1)], typeof(Transform));
            GameObject last_sprite = CreateMouseTrailMark(new Vector3(last_track_obj.position.x, playerCharacter.position.y + trail_mark_offset_y, last_track_obj.position.z), true);
            last_sprite.transform.rotation = lastRotation;
            mouse_trail[(mouse_trail.Length - 1)] = last_sprite;
            // With one step the loop places nothing and lastRotation is the player's; the single
            // mark is then turned to face away from the player, toward its position plus its
            // offset from the player.
            if (mouse_trail.Length == 1)
            {
                Transform sprite = mouse_trail[0].transform;
                Vector3 diff = sprite.position - playerCharacter.position;
                Vector3 pos = sprite.position + diff;
                sprite.LookAt(pos);
            }
        }
    }

    /// <summary>
    /// Marks are placed on each path cell except the last, each facing the next cell, and a final
    /// mark is placed at the player. The array has length path + 1, so with a path of 3 slots 0 and
    /// 1 are filled, slot 2 stays empty and slot 3 holds the last mark.
    /// </summary>
    public GameObject[] CreateSoldierTrail(Array enemy_path, Transform soldiers)
    {
        GameObject[] path_trail = null;
        if (enemy_path.length > 1)
        {
            path_trail = new GameObject[enemy_path.length + 1];
            Quaternion lastRotation = soldiers.rotation;
            for (int i = 1; i < enemy_path.length; i++)
            {
                Transform track_obj = (Transform)RuntimeServices.Coerce(enemy_path[i - 1], typeof(Transform));
                Transform pre_track_obj = (Transform)RuntimeServices.Coerce(enemy_path[i], typeof(Transform));
                GameObject sprite = CreateSoldierTrailMark(new Vector3(track_obj.position.x, track_obj.position.y, track_obj.position.z));
                sprite.transform.LookAt(pre_track_obj);
                sprite.transform.position = sprite.transform.position = new Vector3(sprite.transform.position.x, soldiers.position.y + trail_mark_offset_y, sprite.transform.position.z);
                path_trail[i - 1] = sprite;
                lastRotation = sprite.transform.rotation;
            }
            GameObject last_sprite = CreateSoldierTrailMark(new Vector3(playerCharacter.position.x, playerCharacter.position.y + trail_mark_offset_y, playerCharacter.position.z));
            last_sprite.transform.rotation = lastRotation;
            path_trail[(path_trail.Length - 1)] = last_sprite;
        }
        return path_trail;
    }

    public GameObject CreateMouseTrailMark(Vector3 pos, bool last_mark)
    {
        GameObject sprite = null;
        if (last_mark)
            sprite = (GameObject)MonoBehaviour.Instantiate(trail_mark_last, pos, Quaternion.identity);
        else
            sprite = (GameObject)MonoBehaviour.Instantiate(trail_mark, pos, Quaternion.identity);
        // Layer 2 is Unity's Ignore Raycast layer, so marks do not catch the mouse ray in DoInput.
        sprite.layer = 2;
        return sprite;
    }

    public GameObject CreateSoldierTrailMark(Vector3 pos)
    {
        GameObject sprite = (GameObject)MonoBehaviour.Instantiate(trail_mark_soldier, pos, Quaternion.identity);
        sprite.layer = 2;
        return sprite;
    }

    /// <summary>
    /// Destroys every trail sprite and drops the array so a new trail can be built.
    /// </summary>
    public void ClearMouseTrail()
    {
        if (mouse_trail != null)
        {
            int i = 0;
            GameObject[] tempArray = mouse_trail;
            for (int length = tempArray.Length; i < length; i++) {
                Destroy(tempArray[i] as UnityEngine.Object);
            }

            mouse_trail = null;
        }
    }

    public void PreRotating()
    {
        if (cubesMoved) this.cubesMoved = false;
    }

    /// <summary>
    /// Runs after each turn: back faces are hidden again unless debugging, and cubesMoved is
    /// raised.
    /// </summary>
    public void PostRotating()
    {
        if (!debugMode) script_performanceCubeOptimizations.HideBackface(cube_root.gameObject);
        cubesMoved = true;
    }

    /// <summary>
    /// Passed to MoveObject as its arrival callback.
    /// </summary>
    public void GotoInput()
    {
        state = GameState.input;
    }

    /// <summary>
    /// Arrival callback for the soldier walk: the soldier stops walking, faces and attacks the
    /// monk, who faces back and plays getting shot at 0.9 speed; win salut is queued and the ending
    /// begins.
    /// </summary>
    public void GotoEndLevel()
    {
        System.Object soldierSoundScript = movingEnemy.gameObject.GetComponentInChildren(typeof(audio_Soldier));
        UnityRuntimeServices.Invoke(soldierSoundScript, "StopWalk", new System.Object[0], typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(soldierSoundScript, "StartAttack", new System.Object[0], typeof(MonoBehaviour));

        this.SetAnimationSpeed(1, movingEnemy);
        this.SetAnimationSpeed(0.9f, playerCharacter);
        movingEnemy.transform.LookAt(playerCharacter);
        movingEnemy.animation["attack"].wrapMode = WrapMode.Once;
        movingEnemy.animation["win salut"].wrapMode = WrapMode.Once;
        movingEnemy.animation.CrossFade("attack", 0.3f);
        System.Object playerSoundScript = playerCharacter.gameObject.GetComponentInChildren(typeof(audio_Monk));
        UnityRuntimeServices.Invoke(playerSoundScript, "StartDying", new System.Object[0], typeof(MonoBehaviour));

        playerCharacter.LookAt(movingEnemy);
        playerCharacter.animation.CrossFade("getting shot", 0.3f);
        movingEnemy.animation.CrossFadeQueued("win salut", 0.3f);

        state = GameState.ending;
    }
#endregion
    public void Main()
    {
    }
}
