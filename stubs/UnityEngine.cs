// Stand-in for the Unity engine: the members the game's scripts call, and a host side (Engine.Start
// and Step, Input.Hold) that plays the engine's part on .NET. No renderer; a frame is 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frame;

        class Routine { public MonoBehaviour owner; public IEnumerator it; public float until; public bool real; public int frame; }

        // Starts the game afresh with the build's scenes, in order; scene 0 loads on the first Step.
        public static void Start(params (string name, Action create)[] scenes)
        {
            foreach (var o in objects.ToList()) MonoBehaviour.Destroy(o);
            routines.Clear();
            Time.time = Time.realtime = 0f;
            Time.timeScale = 1f;
            Input.held.Clear();
            Input.down.Clear();
            Physics2D.ignored = new bool[32, 32];
            SceneManager.Start(scenes);
            Application.isPlaying = true;
        }

        // One frame: a pending scene load, Start, Update, coroutines, LateUpdate, then physics.
        public static void Step()
        {
            SceneManager.LoadPending();
            frame++;
            Time.realtime += Time.unscaledDeltaTime;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in Live<MonoBehaviour>()) Send(b, "Update");
            foreach (var r in routines.ToList())
            {
                // A routine stops here only when its owner's object is destroyed; Unity also stops
                // an object's coroutines when the object is deactivated.
                if (r.owner.gameObject.destroyed) routines.Remove(r);
                else if (frame > r.frame && (r.real ? Time.realtime : Time.time) >= r.until) Advance(r);
            }
            foreach (var b in Live<MonoBehaviour>()) Send(b, "LateUpdate");
            // Physics and its trigger messages come after LateUpdate here, unlike Unity, which
            // runs the physics steps and their trigger callbacks before Update.
            if (Time.timeScale > 0f) Physics2D.Simulate();
            Input.down.Clear();
        }

        internal static List<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        // Calls the message method by name, private ones too, unless the object is destroyed.
        internal static void Send(Component c, string message, params object[] args)
        {
            if (!c.gameObject.destroyed)
                c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            if (!r.it.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.real = r.it.Current is WaitForSecondsRealtime;
            r.until = (r.real ? Time.realtime : Time.time) + ((r.it.Current as WaitForSeconds)?.seconds ?? 0f);
        }
    }

    public class GameObject
    {
        public string name, tag = "Untagged";
        public int layer;
        public readonly Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity's SetActive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // Awake and OnEnable are sent even when the object is inactive, unlike Unity, which
            // calls them only once the object is active.
            Engine.Send(c, "Awake");
            Engine.Send(c, "OnEnable");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Engine.objects.Find(o => o.activeSelf && o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.activeSelf && o.tag == tag);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
        public static void print(object message) => Debug.Log(message);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static void Destroy(GameObject target)
        {
            // Removal is immediate here, unlike Unity, which delays destruction until after the
            // current Update loop.
            target.destroyed = true;
            Engine.objects.Remove(target);
        }
    }

    public class Transform
    {
        float angle;
        public Vector3 position, localScale = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// A plain field: the child's position does not follow the parent's here, unlike a Unity
        /// child transform.
        /// </summary>
        public Transform parent;
        public Vector3 right => new Vector3(MathF.Cos(angle * MathF.PI / 180f), MathF.Sin(angle * MathF.PI / 180f), 0f);
        /// <summary>
        /// Only the z angle is kept and only it feeds right, unlike Unity, which rotates about all
        /// three axes.
        /// </summary>
        public void Rotate(Vector3 eulers) => angle += eulers.z;
    }

    // A circle centred on its object's position.
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal static bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        // The nearest collider in the mask that the segment from start to end meets.
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var hit = new RaycastHit2D();
            float nearest = 2f;
            Vector2 d = end - start;
            foreach (var c in Engine.Live<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector2 f = start - c.transform.position;
                float a = d.x * d.x + d.y * d.y, b = 2f * (f.x * d.x + f.y * d.y), k = f.x * f.x + f.y * f.y - c.radius * c.radius;
                float t = k <= 0f ? 0f : (-b - MathF.Sqrt(b * b - 4f * a * k)) / (2f * a);
                if (t >= 0f && t <= 1f && t < nearest)
                {
                    nearest = t;
                    hit.collider = c;
                }
            }
            return hit;
        }

        // Sends the trigger messages to both of every overlapping pair where one of the two is a trigger.
        internal static void Simulate()
        {
            var cs = Engine.Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cs.Count; i++)
            for (int j = i + 1; j < cs.Count; j++)
            {
                Collider2D a = cs[i], b = cs[j];
                // Trigger messages here need no Rigidbody2D on either object, unlike Unity, which
                // sends them only when one of the pair has one.
                if ((a.isTrigger || b.isTrigger) && !ignored[a.gameObject.layer, b.gameObject.layer] &&
                    ((Vector2)a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                    now.Add((a, b));
            }
            foreach (var p in now) Pair(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in touching.Where(p => !now.Contains(p))) Pair(p, "OnTriggerExit2D");
            touching = now;
        }

        static void Pair((Collider2D a, Collider2D b) p, string message)
        {
            foreach (var (c, other) in new[] { (p.a, p.b), (p.b, p.a) })
            foreach (var b in c.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, other);
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "Player", "Enemy", "NPC", "NPC Projectile" };
        int value;
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        // A critically damped spring that settles in about smoothTime, its step capped at maxSpeed.
        public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 currentVelocity, float smoothTime,
            float maxSpeed, float deltaTime)
        {
            float w = 2f / smoothTime, e = MathF.Exp(-w * deltaTime), max = maxSpeed * deltaTime;
            Vector2 x = current - target, k = currentVelocity + x * w, step = target + (x + k * deltaTime) * e - current;
            currentVelocity = (currentVelocity - k * (w * deltaTime)) * e;
            if (step.magnitude > max)
            {
                step = step * (max / step.magnitude);
                currentVelocity = step * (1f / deltaTime);
            }
            return current + step;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public void Normalize() => this = magnitude > 0f ? this * (1f / magnitude) : new Vector3();
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            return d.magnitude <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / d.magnitude);
        }
    }

    public struct Quaternion { }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Acos(float f) => MathF.Acos(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.magnitude > 1f);
                return v;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly this long here, unlike Unity, where frame time varies.
        /// </summary>
        public const float unscaledDeltaTime = 0.02f;
        public static float time, deltaTime, timeScale = 1f;
        internal static float realtime;
    }

    public enum KeyCode { E, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static void Hold(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Application
    {
        public static bool isPlaying;
        /// <summary>
        /// Only clears isPlaying and returns, unlike Unity, where a built player closes.
        /// </summary>
        public static void Quit() => isPlaying = false;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        /// <summary>
        /// Left at all zeros, so alpha starts at 0, unlike Unity, where an Image's colour starts
        /// white.
        /// </summary>
        public Color color;
        public float fillAmount = 1f;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        static (string name, Action create)[] build;
        static Scene active;
        static int pending;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Request(Array.FindIndex(build, s => s.name == sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Request(sceneBuildIndex, sceneBuildIndex);

        static void Request(int index, object scene)
        {
            if (index < 0 || index >= build.Length) Debug.Log("Error: scene not in the build: " + scene);
            else pending = index;
        }

        internal static void Start((string, Action)[] scenes)
        {
            build = scenes;
            sceneLoaded = null;
            pending = 0;
        }

        // Replaces every object not kept by DontDestroyOnLoad with the requested scene's.
        internal static void LoadPending()
        {
            if (pending < 0) return;
            var (name, create) = build[pending];
            pending = -1;
            foreach (var o in Engine.objects.Where(o => !o.kept).ToList()) MonoBehaviour.Destroy(o);
            create();
            active = new Scene { name = name };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
