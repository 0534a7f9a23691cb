// Plain stand-in for the Unity engine (namespace UnityEngine): the frame loop, scenes, time, input, physics,
// the camera, application calls, saved settings and the log. The host and the tests drive it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;
        public static readonly List<string> log = new List<string>();
        public static Action<string> Output;
        public static bool quitRequested;
        static int frameCount;
        internal static float realTime;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static List<Action> deferred = new List<Action>();
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;

        class Routine { public MonoBehaviour owner; public IEnumerator body; public float resumeAt; public int resumeFrame; }

        internal static void Write(string line) { log.Add(line); Output?.Invoke(line); }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Unloads the current scene (its scripts are disabled and destroyed) and builds the one registered under name.
        public static void LoadScene(string name)
        {
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.live).ToList()) Call(b, "OnDisable");
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Call(b, "OnDestroy");
            objects.Clear();
            components.Clear();
            routines.Clear();
            deferred.Clear();
            contacts.Clear();
            scenes[name]();
        }

        // Runs an outside service's answer at the start of the next frame.
        public static void Defer(Action a) => deferred.Add(a);

        public static void Frame()
        {
            frameCount++;
            realTime += FrameStep;
            // Each frame lasts exactly 1/60 s of game time, scaled by timeScale; in Unity,
            // deltaTime is the measured time of the last frame.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Debug.lines.Clear();
            Gizmos.drawn.Clear();
            GUILayout.laidOut.Clear();
            var now = deferred;
            deferred = new List<Action>();
            now.ForEach(a => a());
            for (int i = 0; i < components.Count; i++)
                if (components[i] is Behaviour b && !b.started && b.live)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Only Update, OnGUI and the gizmo calls run each frame; no LateUpdate or FixedUpdate
            // is sent, though Unity calls both.
            foreach (var b in Scripts()) if (b.live) Call(b, "Update");
            RunRoutines();
            Collide();
            foreach (var b in Scripts()) if (b.live) { Call(b, "OnGUI"); Call(b, "OnDrawGizmos"); Call(b, "OnDrawGizmosSelected"); }
            Input.EndFrame();
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        static List<MonoBehaviour> Scripts() => components.OfType<MonoBehaviour>().Where(b => b.started && b.live).ToList();

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is Behaviour b) { b.started = false; if (b.live) Call(b, "OnEnable"); }
        }

        // A script's public fields come out of the engine's serializer never null: strings, arrays, lists and curves are empty.
        internal static void Deserialize(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null || f.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(AnimationCurve) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        // Applies a change of activity and sends OnEnable / OnDisable to the scripts whose state it changed.
        internal static void Toggle(GameObject go, Action change)
        {
            var scripts = go.GetComponentsInChildren(typeof(MonoBehaviour), true).Cast<MonoBehaviour>().ToList();
            var before = scripts.Select(b => b.live).ToList();
            change();
            for (int i = 0; i < scripts.Count; i++)
                if (scripts[i].live != before[i]) Call(scripts[i], scripts[i].live ? "OnEnable" : "OnDisable");
        }

        internal static Type TypeNamed(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        // Calls a script's method by name, as the engine's messages do; errors are logged and the frame goes on.
        internal static object Call(Behaviour b, string name, object arg = null)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            try { if (!r.body.MoveNext()) return false; }
            catch (Exception e) { Debug.LogError(e); return false; }
            if (r.body.Current is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
            else r.resumeFrame = frameCount + 1;
            return true;
        }

        static void RunRoutines()
        {
            foreach (var r in routines.ToList())
            {
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (frameCount >= r.resumeFrame && Time.time >= r.resumeAt && !Step(r)) routines.Remove(r);
            }
        }

        // Each frame, an active body that starts to overlap an active collider sends OnCollisionEnter to both objects.
        static void Collide()
        {
            // Boxes only test for overlap, with no forces, and only OnCollisionEnter is sent;
            // Unity also sends OnCollisionStay and OnCollisionExit.
            var boxes = components.OfType<BoxCollider>().Where(c => c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(int, int)>();
            foreach (var a in boxes.Where(c => c.GetComponent<Rigidbody>() != null))
                foreach (var b in boxes)
                    if (a != b && a.Overlaps(b))
                    {
                        now.Add((a.id, b.id));
                        if (contacts.Contains((a.id, b.id))) continue;
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision());
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision());
                    }
            contacts = now;
        }

        internal static List<RaycastHit> Hits(Ray ray, float distance) =>
            components.OfType<BoxCollider>()
                .Where(c => c.gameObject.activeInHierarchy)
                .Select(c => new RaycastHit { transform = c.transform, distance = c.Hit(ray) })
                .Where(h => h.distance >= 0 && h.distance <= distance).OrderBy(h => h.distance).ToList();

        // Points fields of a clone that refer into the cloned tree at the copies; arrays and lists are copied.
        internal static void Remap(Object o, Dictionary<Object, Object> map)
        {
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(o);
                    if (v is Object u && map.TryGetValue(u, out Object c)) f.SetValue(o, c);
                    else if (v is Array a)
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ce)) copy.SetValue(ce, i);
                        f.SetValue(o, copy);
                    }
                    else if (v is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object ce) ? ce : e);
                        f.SetValue(o, copy);
                    }
                }
        }
    }

    public class Coroutine { }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    // Set by the host: the pointer, keys by KeyCode and the device tilt.
    public static class Input
    {
        static bool pressed, wasPressed;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static void SetMouseButton(bool down) => pressed = down;
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        /// <summary>
        /// The button argument is ignored, so every index reads the one pointer; Unity tracks
        /// buttons 0, 1 and 2 separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => pressed && !wasPressed;
        public static bool GetMouseButtonUp(int button) => !pressed && wasPressed;
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !wasHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && wasHeld.Contains(key);
        internal static void EndFrame()
        {
            wasPressed = pressed;
            wasHeld.Clear();
            wasHeld.UnionWith(held);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280; Unity reports the real screen or window size.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Always Android and never the editor; Unity reports where the game actually runs.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static void LoadLevel(string name) => Engine.pendingScene = name;
        public static void OpenURL(string url) => Engine.Write("OpenURL " + url);
        public static void Quit() { Engine.Write("Application.Quit"); Engine.quitRequested = true; }
    }

    // Kept in memory, and in a file when the host names one.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;
        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
        }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => HasKey(key) ? int.Parse(values[key]) : 0;
        public static string GetString(string key) => HasKey(key) ? values[key] : "";
        public static void SetInt(string key, int value) => values[key] = value.ToString();
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
        public static void Save()
        {
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Debug
    {
        public static readonly List<(Vector3 start, Vector3 end, Color color)> lines = new List<(Vector3, Vector3, Color)>();
        public static void Log(object message) => Engine.Write(message + "");
        public static void LogError(object message) => Engine.Write("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) => lines.Add((start, end, color));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    /// <summary>
    /// Carries no data; Unity's Collision holds the other collider, the contact points and the
    /// relative velocity.
    /// </summary>
    public class Collision { }
    /// <summary>
    /// Does nothing: unlike Unity's Rigidbody, it applies no gravity or motion and only marks a box
    /// as the moving side in Collide.
    /// </summary>
    public class Rigidbody : Component { }

    // A box from its object's transform: the position, with the scale as its size.
    public class BoxCollider : Component
    {
        /// <summary>
        /// Ignores rotation and compares axis-aligned extents taken from lossyScale; Unity's
        /// BoxCollider turns with its transform and also has a size and a center.
        /// </summary>
        internal bool Overlaps(BoxCollider o)
        {
            Vector3 d = transform.position - o.transform.position, s = (transform.lossyScale + o.transform.lossyScale) * 0.5f;
            return Math.Abs(d.x) < Math.Abs(s.x) && Math.Abs(d.y) < Math.Abs(s.y) && Math.Abs(d.z) < Math.Abs(s.z);
        }

        // The distance along the ray to the box, or -1.
        internal float Hit(Ray r)
        {
            Vector3 c = transform.position, h = transform.lossyScale * 0.5f;
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? r.origin.x : i == 1 ? r.origin.y : r.origin.z, d = i == 0 ? r.direction.x : i == 1 ? r.direction.y : r.direction.z;
                float lo = (i == 0 ? c.x : i == 1 ? c.y : c.z) - Math.Abs(i == 0 ? h.x : i == 1 ? h.y : h.z);
                float hi = lo + 2 * Math.Abs(i == 0 ? h.x : i == 1 ? h.y : h.z);
                if (Math.Abs(d) < 1e-6f) { if (o < lo || o > hi) return -1; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// layerMask is ignored, unlike Unity, which skips colliders outside the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask = -1)
        {
            var hits = Engine.Hits(ray, distance);
            hit = hits.FirstOrDefault();
            return hits.Count > 0;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float distance) => Engine.Hits(ray, distance).ToArray();
    }

    // An orthographic camera: only the menu camera casts rays.
    public class Camera : Behaviour
    {
        /// <summary>
        /// Always orthographic; a Unity camera is perspective by default and uses orthographicSize
        /// only when set to orthographic.
        /// </summary>
        public float orthographicSize = 5;

        // The point on the near plane in the camera's frame.
        Vector3 Local(float sx, float sy)
        {
            float u = sx / Screen.width * 2 - 1, v = sy / Screen.height * 2 - 1, aspect = Screen.width / (float)Screen.height;
            return new Vector3(u * orthographicSize * aspect, v * orthographicSize, 0);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Quaternion q = transform.rotation;
            return new Ray(transform.position + q * Local(p.x, p.y), q * Vector3.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector3 unit = Local(Screen.width, Screen.height);
            return new Vector3((l.x / unit.x + 1) / 2 * Screen.width, (l.y / unit.y + 1) / 2 * Screen.height, l.z);
        }
    }
}
