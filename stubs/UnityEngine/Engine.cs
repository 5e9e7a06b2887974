// Stand-in for Unity's engine: the player loop the host drives (scenes, frames, the game clock, Awake/Start/
// Update/OnGUI, coroutines, deferred Destroy, Instantiate), and Application, SceneManager, Time and Debug over it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 0.02f;
        public static Action<int> OnSceneLoaded;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Component> toAwake = new List<Component>();
        static readonly List<(Object obj, double due)> toDestroy = new List<(Object, double)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static double now, levelStart;
        internal static int frame, loadedLevel, requestedLevel = -1;
        static bool building, inFrame; // inFrame: until the clock moves at the end of Frame
        static int depth; // > 0 inside Frame or a scene load; outside, the host is building and Awake waits
        const double Eps = 1e-4;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.prefab && !g.destroyed).ToArray();
        internal static int SceneCount => scenes.Count;

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        // Destroys every scene object not kept by DontDestroyOnLoad, builds the scene, then awakes what it made.
        public static void LoadScene(int index)
        {
            // An index with no registered scene throws KeyNotFoundException here, which reaches
            // whoever called Frame or LoadScene; Unity instead logs an error and loads nothing.
            Action build = scenes[index];
            foreach (var g in objects.ToArray())
                if (!g.prefab && !Kept(g)) Kill(g);
            Sweep();
            loadedLevel = index;
            levelStart = now;
            depth++;
            try
            {
                building = true;
                try { build(); } finally { building = false; }
                Flush();
            }
            finally { depth--; }
            OnSceneLoaded?.Invoke(index);
        }

        static bool Kept(GameObject g)
        {
            for (var t = g.transform; t is not null; t = t.parent)
                if (t.gameObject.keep) return true;
            return false;
        }

        // Marks a hierarchy as an asset: out of the scene, no calls, kept across loads; Instantiate copies it.
        public static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform t in go.transform) MakePrefab(t.gameObject);
        }

        public static void Frame()
        {
            depth++;
            inFrame = true;
            try
            {
                Flush();
                Input.BeginFrame();
                for (int i = 0; i < components.Count; i++)
                    if (components[i] is MonoBehaviour m && Live(m) && !m.started && m.enabled)
                    {
                        m.started = true;
                        if (Call(m, Method(m.GetType(), "Start", 0), null) is IEnumerator e) m.StartCoroutine(e);
                    }
                // Update and OnGUI are the only per-frame messages sent; Unity's FixedUpdate and
                // LateUpdate are never called by this stub.
                Send("Update");
                for (int i = 0; i < components.Count; i++)
                    if (components[i] is not MonoBehaviour && Live(components[i]))
                        Guard(components[i].OnEngineUpdate);
                RunCoroutines();
                GUI.BeginFrame();
                // OnGUI runs once a frame with a single Event; Unity calls it several times a
                // frame, once for layout, once for repaint and once for each input event.
                Send("OnGUI");
                var due = toDestroy.Where(d => d.due <= now + Eps).ToList();
                toDestroy.RemoveAll(d => d.due <= now + Eps);
                foreach (var d in due) Kill(d.obj);
                Sweep();
                now += FrameTime;
                frame++;
                inFrame = false;
                if (requestedLevel >= 0)
                {
                    int level = requestedLevel;
                    requestedLevel = -1;
                    LoadScene(level);
                }
            }
            finally { depth--; inFrame = false; }
        }

        public static void Reset()
        {
            foreach (var g in objects) Kill(g);
            objects.Clear();
            components.Clear();
            toAwake.Clear();
            toDestroy.Clear();
            routines.Clear();
            scenes.Clear();
            now = levelStart = 0;
            frame = loadedLevel = 0;
            requestedLevel = -1;
            building = false;
            depth = 0;
            FrameTime = 0.02f;
            Input.Reset();
            GUI.Reset();
            Random.seed = 0;
        }

        static bool Live(Component c) => c.awake && !c.destroyed && !c.go.prefab;

        static void Send(string message)
        {
            for (int i = 0; i < components.Count; i++)
                if (components[i] is MonoBehaviour m && m.started && m.enabled && Live(m))
                    Call(m, Method(m.GetType(), message, 0), null);
        }

        // Awake: at once while the game runs; during a scene build or host set-up, once all is made.
        internal static void Added(List<Component> added)
        {
            if (building || depth == 0) toAwake.AddRange(added);
            else Awaken(added);
        }

        static void Flush()
        {
            var list = toAwake.ToList();
            toAwake.Clear();
            Awaken(list);
        }

        // Scripts first, so that their Awake can set up the engine's components (playOnAwake) before those wake.
        static void Awaken(List<Component> list)
        {
            foreach (var c in list.Where(c => c is MonoBehaviour).Concat(list.Where(c => c is not MonoBehaviour)))
            {
                if (c.awake || c.destroyed || c.go.prefab) continue;
                c.awake = true;
                Guard(c.OnEngineAwake);
                // Only Awake is sent when a component wakes; OnEnable, which Unity sends right
                // after Awake, is never called by this stub.
                if (c is MonoBehaviour m) Call(m, Method(m.GetType(), "Awake", 0), null);
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // A script's own method of that name, preferring the given parameter count (0 or 1).
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                found = t.GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length != argc).FirstOrDefault();
            return methods[(type, name, argc)] = found;
        }

        // A script's exception is reported and the frame goes on, as in the player.
        internal static object Call(MonoBehaviour m, MethodInfo mi, object[] args)
        {
            if (mi == null) return null;
            try { return mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Console.Error.WriteLine(e); return null; }
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Console.Error.WriteLine(e); }
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type TypeNamed(string name)
        {
            if (!types.TryGetValue(name, out var t))
                types[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return t ?? throw new ArgumentException("No component type named " + name);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var c in routines.ToArray())
                if (c.owner == owner && c.name == name) End(c);
        }

        // Runs to the next yield: null or a number waits a frame, WaitForSeconds game time, a Coroutine its end.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Console.Error.WriteLine(e); more = false; }
                if (!more) { End(c); return; }
                object y = c.routine.Current;
                if (y is Coroutine o)
                {
                    if (o.done) continue;
                    c.waitFor = o;
                    o.waiters.Add(c);
                    return;
                }
                c.frame = inFrame ? frame + 1 : frame;
                c.time = y is WaitForSeconds w ? now + w.seconds : 0;
                return;
            }
        }

        static void End(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            foreach (var w in c.waiters.ToArray())
            {
                w.waitFor = null;
                if (!w.done && Object.Alive(w.owner)) Step(w);
            }
            c.waiters.Clear();
        }

        static void RunCoroutines()
        {
            for (int i = 0; i < routines.Count; i++)
            {
                var c = routines[i];
                if (c.done || c.waitFor != null) continue;
                if (!Object.Alive(c.owner)) End(c);
                else if (frame >= c.frame && now + Eps >= c.time) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        // ---- destroying ----

        // As in Unity, a Transform is not destroyed: the call logs an error and removes nothing.
        internal static void Destroy(Object obj, float t)
        {
            if (obj is Transform) Console.Error.WriteLine("Can't destroy the Transform of '" + obj.name + "': destroy its game object instead.");
            else if (obj is not null) toDestroy.Add((obj, now + t));
        }

        // A game object takes its children with it; a component only leaves its object.
        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform) Kill(child.gameObject);
                g.transform.Detach();
                // No OnDestroy message is sent to the destroyed scripts here, unlike Unity, which
                // calls OnDestroy on each of them.
                foreach (var c in g.comps) c.destroyed = true;
            }
            else if (obj is Component c) c.go.comps.Remove(c);
            obj.destroyed = true;
        }

        // Drops what was destroyed from the engine's lists; their coroutines end.
        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            foreach (var c in routines.ToArray())
                if (!Object.Alive(c.owner)) End(c);
        }

        // ---- instantiating ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<(Component src, Component copy)>();
            GameObject root = CloneTree(src, null, map, made);
            root.name = src.name + "(Clone)";
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = rotation ?? src.transform.rotation;
            foreach (var (c, copy) in made) CopyFields(copy, c, map);
            Added(made.Select(p => p.copy).ToList());
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> made)
        {
            var g = new GameObject(src.name) { layer = src.layer };
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyFrom(src.transform, parent);
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(d);
                map[c] = d;
                made.Add((c, d));
            }
            foreach (Transform child in src.transform) CloneTree(child.gameObject, g.transform, map, made);
            return g;
        }

        // Scripts copy what Unity would serialize (public fields of serializable types, not [NonSerialized]);
        // the engine's own components copy all their fields.
        static void CopyFields(Component dst, Component src, Dictionary<object, object> map)
        {
            bool script = src is MonoBehaviour;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!script || f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType))
                        f.SetValue(dst, Clone(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t);
        }

        // Data classes copied by value: the engine's (GUIStyle, AnimationState) and the game's [Serializable] ones.
        static bool Plain(Type t) =>
            !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive &&
            (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace == null);

        // References into the copied hierarchy point at the copies; arrays, lists and plain data are copied.
        static object Clone(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var seen)) return seen;
            if (v is Object) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var c = (Array)a.Clone();
                map[v] = c;
                for (int i = 0; i < c.Length; i++) c.SetValue(Clone(a.GetValue(i), map), i);
                return c;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var c = (IList)Activator.CreateInstance(t);
                map[v] = c;
                foreach (var e in list) c.Add(Clone(e, map));
                return c;
            }
            if (!Plain(t)) return v;
            var copy = MemberwiseCloneMethod.Invoke(v, null);
            map[v] = copy;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(All)) f.SetValue(copy, Clone(f.GetValue(v), map));
            return copy;
        }

        static readonly MethodInfo MemberwiseCloneMethod =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;
        public static int levelCount => Engine.SceneCount;

        // Loads at the end of the frame.
        public static void LoadLevel(int index) => Engine.requestedLevel = index;
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime => Engine.FrameTime;
        public static float smoothDeltaTime => Engine.FrameTime;
        public static float timeSinceLevelLoad => (float)(Engine.now - Engine.levelStart);
        /// <summary>
        /// This is the game clock, advanced by FrameTime each frame, not wall-clock time as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.now;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.requestedLevel = sceneBuildIndex;
    }
}
