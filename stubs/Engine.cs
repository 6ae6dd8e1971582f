// Stand-in for the Unity player loop and its small services: object lifecycle and messages, frames
// of 0.02 s with fixed physics steps, coroutines, invokes, end-of-frame destruction and scene loads
// (Engine, driven by the host: the example program or a test), plus Time, Input, Debug,
// Application, PlayerPrefs (a JSON file), JsonUtility and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Joint2D> joints = new List<Joint2D>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> pressed = new HashSet<string>(), pending = new HashSet<string>();
        internal static int suspend, frame, activeScene, nextScene = -1;
        internal static double time, fixedTime;

        /// <summary>The scene builders, by build index; the host registers them.</summary>
        public static readonly List<Action> Scenes = new List<Action>();
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);

        /// <summary>
        /// A fresh stand-in: every object is destroyed, time, input and scenes start over, and saves
        /// go to the given PlayerPrefs file (null: the PLAYERPREFS variable, else PlayerPrefs.json).
        /// </summary>
        public static void Reset(string playerPrefsPath = null)
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent is null) Kill(g);
            foreach (IList list in new IList[] { objects, scripts, colliders, bodies, joints, routines, invokes, doomed, Scenes }) list.Clear();
            axes.Clear();
            pressed.Clear();
            pending.Clear();
            Physics2D.touching.Clear();
            suspend = frame = activeScene = 0;
            nextScene = -1;
            time = fixedTime = 0;
            QuitRequested = false;
            Time.timeScale = 1;
            PlayerPrefs.Open(playerPrefsPath);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public static void Axis(string name, float value) => axes[name] = value;
        public static void Press(string button) => pending.Add(button);

        /// <summary>Runs frames for that many seconds of frame time, scaled or not.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            pressed = pending;
            pending = new HashSet<string>();
            // Every frame lasts exactly 0.02 s times Time.timeScale, so Time.deltaTime and the
            // clock always advance by the same step, unlike Unity, whose frames last as long as
            // they really take.
            double dt = FrameTime * Time.timeScale;
            time += dt;
            for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-9; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                StartAll();
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Resume(r => r.fixedStep);
            }
            Time.deltaTime = (float)dt;
            StartAll();
            Broadcast("Update");
            Resume(r => !r.fixedStep && (r.at < 0 ? r.frame < frame : time + 1e-7 >= r.at));
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || time + 1e-7 < i.at) continue;
                i.at += i.rate;
                Send(i.owner, i.method, null);
            }
            var due = doomed.Where(d => d.Value <= time + 1e-7).ToArray();
            doomed.RemoveAll(d => d.Value <= time + 1e-7);
            foreach (var d in due) Kill(d.Key);
            if (nextScene >= 0) Load();
            Compact();
        }

        static void Load()
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parent is null && !g.keep) Kill(g);
            activeScene = nextScene;
            nextScene = -1;
            suspend++;
            try { Scenes[activeScene](); }
            finally { suspend--; }
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (MonoBehaviour s in g.GetComponents<MonoBehaviour>()) if (!s.awoken) Wake(s);
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            scripts.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
            joints.RemoveAll(o => o.destroyed);
        }

        static bool Live(MonoBehaviour s) => !s.destroyed && s.enabled && s.go.activeInHierarchy;

        static void StartAll()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour s in scripts.ToArray())
                    if (!s.started && s.awoken && Live(s))
                    {
                        s.started = again = true;
                        Send(s, "Start", null);
                    }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour s in scripts.ToArray()) if (s.started && Live(s)) Send(s, message, null);
        }

        /// <summary>
        /// The method a script answers a message with: the one of the most derived class that
        /// declares that name, private ones of base classes included.
        /// </summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(Fields).FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls the message on the script; what it throws goes to standard error.</summary>
        internal static object Send(MonoBehaviour s, string name, object arg)
        {
            MethodInfo m = Method(s.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(s, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
            return null;
        }

        internal static void SendMessage(GameObject g, string name, object value)
        {
            MonoBehaviour[] receivers = g.GetComponents<MonoBehaviour>().Where(s => Method(s.GetType(), name) != null).ToArray();
            if (receivers.Length == 0) Console.Error.WriteLine("SendMessage " + name + " has no receiver!");
            foreach (MonoBehaviour s in receivers) Send(s, name, value);
        }

        internal static void Wake(MonoBehaviour s)
        {
            if (!s.awoken)
            {
                s.awoken = true;
                Send(s, "Awake", null);
            }
            if (Live(s)) Send(s, "OnEnable", null);
        }

        internal static void Activate(GameObject g, bool on)
        {
            if (on && suspend > 0) return;
            foreach (MonoBehaviour s in g.GetComponents<MonoBehaviour>())
            {
                if (on) Wake(s);
                else
                {
                    StopRoutines(s);
                    if (s.awoken && s.enabled) Send(s, "OnDisable", null);
                }
            }
            foreach (Transform child in g.transform.children.ToArray()) if (child.gameObject.active) Activate(child.gameObject, on);
        }

        internal static void Track(Component c)
        {
            if (c is MonoBehaviour s) scripts.Add(s);
            else if (c is Collider2D collider) colliders.Add(collider);
            else if (c is Rigidbody2D body) bodies.Add(body);
            else if (c is Joint2D joint) joints.Add(joint);
        }

        internal static Transform TransformOf(Object o) => o is GameObject g ? g.transform : ((Component)o).transform;

        internal static void Doom(Object o, float delay)
        {
            if (!(o is null)) doomed.Add(new KeyValuePair<Object, double>(o, time + delay));
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g) KillObject(g);
            else if (o is Component c)
            {
                KillComponent(c, c.go.activeInHierarchy);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void KillObject(GameObject g)
        {
            bool on = g.activeInHierarchy;
            foreach (Transform child in g.transform.children.ToArray()) KillObject(child.gameObject);
            foreach (Component c in g.components.ToArray()) KillComponent(c, on);
            g.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
        }

        static void KillComponent(Component c, bool on)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour s)
            {
                StopRoutines(s);
                CancelInvokes(s);
                if (s.awoken && on && s.enabled) Send(s, "OnDisable", null);
                if (s.awoken) Send(s, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool fixedStep, dead;
            public double at;
            public int frame;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            object wait = r.body.Current;
            r.fixedStep = wait is WaitForFixedUpdate;
            // Only WaitForSeconds and WaitForFixedUpdate are told apart here, so any other yielded
            // value resumes after the next frame's Update. That includes the Coroutine from a
            // nested StartCoroutine and WaitForEndOfFrame. Unity instead waits for a nested
            // coroutine to finish, and resumes after WaitForEndOfFrame at the end of the same
            // frame.
            r.at = wait is WaitForSeconds w ? time + w.seconds : -1;
            r.frame = frame;
            return true;
        }

        static void Resume(Func<Routine, bool> due)
        {
            foreach (Routine r in routines.ToArray())
                if (!r.dead && due(r) && !Step(r)) r.dead = true;
            routines.RemoveAll(r => r.dead);
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines) if (r.owner == (object)owner) r.dead = true;
        }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, rate = rate });

        internal static void CancelInvokes(MonoBehaviour owner) => invokes.RemoveAll(i => i.owner == (object)owner);

        /// <summary>
        /// Instantiate: copies the object and its hierarchy with every component; references into
        /// the copy point at the copies, serializable values and arrays are copied, not shared.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = TransformOf(original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            suspend++;
            try
            {
                copy = Copy(source, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation;
                }
                foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            }
            finally { suspend--; }
            if (suspend == 0 && copy.activeInHierarchy) Activate(copy, true);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            Transform from = source.transform, to = g.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = g;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in from.children) Copy(child.gameObject, map).transform.SetParent(to, false);
            return g;
        }

        /// <summary>The fields a copy takes: all the stand-in's own, and the scripts' serialized ones.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsNotSerialized && (t.Assembly == typeof(Engine).Assembly || Serialized(f)))
                        f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Map(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(Map(item, map));
                    return list;
            }
            if (!value.GetType().IsClass) return value;
            object n = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, n, map);
            return n;
        }

        static bool Serialized(FieldInfo f) => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);

        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Serializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
            || (!t.IsGenericType && t.IsSerializable && t.Namespace?.StartsWith("System") != true);

        /// <summary>
        /// As Unity's serializer leaves a new script: null strings empty, arrays and lists empty,
        /// serializable class values new.
        /// </summary>
        internal static void Init(object o, int depth)
        {
            // Nested serializable values are filled in only to five levels deep, where Unity's
            // serializer goes down to ten.
            for (Type t = o.GetType(); t != null && t.Assembly != typeof(Engine).Assembly && depth < 5; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type type = f.FieldType;
                    if (!Serialized(f) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(type)) continue;
                    object value = type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type, true);
                    Init(value, depth + 1);
                    f.SetValue(o, value);
                }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        /// <summary>
        /// An axis never set through Engine.Axis reads as 0, and a set value comes back unsmoothed.
        /// In Unity, an axis that is not set up throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float v) ? v : 0;
        /// <summary>
        /// A button that was never pressed or defined gives false here, where Unity throws an
        /// ArgumentException for a button that is not set up.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => Engine.pressed.Contains(buttonName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Warnings go to standard output exactly as Log does, with no warning marking, unlike
        /// Unity, which logs them as warnings.
        /// </summary>
        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Quitting only sets QuitRequested, which ends Engine.Run's loop. Frames that the host
        /// calls through Frame still run, unlike a Unity player, which exits.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>Saves in one JSON file of key to value, read at first use and written on every change.</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, int> values;

        internal static void Open(string file)
        {
            path = file;
            values = null;
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                path = new[] { path, Environment.GetEnvironmentVariable("PLAYERPREFS"), "PlayerPrefs.json" }.First(p => !string.IsNullOrEmpty(p));
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
                return values;
            }
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every SetInt writes the whole file at once, and only int values are kept. Unity
            // instead holds changes in memory until PlayerPrefs.Save or quit.
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields fills public fields and public settable properties.
        /// It leaves private [SerializeField] fields at their defaults, unlike Unity's JsonUtility,
        /// which fills those fields and ignores properties.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame, when the scene's builder runs. An index that no
        /// builder has is logged as an error, and the current scene stays.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < Engine.Scenes.Count) Engine.nextScene = sceneBuildIndex;
            else Console.Error.WriteLine("Scene " + sceneBuildIndex + " couldn't be loaded: it is not in the build");
        }
        public static Scene GetActiveScene() => GetSceneByBuildIndex(Engine.activeScene);
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene { buildIndex = buildIndex };
    }
}
