// Stand-in for the Unity engine: objects, components, scenes, coroutines and the frame loop, without picture or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only null counts as false, while Unity also treats destroyed objects as false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Rotation is ignored and only a GameObject can be copied, while Unity also accepts a
        /// component and returns the matching one on the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Copy(original as GameObject, null);
            copy.transform.position = position;
            return copy as T;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original as GameObject, parent) as T;

        // Clones the whole hierarchy, then points every field that referred into the original at its copy.
        static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var root = Clone(original, parent, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(c) is object value && map.TryGetValue(value, out var copy))
                            field.SetValue(c, copy);
            return root;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            // The copy keeps the original's name, while Unity appends "(Clone)".
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.components.Clear();
            map[original] = copy;
            foreach (var c in original.components)
            {
                // Fields are copied shallowly, so a list field stays shared with the original,
                // while Unity's copy gets its own serialized lists.
                var k = (Component)c.MemberwiseClone();
                k.started = false;
                map[c] = copy.Attach(k);
            }
            copy.transform = (Transform)map[original.transform];
            copy.transform.up = null;
            copy.transform.children = new List<Transform>();
            copy.transform.SetParent(parent, false);
            foreach (var child in original.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; internal set; }
        public bool activeSelf { get; internal set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject") : this(name, new Transform()) { }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = Attach(transform);
            // Objects made before any scene is loaded are prefabs: neither run nor found.
            if (Engine.loaded)
                Engine.objects.Add(this);
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new() => Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        /// <summary>
        /// Only the flag changes; no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        static IEnumerable<GameObject> Active => Engine.objects.Where(o => o.activeInHierarchy);
        public static GameObject Find(string name) => Active.FirstOrDefault(o => o.name == name);
        /// <summary>
        /// These tag searches give null or an empty array for an undefined tag, where Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Active.FirstOrDefault(o => o.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool started;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        internal virtual bool live => gameObject.activeInHierarchy;
        internal virtual void Begin() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal override bool live => enabled && base.live;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        /// <summary>
        /// Only Start is sent; Awake and OnEnable never are, unlike Unity.
        /// </summary>
        internal override void Begin() => Send("Start");

        // Messages are found by name whatever their access, as Unity does.
        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && live)
                Engine.Try(this, () => method.Invoke(this, args) == null);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Transform up;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get => up; set => SetParent(value, true); }

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        public Transform GetChild(int index) => children[index];

        internal void SetParent(Transform parent, bool keepWorldPosition)
        {
            var world = position;
            up?.children.Remove(this);
            up = parent;
            parent?.children.Add(this);
            if (keepWorldPosition)
                position = world;
        }
    }

    public class RectTransform : Transform { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets Engine.quit, which the host checks between commands, while Unity closes the
        /// player.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public string name;
        }

        public static class SceneManager
        {
            public static void LoadScene(string sceneName) => Engine.pending = sceneName;
            public static Scene GetActiveScene() => new Scene { name = Engine.scene };
        }
    }

    /// <summary>The host's side: the registered scenes, the loaded scene's objects and the frame step.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static string scene, pending;
        internal static bool loaded;
        internal static float now;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float since;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Drops the loaded scene's objects and sets up the scene registered under that name.</summary>
        public static void Load(string name)
        {
            pending = null;
            objects.Clear();
            routines.Clear();
            touching.Clear();
            scene = name;
            loaded = true;
            scenes[name]();
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            frame++;
            var all = objects.SelectMany(o => o.components).ToList();
            foreach (var c in all.Where(c => !c.started && c.live))
            {
                c.started = true;
                c.Begin();
            }
            // Triggers are checked once per frame and FixedUpdate is never sent, while Unity steps
            // physics on its own fixed timestep.
            Triggers();
            var behaviours = all.OfType<MonoBehaviour>().Where(b => b.started).ToList();
            behaviours.ForEach(b => b.Send("Update"));
            RunRoutines(false);
            behaviours.ForEach(b => b.Send("LateUpdate"));
            RunRoutines(true);
            Input.pressed.Clear();
            if (pending != null)
                Load(pending);
        }

        internal static List<Collider2D> Colliders() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        static void Triggers()
        {
            var colliders = Colliders();
            touching.RemoveWhere(pair => !colliders.Contains(pair.Item1) || !colliders.Contains(pair.Item2));
            foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (var b in colliders)
                {
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || touching.Contains((b, a)))
                        continue;
                    var gap = a.transform.position - b.transform.position;
                    if (Math.Abs(gap.x) > 0.999f || Math.Abs(gap.y) > 0.999f)
                        touching.Remove((a, b));
                    else if (touching.Add((a, b)))
                    {
                        Tell(a.gameObject, b);
                        // Only OnTriggerEnter2D is sent; there is no OnTriggerStay2D or
                        // OnTriggerExit2D, which Unity would send.
                        Tell(b.gameObject, a);
                    }
                }
        }

        static void Tell(GameObject target, Collider2D other)
        {
            foreach (var b in target.GetComponents<MonoBehaviour>())
                b.Send("OnTriggerEnter2D", other);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator steps)
        {
            if (Try(owner, steps.MoveNext))
                routines.Add(new Routine { owner = owner, steps = steps, frame = frame, since = now });
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                var wait = r.steps.Current;
                bool ready = wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (wait is WaitForSeconds s ? now >= r.since + s.seconds : r.frame < frame);
                if (ready && r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    Resume(r.owner, r.steps);
                }
            }
        }

        // An exception in a script is printed with where it came from, and the frame goes on.
        internal static bool Try(Component where, Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{where.GetType().Name} on {where.gameObject.name}: {(e as TargetInvocationException)?.InnerException ?? e}");
                return false;
            }
        }
    }
}
