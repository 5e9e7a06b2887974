// Host: the game's scenes and prefabs, built the way its Unity scenes hold them, with blank
// placeholder art (one cube mesh, plain materials, silent clips with a length, blank textures).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scenes out of GameObject trees. Register gives the engine one builder per
/// scene. The first scene built also makes every prefab once and keeps them in the static fields
/// below. Menu, Level and Cube then wire those shared prefabs into the components they add, so
/// Prefabs must run before any of them reads a field.
/// </summary>
public static class Scenes
{
    // A level's faces, one character a cell: '.' ground, 'a' 'b' 'c' trees, 'S' soldiers, 'K' a
    // karma cube. Top is indexed x*3+z (the monk starts on x 0 z 0, the finish is x 2 z 2), the
    // front (z = 0) x*3+y, the right (x = 2) y*3+z; the hidden faces are ground.
    public record Layout(string Top, string Front, string Right, int Quota);

    /// <summary>
    /// Entry i becomes scene i + 1. Quota goes to tiles_karmekubes as the karma count needed to
    /// win. In the first level the Top string ".aS..bK.." puts tree 'a' at x 0 z 1, a soldier at x
    /// 0 z 2, tree 'b' at x 1 z 2 and a karma cube at x 2 z 0, all on the y 2 layer.
    /// </summary>
    public static readonly Layout[] Levels =
    {
        // Row 1 or column 1 brings up the second karma cube; row 2 or column 2 a soldier.
        new(".aS..bK..", "....KcS..", "..S.K..a.", 2),
        // Row 2 or column 2 brings up the second karma cube; row 1 or column 1 frees a soldier.
        new(".bS.Ka...", "...S.c.K.", ".SK......", 2),
    };

    /// <summary>
    /// Level places its camera here and turns it toward (1, 1, 1), which is the centre of the 3x3x3
    /// cells at coordinates 0..2.
    /// </summary>
    public static readonly Vector3 LevelCamera = new(5.5f, 5.5f, -3.5f);

    /// <summary>
    /// This flag is set by the first Build and cleared by Register, so the prefabs are made once
    /// per Register.
    /// </summary>
    static bool built;
    static Mesh cube;
    static Material ground;
    /// <summary>
    /// These prefab references are filled by Prefabs and only read afterwards, by the scene
    /// builders.
    /// </summary>
    static GameObject monk, soldier, passable, karmaCube, explosion, openingPortal, groundInside, settings, sounds,
        mark, markLast, markSoldier, rowArrow, rowNo, colArrow, colNo, karmaFull, karmaEmpty, introKarma,
        buddha, outroSoldiers, outroCube;
    static GameObject[] trees;
    static Transform portalLight, startupLight;
    static Outro outro;

    // Registers scene 0 (the menu) and the levels 1 and 2 with the engine; call after Engine.Reset.
    public static void Register()
    {
        // This makes the next Build run Prefabs again, so the new scenes get freshly made prefabs.
        built = false;
        Engine.RegisterScene(0, () => Build(Menu));
        for (int i = 0; i < Levels.Length; i++)
        {
            // The layout is copied to a local so each lambda captures its own value. Capturing the
            // loop variable i would leave every builder reading Levels[Levels.Length] when the
            // scene is finally loaded.
            Layout l = Levels[i];
            Engine.RegisterScene(i + 1, () => Build(() => Level(l)));
        }
    }

    // Prefabs are made while the first scene is built, so that none of them gets an Awake.
    static void Build(Action scene)
    {
        // The builders below read the static prefab fields, so Prefabs has to finish before
        // scene() runs.
        if (!built) Prefabs();
        built = true;
        scene();
    }

