// Engine stand-in: the frame loop (Start, Update, Invoke timers, coroutines, destroys, scene
// loads, in that order), calls by method name, time, screen, application, logging, PlayerPrefs
// kept in a file, Resources read from the Resources folder beside the assemblies, and scenes.
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The stand-in's loop, driven by the host: Reset, LoadScene, then Step once a frame.</summary>
    public static class Engine
    {
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static string pendingScene;

        public static string SceneFolder = Path.Combine(AppContext.BaseDirectory, "scenes");
        public static string ActiveScene = "";
        public static TextWriter Output = Console.Out;
        public static bool LogToConsole = true;
        /// <summary>Exceptions thrown by scripts, logged and passed over as the engine does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static bool HasQuit { get; private set; }
        internal static string dataPath;

        /// <summary>Forgets every object and starts a new run whose saved data lives in dataFolder.</summary>
        public static void Reset(string dataFolder)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            frame = 0;
            Errors.Clear();
            QuitRequested = HasQuit = false;
            ActiveScene = "";
            dataPath = dataFolder ?? Application.DefaultDataPath();
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Reload();
            Input.Reset();
            Resources.ClearCache();
        }

        public static void LoadScene(string name)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            ActiveScene = name;
            Loader.LoadScene(Path.Combine(SceneFolder, name + ".json"));
        }

        internal static void RequestScene(string name) => pendingScene = name;

        public static void Step()
        {
            frame++;
            Input.BeginFrame();
            foreach (var b in behaviours.ToArray())
                if (!b.started && !b.destroyed && b.awoken && b.createdFrame < frame && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update", null, false);
            foreach (var b in behaviours.ToArray())
                foreach (var inv in b.invocations.ToArray())
                {
                    if (b.destroyed || Time.time + 1e-4f < inv.time || !b.invocations.Contains(inv)) continue;
                    if (inv.repeat < 0) b.invocations.Remove(inv);
                    else inv.time += Math.Max(inv.repeat, Time.deltaTime);
                    Call(b, inv.method, null, false);
                }
            foreach (var c in coroutines.ToArray())
                if (Runs(c) && !c.atEndOfFrame && frame >= c.resumeFrame && Time.time + 1e-4f >= c.resumeTime) Advance(c);
            foreach (var c in coroutines.ToArray())
                if (Runs(c) && c.atEndOfFrame) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var pair in pendingDestroy.ToArray())
                if (pair.Value <= Time.time + 1e-4f)
                {
                    pendingDestroy.Remove(pair);
                    DestroyNow(pair.Key);
                }
            if (QuitRequested && !HasQuit) Quit();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static bool Runs(Coroutine c)
        {
            if (c.done) return false;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
            return !c.done;
        }

        internal static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { LogException(ex); more = false; }
            if (!more) { c.done = true; return; }
            c.atEndOfFrame = c.routine.Current is WaitForEndOfFrame;
            c.resumeFrame = frame + 1;
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        /// <summary>Runs OnApplicationQuit on every script and writes PlayerPrefs, as the engine does on exit.</summary>
        public static void Quit()
        {
            HasQuit = true;
            SendToAll("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        public static void SendToAll(string method, object arg, bool hasArg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.awoken) Call(b, method, arg, hasArg);
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed);

        /// <summary>Host side: the active objects, each root followed by its children.</summary>
        public static IEnumerable<GameObject> ActiveObjects() =>
            LiveObjects().Where(o => o.transform.parent == null).ToList().SelectMany(ActiveTree);

        static IEnumerable<GameObject> ActiveTree(GameObject go) =>
            go.activeSelf ? new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => ActiveTree(c.gameObject))) : Enumerable.Empty<GameObject>();

        public static string PathOf(GameObject go) => go.transform.Path();

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
        }

        internal static void RegisterComponent(Component c, bool awakeNow)
        {
            if (c is MonoBehaviour b)
            {
                b.createdFrame = frame;
                behaviours.Add(b);
            }
            if (awakeNow) AwakeComponent(c);
        }

        /// <summary>Makes newly built objects part of the running scene, then wakes the active ones.</summary>
        internal static void Activate(List<GameObject> created)
        {
            foreach (var go in created)
            {
                Register(go);
                foreach (var c in go.components) RegisterComponent(c, false);
            }
            foreach (var go in created)
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) AwakeComponent(c);
        }

        internal static void AwakeTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) AwakeComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
        }

        static void AwakeComponent(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            c.OnEngineAwake();
            if (c is MonoBehaviour) Call(c, "Awake", null, false);
        }

        internal static void ScheduleDestroy(Object obj, float delay) =>
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                DestroyComponent(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null, false);
            c.destroyed = true;
        }

        /// <summary>Calls a method by name, most-derived class first, with no parameter or with one.</summary>
        internal static bool Call(object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, hasArg);
            if (m == null) return false;
            if (IsEmpty(m)) return true;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    object value = hasArg ? arg : null;
                    if (value is string s && pt != typeof(string) && pt != typeof(object)) value = ConvertArgument(s, pt);
                    if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
                    args = new[] { value };
                }
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            catch (ArgumentException ex) { LogException(ex); }
            return true;
        }

        static object ConvertArgument(string s, Type t) =>
            t.IsEnum ? Enum.Parse(t, s) : System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);

        static readonly Dictionary<MethodInfo, bool> emptyBodyCache = new Dictionary<MethodInfo, bool>();
        static bool IsEmpty(MethodInfo m)
        {
            if (!emptyBodyCache.TryGetValue(m, out bool e))
                emptyBodyCache[m] = e = m.ReturnType == typeof(void) && m.GetMethodBody()?.GetILAsByteArray()?.Length <= 2;
            return e;
        }

        static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name, hasArg), out var found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[(type, name, hasArg)] = found;
        }

        internal static void LogException(Exception ex)
        {
            Errors.Add(ex);
            Debug.LogError(ex.ToString());
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            try { Assembly.Load("Game"); } catch (IOException) { }
            t = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .FirstOrDefault(x => x.Name == name && (typeof(Component).IsAssignableFrom(x) || typeof(ScriptableObject).IsAssignableFrom(x)));
            return types[name] = t ?? throw new InvalidOperationException("no component type " + name);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/60 s here, whatever the real time between Step calls, while Unity reports the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        /// <summary>
        /// Counted from frames instead of measured: after 120 Step calls this gives 2 seconds
        /// however long they took, while Unity's value follows elapsed play time.
        /// </summary>
        public static float time => Engine.frame / 60f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 and settable here, while Unity's Screen.width and Screen.height are
        /// read-only and report the actual display or window size.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate = 60;
        /// <summary>
        /// Always LinuxPlayer, unlike Unity, which reports the platform the player runs on;
        /// identifier and version below are likewise fixed strings instead of values from the
        /// build's player settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "game";
        public static string version => "1.0";

        /// <summary>From the environment variable PERSISTENT_DATA_PATH, else a folder under the user's home.</summary>
        public static string persistentDataPath => Engine.dataPath ??= DefaultDataPath();

        internal static string DefaultDataPath()
        {
            string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "block-puzzle");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Only sets a flag, and the quit happens at the end of the current Step, after that
        /// frame's scripts, coroutines and destroys have run, while a Unity player stops by itself
        /// and ignores the call in the editor.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// Writes a line to Engine.Output instead of opening the address in a browser as Unity
        /// does.
        /// </summary>
        public static void OpenURL(string url) => Engine.Output.WriteLine("open URL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message);
        public static void LogWarning(object message) => Write(message);
        public static void LogError(object message) => Write(message);
        /// <summary>
        /// Log, LogWarning and LogError all end here and write the bare message to standard error,
        /// and only when LogToConsole is set, while Unity records each with its log type and a
        /// stack trace.
        /// </summary>
        static void Write(object message)
        {
            if (Engine.LogToConsole) Console.Error.WriteLine(message);
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written by Save and at quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload() => values = null;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        public static string GetString(string key) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    /// <summary>Prefab/X is the template Resources/Prefab/X.json; a sprite path is a .png placeholder.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue(path, out var asset))
            {
                string file = Path.Combine(Root, path);
                if (File.Exists(file + ".json")) asset = Loader.LoadTemplate(file + ".json");
                else if (File.Exists(file + ".png")) asset = Sprite.FromPng(Path.GetFileName(path), file + ".png");
                cache[path] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
