// Stand-in for the Unity engine (UnityEngine), not Unity itself: only the types and members that the
// game's scripts in src/ call, plus PlayerLoop, through which the host (example/) runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject ?? (obj as Component)?.gameObject;
            // Unlike Unity, where destroying a component removes only that component and sends
            // OnDestroy, this stub marks the whole GameObject, whatever was passed, and never
            // sends OnDestroy.
            gameObject.destroyed = true;
        }

        /// <summary>There is one scene and it is never unloaded.</summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake inside AddComponent on an active object; this stub waits for the
            // next PlayerLoop.Frame to run Awake and Start.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    /// <summary>No rotation or scale: a child's position is its parent's position plus its own.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    /// <summary>
    /// The host's side of the engine: each Frame runs Awake and Start for newly active scripts, then
    /// FixedUpdate and the physics step while time runs, then Update, as Unity's player loop does.
    /// </summary>
    public static class PlayerLoop
    {
        /// <summary>
        /// Each Frame here runs exactly one fixed step and one Update of this length, whereas Unity
        /// runs as many fixed steps as real time needs.
        /// </summary>
        public const float step = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static List<T> Active<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Frame()
        {
            var scripts = Active<MonoBehaviour>();
            foreach (var script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            if (Time.timeScale > 0)
            {
                Time.deltaTime = step;
                SendAll("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = step * Time.timeScale;
            Time.unscaledDeltaTime = step;
            SendAll("Update");
            Input.NextFrame();
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>The app leaves the foreground and comes back.</summary>
        public static void Pause()
        {
            SendAll("OnApplicationFocus", false);
            SendAll("OnApplicationPause", true);
            SendAll("OnApplicationPause", false);
            SendAll("OnApplicationFocus", true);
        }

        public static void Quit() => SendAll("OnApplicationQuit");

        private static void SendAll(string message, params object[] args)
        {
            foreach (var script in Active<MonoBehaviour>())
            {
                if (script.started && script.gameObject.activeInHierarchy)
                {
                    Send(script, message, args);
                }
            }
        }

        /// <summary>Calls the script's method of that name, public or private, as Unity does.</summary>
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                method = methods[key] = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum TouchPhase { Began, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        private static List<Touch> touches = new List<Touch>();

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        /// <summary>The host's fingers touch the screen: they begin this frame and end in the next.</summary>
        public static void SetTouches(params Vector2[] positions) =>
            touches = positions.Select(p => new Touch { phase = TouchPhase.Began, position = p }).ToList();

        internal static void NextFrame() =>
            touches = touches.Where(t => t.phase == TouchPhase.Began).Select(t => new Touch { phase = TouchPhase.Ended, position = t.position }).ToList();
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        /// <summary>
        /// Any index other than 0 or 1 gives z here, while Unity throws for an index outside 0 to
        /// 2.
        /// </summary>
        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color white => new Color(1, 1, 1);

        public static Color HSVToRGB(float H, float S, float V)
        {
            float sector = H * 6 % 6, f = sector - (int)sector;
            float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
            switch ((int)sector)
            {
                case 0: return new Color(V, t, p);
                case 1: return new Color(q, V, p);
                case 2: return new Color(p, V, t);
                case 3: return new Color(p, q, V);
                case 4: return new Color(t, p, V);
                default: return new Color(V, p, q);
            }
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Drawing is the renderer's work: nothing to compute here.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Animator : Component
    {
        /// <summary>
        /// This does nothing here; in Unity it switches the Animator to the named state.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioSource : Component
    {
        public float volume = 1;

        public void Play() => Console.WriteLine("sound: " + name + " (volume " + volume + ")");
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>The folder that the host names.</summary>
        public static string persistentDataPath { get; set; } = ".";
        /// <summary>
        /// This stub always gives LinuxPlayer, whereas Unity reports the platform the player
        /// actually runs on, so checks for Android or iPhone never pass.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "com.company.game";

        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("vibrate");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    /// <summary>Public fields to and from JSON, handed on to System.Text.Json.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility skips.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