    static void Menu()
    {
        Obj("Main Camera", null, new Vector3(0, 2, -10)).AddComponent(typeof(Camera));
        var intro = Obj("IntroScene");
        // Because playAutomatically is false, part1, the default clip, waits for a script to play
        // it.
        Anim(intro, false, "part1 10;part2 2.2;part4 1.1;part5 1.5;part6 2.5;part7 14");
        Part(intro, "gate1:mesh_gate", new Vector3(3, 1, 0));
        var s1 = Obj("soldier1", intro.transform, new Vector3(-3, 0, 0));
        Part(s1, "soldier_ref:mesh_soldier");
        Part(s1, "soldier_ref:mesh_gunfire1");
        Part(s1, "soldier_ref:mesh_gunfire2");
        Part(Obj("soldier2", intro.transform, new Vector3(-2, 0, 1)), "soldier_ref1:mesh_soldier");
        Part(Obj("soldier3", intro.transform, new Vector3(-1, 0, 2)), "soldier_ref2:mesh_soldier");
        Part(intro, "monk_ref:mesh_monk");
        Part(intro, "monk_ref:mesh_face", new Vector3(0, 1.6f, 0));
        // This creates five spheres, pSphere1..pSphere5, at x -2..2 and height 2 under IntroScene.
        for (int i = 1; i <= 5; i++) Obj("pSphere" + i, intro.transform, new Vector3(i - 3, 2, 0));
        // Fill only covers clip, source, material, texture and style fields, so the GameObject
        // prefab fields are set by hand afterwards.
        var ac = Fill(Add<intro_AnimationControl>(intro));
        ac.karmaKubePrefab = introKarma;
        ac.karmaKubeExplosionPrefab = explosion;
        ac.portalPrefab = openingPortal;

        var gui = Obj("GUI");
        var menu = Add<gui_mainmenu>(gui);
        // These textures are assigned before Fill, and Fill leaves fields that are already
        // non-null alone, so they keep these sizes instead of the 64x64 placeholder.
        menu.title = Tex("title", 512, 128);
        menu.whiteOutTexture = Tex("white", 64, 64);
        menu.settingsPrefab = settings;
        menu.audioPrefab = sounds;
        Fill(menu);
        // Fill returns the component it was given, which lets the field be set in the same
        // statement.
        Fill(Add<gui_level>(gui)).creditsTexture = Tex("credits", 512, 1024);
    }

    static void Level(Layout l)
    {
        var cam = Obj("Main Camera", null, LevelCamera);
        cam.transform.LookAt(new Vector3(1, 1, 1));
        Add<Camera>(cam);
        var click = Add<camera_Clicker>(cam);
        click.playerCharacterPrefab = monk;
        click.trail_mark = mark;
        click.trail_mark_last = markLast;
        click.trail_mark_soldier = markSoldier;
        click.portalLightPrefab = portalLight;
        click.portalStartupLightPrefab = startupLight;
        click.openingPortalPrefab = openingPortal;
        click.outroSeq = outro;
        // transformations_rotate and audio_RotateRows are not added here. They are fetched from
        // the camera, so one must already be present after the components added above.
        cam.GetComponent<transformations_rotate>().groundInsidePrefab = groundInside;
        Fill(cam.GetComponent<audio_RotateRows>());
        var kk = Add<tiles_karmekubes>(cam);
        kk.karmeKubeExplosionPrefab = explosion;
        kk.karmaKubesToWinThisLevel = l.Quota;

        var gui = Obj("GUI");
        var mc = Add<mouse_cursor>(gui);
        mc.rowArrowPrefab = rowArrow;
        mc.rowIllegalPrefab = rowNo;
        mc.columnArrowPrefab = colArrow;
        mc.columnIllegalPrefab = colNo;
        Fill(Add<gui_level>(gui)).creditsTexture = Tex("credits", 512, 1024);
        Fill(Add<gui_speechbubble>(gui));

        // The level's cube root carries performance_Combine over the 27 cells that Cube creates.
        Add<performance_Combine>(Cube("Cube", l));
        var ks = Add<karma_score>(Obj("KarmaScore", null, new Vector3(1, 1, 1)));
        ks.karmaPrefab = karmaFull;
        ks.karmaEmptyPrefab = karmaEmpty;
        var portal = Obj("Portal", null, new Vector3(2, 2.5f, 3.2f));
        Anim(portal, false, "open 2");
        Part(portal, "portal_mesh");
        Part(portal, "portal_glow");
        var lights = Obj("Scene Lights");
        Add<Light>(Obj("Sun", lights.transform, new Vector3(5, 10, -5)));
        Add<Light>(Obj("Fill", lights.transform, new Vector3(-5, 5, -5)));
        // Passing size 40 to Part scales the sky uniformly by 40.
        var sky = Part(null, "Sky", new Vector3(-15, 0, 20), 40);
        Add<skyplane_align>(sky);
    }

