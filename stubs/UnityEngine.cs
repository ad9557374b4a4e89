// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which is not on
// these machines: only the members the scripts call, doing their work on a plain frame loop (Engine.Step).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) && Dead(b) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        internal Object Clone() => (Object)MemberwiseClone();

        public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((Engine.now + t, obj));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Place(original, null, t => { t.position = position; t.rotation = rotation; });

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Place(original, parent, t => { });
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake and OnEnable are not called here but at the next Engine.Step, unlike Unity, which
        /// runs Awake on AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!Engine.InWorld(this) || was == activeInHierarchy) return;
            if (was) Engine.Stop(this);
            else Engine.Wake(this);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Engine.Tree(gameObject, true).SelectMany(g => g.components.OfType<T>()).ToArray();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component
    {
        public Transform parent { get; internal set; }
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            // Scale plays no part here, unlike Unity, whose world position also applies the
            // parents' scale.
            get => parent == null ? localPosition : parent.rotation * localPosition + parent.position;
            set => localPosition = parent == null ? value : parent.rotation.Inverse(value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse(value);
        }

        public Vector3 right => rotation * Vector3.right;

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Attach(p);
            position = pos;
            rotation = rot;
        }

        internal void Attach(Transform p)
        {
            if (parent == null) Engine.roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = p;
            if (p == null) Engine.roots.Add(gameObject);
            else p.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                t = t?.children.FirstOrDefault(c => c.gameObject.name == part);
            return t;
        }

        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position, Vector3.up);
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public void Translate(Vector3 v) => position += rotation * v;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoke, started;

        public void StartCoroutine(string methodName) => Engine.Run(this, (IEnumerator)Engine.Call(this, methodName));
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Timer { owner = this, method = methodName, at = Engine.now + time, rate = repeatRate });
        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }

    /// <summary>The frame loop that Unity runs: the player steps it with a fixed dt.</summary>
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string method;
            public double at;
            public float rate;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Timer> routines = new List<Timer>(), invokes = new List<Timer>();
        internal static List<(double at, GameObject obj)> destroys = new List<(double, GameObject)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        internal static double now;
        const double Due = 1e-6;

        public static void Step(float dt)
        {
            Time.deltaTime = dt;
            now += dt;
            var all = Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in all.Where(b => !b.awoke && Live(b))) Wake(b);
            foreach (var b in all.Where(b => !b.started && b.enabled && Live(b)))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) Run(b, routine);
            }
            foreach (var b in all.Where(b => b.started && b.enabled && Live(b))) Call(b, "Update");
            // A routine started in this step's Start or Update that yields null resumes again
            // within this same step, whereas Unity resumes it no sooner than the next frame.
            foreach (var r in routines.ToList().Where(r => r.at <= now + Due && routines.Contains(r))) Resume(r);
            foreach (var i in invokes.ToList().Where(i => i.at <= now + Due && invokes.Contains(i)))
            {
                if (i.rate > 0) i.at += i.rate;
                else invokes.Remove(i);
                Call(i.owner, i.method);
            }
            foreach (var g in Objects().ToList())
            {
                Rigidbody2D body = g.GetComponent<Rigidbody2D>();
                // Bodies move only by their velocity: there is no gravity or mass, unlike Unity's
                // Rigidbody2D, which by default is pulled by gravity.
                if (body != null) g.transform.position += (Vector3)body.velocity * dt;
            }
            Touch();
            foreach (var d in destroys.ToList().Where(d => d.at <= now + Due))
            {
                destroys.Remove(d);
                Kill(d.obj);
            }
        }

        // Box contacts that begin this frame, one side having a Rigidbody2D.
        static void Touch()
        {
            var boxes = Objects().Select(g => g.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();
            var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    // Boxes are compared axis-aligned at their transform positions, ignoring
                    // rotation, scale, offset and whether the collider is enabled, unlike Unity.
                    // Colliding bodies are not pushed apart, and no Stay or Exit messages are
                    // sent.
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null
                        || Math.Abs(pa.x - pb.x) * 2 > a.size.x + b.size.x || Math.Abs(pa.y - pb.y) * 2 > a.size.y + b.size.y)
                        continue;
                    touching.Add((a, b));
                    touching.Add((b, a));
                    if (contacts.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { transform = b.transform });
                        Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { transform = a.transform });
                    }
                }
            contacts = touching;
        }

        /// <summary>The active objects of the scene, parents before their children.</summary>
        public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => Tree(r, true));

        /// <summary>Sends a message (OnMouseDown, OnCollisionEnter2D ...) to the object's scripts.</summary>
        public static void Send(GameObject go, string message, object arg = null)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Call(b, message, arg);
        }

        internal static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly)
        {
            if (activeOnly && !g.active) yield break;
            yield return g;
            foreach (var child in g.transform.children.ToList())
                foreach (var d in Tree(child.gameObject, activeOnly)) yield return d;
        }

        internal static bool InWorld(GameObject g)
        {
            Transform t = g.transform;
            while (t.parent != null) t = t.parent;
            return !g.destroyed && roots.Contains(t.gameObject);
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy && InWorld(b.gameObject);

        internal static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { return m?.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); return null; }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Timer { owner = owner, routine = routine };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Timer r)
        {
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); more = false; }
            if (!more) routines.Remove(r);
            else r.at = now + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoke)
            {
                b.awoke = true;
                Call(b, "Awake");
            }
            // OnEnable is called even on a script whose enabled is false, unlike Unity, which
            // calls it only for enabled behaviours.
            Call(b, "OnEnable");
        }

        internal static void Wake(GameObject g)
        {
            foreach (var b in Tree(g, true).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) Wake(b);
        }

        // Coroutines and invokes stop when their object is deactivated or destroyed.
        internal static void Stop(GameObject g)
        {
            // No OnDisable or OnDestroy message is sent on deactivation or destruction, unlike
            // Unity.
            var owners = Tree(g, false).SelectMany(o => o.components).ToHashSet();
            routines.RemoveAll(r => owners.Contains(r.owner));
            invokes.RemoveAll(i => owners.Contains(i.owner));
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            Stop(g);
            foreach (var o in Tree(g, false).ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            if (g.transform.parent == null) roots.Remove(g);
            else g.transform.parent.children.Remove(g.transform);
        }

        internal static void Load(string scene)
        {
            roots.ToList().ForEach(Kill);
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            contacts.Clear();
            Scenes.Build(scene);
        }

        // Instantiate: copies the tree, points references inside it at the copies, and wakes the copy.
        internal static GameObject Place(GameObject original, Transform parent, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, map);
            foreach (var c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out Object mapped)) f.SetValue(c, mapped);
            copy.name += "(Clone)";
            copy.transform.parent = null;
            copy.transform.Attach(parent);
            place(copy.transform);
            if (InWorld(copy) && copy.activeInHierarchy) Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject o, Dictionary<Object, Object> map)
        {
            var c = (GameObject)o.Clone();
            map[o] = c;
            c.components = o.components.Select(k => (Component)(map[k] = k.Clone())).ToList();
            c.transform = (Transform)map[o.transform];
            c.transform.children = o.transform.children.Select(t => Copy(t.gameObject, map).transform).ToList();
            return c;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// A zero vector gives NaN components here, unlike Unity, which returns a zero vector.
        /// </summary>
        public Vector3 normalized => this * (1 / MathF.Sqrt(Dot(this, this)));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        /// <summary>
        /// Prints only x and y with up to two decimals, unlike Unity, which prints all three
        /// components.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    /// <summary>A rotation, kept as the directions its x, y and z axes turn to.</summary>
    public struct Quaternion
    {
        Vector3 r, u, f;
        public static Quaternion identity => new Quaternion { r = Vector3.right, u = Vector3.up, f = Vector3.forward };
        public static Vector3 operator *(Quaternion q, Vector3 v) => q.r * v.x + q.u * v.y + q.f * v.z;
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { r = a * b.r, u = a * b.u, f = a * b.f };
        internal Vector3 Inverse(Vector3 v) => new Vector3(Vector3.Dot(r, v), Vector3.Dot(u, v), Vector3.Dot(f, v));
        internal Quaternion Inverse(Quaternion q) => new Quaternion { r = Inverse(q.r), u = Inverse(q.u), f = Inverse(q.f) };

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 f = forward.normalized, r = Vector3.Cross(up, f).normalized;
            return new Quaternion { r = r, u = Vector3.Cross(f, r), f = f };
        }

        // Unity's order: z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Turn(y, 2, 0) * Turn(x, 1, 2) * Turn(z, 0, 1);

        // Turns axis a towards axis b.
        static Quaternion Turn(float degrees, int a, int b)
        {
            var e = new[] { Vector3.right, Vector3.up, Vector3.forward };
            float c = MathF.Cos(degrees * MathF.PI / 180), s = MathF.Sin(degrees * MathF.PI / 180);
            Vector3 ea = e[a];
            e[a] = ea * c + e[b] * s;
            e[b] = e[b] * c - ea * s;
            return new Quaternion { r = e[0], u = e[1], f = e[2] };
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspectorAttribute : Attribute { }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional }

    public static class Application
    {
        public static string persistentDataPath =>
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ArcheryDefence")).FullName;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string c = CultureInfo.CurrentUICulture.Name;
                if (!c.StartsWith("zh")) return SystemLanguage.English;
                return c.Contains("Hant") || c.EndsWith("TW") || c.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Backed by Json.NET, which, unlike Unity's JsonUtility, also reads and writes public
        /// properties and accepts a top-level array.
        /// </summary>
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        public static string ToJson(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            // A sprite is always returned, named by its path, even when no such asset exists;
            // Unity returns null in that case.
            if (typeof(T) == typeof(Sprite)) return new Sprite { name = path } as T;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (typeof(T) == typeof(TextAsset)) return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
            return prefabs.GetValueOrDefault(path) as T;
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object { public string text; }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();
    }

    public class AudioSource : Behaviour
    {
        // No sound device here: the clip is named on the console.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip.name);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class TextMesh : Component { public string text; }
    public class Rigidbody2D : Component { public Vector2 velocity; }
    public class Collider2D : Behaviour { public bool isTrigger; }
    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); }
    public class Collision2D { public Transform transform; }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public Action onClick;

        /// <summary>The player's click: nothing happens while the button is disabled or inactive.</summary>
        public void Press()
        {
            if (enabled && gameObject.activeInHierarchy) onClick?.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is torn down and built at once, unlike Unity, where LoadScene takes effect in
        /// the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}
