// Stand-in for Unity's engine: Object (a destroyed one compares equal to null), GameObject, Component,
// Behaviour, MonoBehaviour with its coroutines and messages, and the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }

        internal static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Instantiate(original, position, rotation);
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        // Kept across scene loads: a game object (with its hierarchy) or a component's game object.
        public static void DontDestroyOnLoad(Object target)
        {
            if (target is Component c) target = c.gameObject;
            if (target is GameObject g) g.keep = true;
        }

        internal Object Copy()
        {
            var c = (Object)MemberwiseClone();
            c.destroyed = false;
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool prefab, keep;
        public int layer { get; set; }
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(transform = new Transform());
            transform.awake = true;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.components.Add(c);
        }

        // A live scene object of that name (prefabs are assets, not in the scene).
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => !g.prefab && !g.destroyed && g.name == name);

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component[] GetComponents(Type type) => comps.Where(type.IsInstanceOfType).ToArray();
        public Component GetComponentInChildren(Type type) => Tree().FirstOrDefault(type.IsInstanceOfType);
        public Component[] GetComponentsInChildren(Type type) => Tree().Where(type.IsInstanceOfType).ToArray();

        // Own components first, then each child's subtree in order.
        internal IEnumerable<Component> Tree() =>
            comps.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        public Component AddComponent(string className) => AddComponent(Engine.TypeNamed(className));

        public Component AddComponent(Type type)
        {
            // Required components are added before this one, recursively, so a type that requires
            // another gets that one first.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(new List<Component> { c });
            return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        // Calls the method on every script here; one that returns IEnumerator runs as a coroutine.
        public void SendMessage(string methodName, object value)
        {
            // A message that no script here can receive is silently ignored; Unity's default
            // RequireReceiver option logs an error.
            foreach (var m in comps.OfType<MonoBehaviour>().ToArray())
                if (Engine.Method(m.GetType(), methodName, value == null ? 0 : 1) is { } mi)
                {
                    var args = mi.GetParameters().Length == 0 ? null : new[] { value };
                    if (Engine.Call(m, mi, args) is IEnumerator e) m.StartCoroutine(e);
                }
        }

        internal T Get<T>() where T : Component => (T)GetComponent(typeof(T));
        public Renderer renderer => Get<Renderer>();
        public AudioSource audio => Get<AudioSource>();
        public Animation animation => Get<Animation>();
        public Light light => Get<Light>();
        public ParticleEmitter particleEmitter => Get<ParticleEmitter>();
        public GUIText guiText => Get<GUIText>();
        public Collider collider => Get<Collider>();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awake;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }

        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren(type);
        public void SendMessage(string methodName) => go.SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);

        public Renderer renderer => go.Get<Renderer>();
        public AudioSource audio => go.Get<AudioSource>();
        public Animation animation => go.Get<Animation>();
        public Light light => go.Get<Light>();
        public ParticleEmitter particleEmitter => go.Get<ParticleEmitter>();
        public GUIText guiText => go.Get<GUIText>();
        public Collider collider => go.Get<Collider>();

        // For the engine's own components: when it awakes (never on prefabs) and once a frame after Update.
        internal virtual void OnEngineAwake() { }
        internal virtual void OnEngineUpdate() { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) =>
            Engine.StartCoroutine(this, Engine.Call(this, Engine.Method(GetType(), methodName, 0), null) as IEnumerator, methodName);

        // Stops the coroutines this script started by that name.
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // A running coroutine; yielding it waits until it ends.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal int frame;
        internal double time;
        internal Coroutine waitFor;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }
}