    // The root, with tiles_cubeDefinitions and 27 cells named cube_Box at whole coordinates
    // 0..2, each with its six faces, a box collider and a cube mesh with the shared material.
    static GameObject Cube(string name, Layout l)
    {
        var root = Obj(name);
        var defs = Add<tiles_cubeDefinitions>(root);
        defs.passable = new[] { passable };
        defs.impassable = trees;
        defs.enemy = new[] { soldier };
        defs.karma = new[] { karmaCube };
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 3; y++)
                for (int z = 0; z < 3; z++)
                {
                    // Each cell's local position is its whole-number grid coordinate under the
                    // root.
                    var cell = Obj("cube_Box", root.transform, new Vector3(x, y, z));
                    Add<BoxCollider>(cell);
                    Add<MeshFilter>(cell).sharedMesh = cube;
                    Add<MeshRenderer>(cell).sharedMaterial = ground;
                    var a = Add<tiles_attributes>(cell);
                    // Only the outer layer reads the layout: the top face on y 2, the front on z 0
                    // and the right on x 2. For example, cell (2, 2, 0) of the first level reads
                    // Top[6] 'K', Front[8] '.' and Right[6] '.', so it is a corner with a karma
                    // cube on top.
                    a.tile1 = Face(y == 2 ? l.Top[x * 3 + z] : '.');
                    a.tile2 = Face(z == 0 ? l.Front[x * 3 + y] : '.');
                    a.tile3 = Face(x == 2 ? l.Right[y * 3 + z] : '.');
                    a.tile4 = Face('.');
                    a.tile5 = Face('.');
                    a.tile6 = Face('.');
                }
        return root;
    }

    /// <summary>
    /// The letters a, b and c give prefabNumber 0, 1 and 2, in the same order as the trees array
    /// set as impassable. Any other character is cast from its index in ".xSK", so '.' gives 0 and
    /// 'K' gives 3.
    /// </summary>
    static Tile Face(char c) => c is >= 'a' and <= 'c'
        ? new Tile { tileType = tileTypes.Impassable, prefabNumber = c - 'a' }
        : new Tile { tileType = (tileTypes)".xSK".IndexOf(c) };

    static void Prefabs()
    {
        cube = new Mesh { name = "cube" };
        // Bit 0 of i picks x, bit 1 picks y and bit 2 picks z, each as -0.5 or +0.5. For example,
        // i = 5 (binary 101) gives (0.5, -0.5, 0.5), so the mesh is a unit cube centred on its
        // origin.
        cube.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)).ToArray();
        // This lists twelve triangles, two for each of the cube's six faces.
        cube.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
        ground = new Material { name = "ground" };
        passable = Prefab(Tile("tile_Passable"));

        monk = Part(null, "Monk");
        // No clip starts on its own here. The monk's scripts have to play these clips by name.
        Anim(monk, false, "standing idle 2;walk 0.8;meditation idle 3;meditation up 0.7;meditation down 1;speech 2;portal out 1.5;portal in 1.5;happy 2;getting shot 3");
        Part(monk, "monk_ref:mesh_face", new Vector3(0, 0.8f, 0.1f), 0.2f);
        Emitter(monk, "particles_monk_walk");
        Emitter(monk, "particles_buddha_levitater").emit = false;
        Fill(Add<audio_Monk>(monk));
        Fill(Add<character_monk_facials>(monk));
        Prefab(monk);

        soldier = Obj("Soldiers");
        // With playAutomatically true, the Animation plays its first clip, standing idle, when the
        // soldier wakes.
        Anim(soldier, true, "standing idle 2;hangs on the side idle 2;salut 1.5;attack 2;turns ccw 1;turn 1;lands on the ground 1;win salut 2;walk 0.8;impatient 1.5");
        Part(soldier, "soldier_mesh", new Vector3(0, 0.3f, 0), 0.3f);
        Part(soldier, "soldier_gunfire", new Vector3(0, 0.3f, 0.2f), 0.1f);
        Emitter(soldier, "particles_soldier_walk").emit = false;
        Fill(Add<audio_Soldier>(soldier));
        Fill(Add<character_soldier_fire>(soldier));
        Prefab(soldier);

        // The three tree prefabs are made in the order a, b, c, so their indices match the
        // prefabNumber given by Face.
        trees = "abc".Select(c =>
        {
            var t = Obj("tile_Forrest_" + c);
            // Names with no spaces still parse, because Anim splits each entry at its last space.
            Anim(t, false, "0 1;90 1;180 1;270 1");
            Part(t, "tree_mesh", new Vector3(0, 0.4f, 0), 0.6f);
            Fill(Add<audio_Props>(t));
            return Prefab(t);
        }).ToArray();

        karmaCube = Obj("tile_Karmakube");
        Add<tiles_karmakubes_movement>(karmaCube).speed = 3;
        Add<tiles_karmakubes_transformations>(Part(karmaCube, "karma_mesh", new Vector3(0, 0.3f, 0), 0.3f));
        Emitter(karmaCube, "particles_movement").emit = false;
        Prefab(karmaCube);

        explosion = Obj("karma_explosion");
        Emitter(explosion, "particles_burst").emit = false;
        Fill(Add<audio_KarmaCube_Pickup>(explosion));
        Prefab(explosion);

        openingPortal = Obj("portal_opening");
        Anim(openingPortal, false, "appear 1;disappear 1.5");
        // gate_rim is created as a child of skn_gate, which is scaled to 1.5.
        Part(Part(openingPortal, "skn_gate", default, 1.5f), "gate_rim");
        Emitter(openingPortal, "Particles_gate_explosion_right");
        Fill(Add<audio_PortalSound>(openingPortal));
        Prefab(openingPortal);

        portalLight = Glow("portal_light");
        startupLight = Glow("portal_startup_light");
        groundInside = Prefab(Tile("ground_inside"));
        mark = Prefab(Part(null, "trail_mark", default, 0.3f));
        markLast = Prefab(Part(null, "trail_mark_last", default, 0.4f));
        markSoldier = Part(null, "trail_mark_soldier", default, 0.3f);
        // The component is added before Prefab, so copies of this mark carry it.
        Add<tiles_soldier_mark>(markSoldier);
        Prefab(markSoldier);
        rowArrow = Arrow("arrow_row", new Vector3(1000, -0.9f, -0.9f));
        rowNo = Arrow("arrow_row_no", new Vector3(1000, -0.9f, -0.9f));
        colArrow = Arrow("arrow_column", new Vector3(2.9f, -0.9f, 1000));
        colNo = Arrow("arrow_column_no", new Vector3(2.9f, -0.9f, 1000));
        karmaFull = Prefab(Part(null, "karma_slot_full", default, 0.2f));
        karmaEmpty = Prefab(Part(null, "karma_slot_empty", default, 0.2f));
        introKarma = Prefab(Part(null, "intro_karma", default, 0.3f));

        settings = Obj("Settings");
        Add<gui_store>(settings);
        Add<localization_reader>(settings);
        Prefab(settings);

        sounds = Obj("audio_PersistentSounds");
        var ps = Fill(Add<audio_PersistentSounds>(sounds));
        // The three music sources that Fill created are set to loop.
        ps.introThemeSource.loop = ps.inGameMusicSource.loop = ps.creditsThemeSource.loop = true;
        var wind = Obj("soundscape_wind", sounds.transform);
        var loop = Add<audio_Soundscape_ConstantLooping>(wind).GetComponent<AudioSource>();
        loop.clip = Clip("wind", 8);
        // The wind clip is 8 s long and does not start on awake.
        loop.playOnAwake = false;
        var birds = Obj("soundscape_birds", sounds.transform);
        // maxWait is set after Fill because Fill does not touch float fields.
        Fill(Add<audio_Soundscape_RandomlyTriggered>(birds)).maxWait = 4;
        ps.constantLoopings = new[] { wind };
        ps.randomTriggered = new[] { birds };
        Prefab(sounds);

        buddha = Obj("buddha");
        Anim(buddha, false, "idle 2;blast 1");
        Part(buddha, "buddha_mesh", new Vector3(0, 0.5f, 0), 0.8f);
        Emitter(buddha, "particles_buddha_voodoo").emit = false;
        Prefab(buddha);

        outroSoldiers = Obj("outro_soldiers");
        Anim(outroSoldiers, false, "idle 2;Take 001 1.5");
        Part(outroSoldiers, "gunfire1_4");
        Part(outroSoldiers, "gunfire2_4");
        for (int i = 1; i <= 4; i++) Emitter(Obj("particles_soldier" + i, outroSoldiers.transform), "burst").emit = false;
        Fill(Add<character_soldier_fire_outro>(outroSoldiers));
        Prefab(outroSoldiers);

        // The outro cube is built here, inside Prefabs. It therefore depends on passable, trees,
        // soldier and karmaCube being assigned above, since Cube reads them. Its visible faces
        // alternate trees and ground, and its quota is 0.
        outroCube = Cube("OutroCube", new Layout("a.b.c.a.b", "c.a.b.c.a", "b.c.a.b.c", 0));
        Add<performance_Combine_outro>(outroCube);
        Prefab(outroCube);

        // Outro is created with new rather than AddComponent, and holds the outro prefabs built
        // above.
        outro = new Outro
        {
            buddhaPrefab = buddha,
            soldiersPrefab = outroSoldiers,
            outroCubePrefab = outroCube,
            buddhaParticleAppearance = Particles("buddha_appearance"),
            buddhaParticleBackground = Particles("buddha_background"),
            buddhaParticleCelebration = Particles("buddha_celebration"),
            buddhaIndicatorExplosion = Particles("buddha_indicator_explosion"),
        };
    }

    // Helpers: objects, parts with a renderer, emitters, clips, textures, and the public fields
    // a scene would set to assets.
    static GameObject Obj(string name, Transform parent = null, Vector3 pos = default)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so pos is taken relative to that parent.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = pos;
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => (T)go.AddComponent(typeof(T));

    static GameObject Prefab(GameObject go)
    {
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject Part(GameObject parent, string name, Vector3 pos = default, float size = 1)
    {
        var go = Obj(name, parent?.transform, pos);
        go.transform.localScale = Vector3.one * size;
        // Each part gets its own material, named after the part.
        Add<MeshRenderer>(go).sharedMaterial = new Material { name = name };
        return go;
    }

    static ParticleEmitter Emitter(GameObject parent, string name) => Add<ParticleEmitter>(Obj(name, parent.transform));

    static GameObject Tile(string name)
    {
        var go = Obj(name);
        // Tiles are the shared cube mesh flattened to 1 x 0.02 x 1.
        go.transform.localScale = new Vector3(1, 0.02f, 1);
        Add<MeshFilter>(go).sharedMesh = cube;
        Add<MeshRenderer>(go).sharedMaterial = ground;
        return go;
    }

    static Transform Glow(string name)
    {
        var go = Obj(name);
        Add<Light>(go).intensity = 0.5f;
        Emitter(go, "glow_particles").emit = false;
        Emitter(go, "glow_sparks").emit = false;
        return Prefab(go).transform;
    }

    static GameObject Arrow(string name, Vector3 pos)
    {
        // Arrows are parts at scale 0.8 with a sprite animation script, made into prefabs.
        var go = Part(null, name, pos, 0.8f);
        Add<arrows_spriteAnimation>(go);
        return Prefab(go);
    }

    static GameObject Particles(string name)
    {
        var go = Obj(name);
        Emitter(go, "particles").emit = false;
        return Prefab(go);
    }

    // Clips are given as "name length;name length;...".
    static void Anim(GameObject go, bool playAutomatically, string clips)
    {
        var a = Add<Animation>(go);
        a.playAutomatically = playAutomatically;
        foreach (string c in clips.Split(';'))
        {
            // Splitting at the last space lets clip names contain spaces. For example, "standing
            // idle 2" gives the clip "standing idle" with length 2. Every entry needs a space
            // before its length; without one, i is -1 and the slice throws.
            int i = c.LastIndexOf(' ');
            // The invariant culture keeps "0.8" parsing the same whatever the machine's locale.
            a.AddClip(c[..i], float.Parse(c[(i + 1)..], CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// A clip made without a length lasts 1 s.
    /// </summary>
    static AudioClip Clip(string name, float length = 1) => new(name, length);

    static Texture2D Tex(string name, int w, int h) => new(w, h) { name = name };

    static AudioSource Source(GameObject go, string name)
    {
        var s = Add<AudioSource>(go);
        // Placeholder sources are silent until played, and each gets a 1 s clip named after its
        // field.
        s.playOnAwake = false;
        s.clip = Clip(name);
        return s;
    }

    // Sets every empty serialized clip, source, material, texture and style field to a
    // placeholder named after the field (an empty array gets two entries).
    static T Fill<T>(T c) where T : Component
    {
        // Only public instance fields are visited. Fields of any other type than those handled
        // below are skipped.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            object v = f.GetValue(c);
            string n = f.Name;
            if (t.IsArray && (t == typeof(AudioClip[]) || t == typeof(AudioSource[])))
            {
                var a = (Array)v;
                // A null or empty array is replaced by a two-slot array. Each empty slot is named
                // after the field plus its index, so a field named steps gets steps0 and steps1.
                if (a == null || a.Length == 0) a = Array.CreateInstance(t.GetElementType(), 2);
                for (int i = 0; i < a.Length; i++)
                    if (a.GetValue(i) == null)
                        a.SetValue(t == typeof(AudioClip[]) ? Clip(n + i) : Source(c.gameObject, n + i), i);
                f.SetValue(c, a);
            }
            else if (v == null || v is GUIStyle { normal.background: null })
            {
                if (t == typeof(AudioClip)) f.SetValue(c, Clip(n));
                else if (t == typeof(AudioSource)) f.SetValue(c, Source(c.gameObject, n));
                else if (t == typeof(Material)) f.SetValue(c, new Material { name = n });
                else if (t == typeof(Texture2D)) f.SetValue(c, Tex(n, 64, 64));
                else if (t == typeof(GUIStyle)) f.SetValue(c, new GUIStyle { name = n, normal = { background = Tex(n, 48, 48) } });
            }
        }
        return c;
    }
}
