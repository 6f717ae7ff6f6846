// Stand-in for the game engine: the members the scripts in src/ call, and the frame loop that the
// host (example/) runs. No physics, rendering or sound: objects keep what is set on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>
        /// Only a null check in this stub; Unity also gives false for an object that has been
        /// destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
    }

    public class GameObject : Object
    {
        internal readonly int scene = Engine.sceneId;
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { name = name, gameObject = this };
            components.Add(c);
            return c;
        }

        // Collisions and triggers reach the scripts as messages, as the engine's physics sends them.
        public void SendMessage(string method, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoke, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, null, routine);

        public void StartCoroutine(string methodName) =>
            Engine.StartRoutine(this, methodName, (IEnumerator)GetType().GetMethod(methodName, Engine.Any).Invoke(this, null));

        public void StopCoroutine(string methodName) =>
            Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
    }

    // The frame loop: what the engine does each frame, run by the host.
    public static class Engine
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public double until; public int frame; }

        public static List<GameObject> objects = new List<GameObject>();
        public static string scene;
        public static Action<string> Build;
        public static bool loading => pending != null;
        internal static int sceneId, frame;
        internal static List<Routine> routines = new List<Routine>();
        static List<Action> later = new List<Action>();
        static string pending;
        static double time;

        public static void Reset()
        {
            routines.Clear();
            later.Clear();
            Input.Release();
            Time.timeScale = 1;
        }

        // Ends the current scene at once; the host builds the next one when the next frame begins.
        internal static void Load(string name)
        {
            Debug.Log("LoadScene " + name);
            sceneId++;
            objects = new List<GameObject>();
            routines.Clear();
            pending = name;
        }

        public static void Later(Action action) => later.Add(action);

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            if (pending != null)
            {
                scene = pending;
                pending = null;
                Build(scene);
            }
            var now = later;
            later = new List<Action>();
            now.ForEach(a => a());
            // Each frame counts as 0.02 s of game time scaled by timeScale, unlike Unity, whose
            // deltaTime follows real frame time.
            Time.deltaTime = 0.02f * Time.timeScale;
            time += Time.deltaTime;
            var live = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            // Awake here waits until the script is enabled; Unity calls Awake even for a disabled
            // script on an active object.
            foreach (var b in live.Where(b => !b.awoke))
                if (b.awoke = Live(b)) Call(b, "Awake");
            foreach (var b in live.Where(b => !b.started))
                if (b.started = Live(b)) Call(b, "Start");
            if (Time.timeScale > 0)
                foreach (var b in live.Where(b => b.started)) Call(b, "FixedUpdate");
            foreach (var b in live.Where(b => b.started)) Call(b, "Update");
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.frame < frame && time >= r.until - 1e-6 && Live(r.owner))
                    Step(r);
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour b) => b.gameObject.scene == sceneId && b.gameObject.activeSelf && b.enabled;

        internal static void Call(MonoBehaviour b, string method, params object[] args)
        {
            var m = b.GetType().GetMethod(method, Any);
            if (m == null || !Live(b)) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            var r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.Log(e); more = false; }
            if (!more) routines.Remove(r);
            else r.until = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        /// <summary>
        /// The arguments are dropped, so this Rect keeps no position or size, unlike Unity's.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// URLs and the quit request are only recorded for tests; Unity opens the URL and closes
        /// the app.
        /// </summary>
        public static readonly List<string> opened = new List<string>();
        public static bool quit;
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); opened.Add(url); }
        public static void Quit() { Debug.Log("Quit"); quit = true; }
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for this process only and for ints only; Unity saves PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public enum KeyCode { Escape, J, K, L, M }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        // The host presses and releases keys; the next frame sees the change.
        public static void Press(KeyCode key) { held.Add(key); down.Add(key); }
        public static void Release() { up.UnionWith(held); held.Clear(); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute, loop;
        public AudioClip clip, playing;
        public void Play() => playing = clip;
    }

    public class Texture2D : Object
    {
        public readonly byte[] bytes;
        public int width => bytes.Length > 24 ? System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)) : 0;
        public int height => bytes.Length > 24 ? System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)) : 0;
        public Texture2D(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Rect and pivot are ignored and the sprite takes only the texture's name; Unity's sprite
        /// refers to the texture itself.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public class SpriteRenderer : Component
    {
        public Material material = new Material();
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float totalTorque;
        public void AddTorque(float torque) => totalTorque += torque;
    }

    public struct JointMotor2D { public float motorSpeed; }
    public struct JointAngleLimits2D { public float min, max; }

    public class Joint2D : Behaviour
    {
        JointMotor2D _motor;
        public bool useMotor;
        public float breakForce = float.PositiveInfinity;
        // Setting a motor turns it on, as the engine does.
        public JointMotor2D motor { get => _motor; set { _motor = value; useMotor = true; } }
    }

    public class HingeJoint2D : Joint2D
    {
        public JointAngleLimits2D limits;
    }

    public class WheelJoint2D : Joint2D { }
    public class Collider2D : Component { }
    public class Collision2D { public GameObject gameObject; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly string[] scenesInBuild = { "Splash", "MainMenu" };
        public static void LoadScene(string name) => Engine.Load(name);
        public static void LoadScene(int buildIndex) => Engine.Load(scenesInBuild[buildIndex]);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public Image image => GetComponent<Image>();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem { }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text = "";
    }

    // A real HTTP GET, done before Send returns.
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url;
        public bool isDone;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);
        UnityWebRequest(string url) { this.url = url; }

        internal static byte[] Fetch(string url, out string error)
        {
            error = null;
            try { return http.GetByteArrayAsync(url).Result; }
            catch (Exception e) { error = e.GetBaseException().Message; return Array.Empty<byte>(); }
        }

        public AsyncOperation Send()
        {
            downloadHandler.text = System.Text.Encoding.UTF8.GetString(Fetch(url, out error));
            isDone = true;
            return new AsyncOperation();
        }

        // Nothing native to release here.
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public readonly Texture2D texture;
        /// <summary>
        /// Downloads before the constructor returns and leaves the bytes empty on failure; Unity's
        /// WWW downloads in the background.
        /// </summary>
        public WWW(string url) { texture = new Texture2D(url, Networking.UnityWebRequest.Fetch(url, out _)); }
        public void Dispose() { }
    }
}
