// Stand-in for Unity's runtime services: coroutines and yield instructions, Time, Debug, PlayerPrefs,
// Application, SystemInfo, QualitySettings, Screen, Resources, SceneManager, and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeAt;
        internal bool finished;
        internal int lastStep = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.finished;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            lastStep = Time.frameCount;
            while (!finished)
            {
                if (stack.Count == 0) { Finish(); return; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (finished) return;
                if (!moved) { stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = cur;
                if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (cur is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
        }

        void Finish()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            // frameCount goes on counting, so input recorded for an old frame never matches a new one.
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        /// <summary>A release build.</summary>
        public static bool isDebugBuild => false;
        /// <summary>Where log lines go; standard output unless the host points it elsewhere.</summary>
        public static Action<string> Output = s => Console.WriteLine(s);
        public static void Log(object message) => Output("[log] " + message);
        public static void LogError(object message) => Output("[error] " + message);
        public static void LogException(Exception e) => Output("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    /// <summary>Kept in a file in persistentDataPath, so the values outlast a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        internal static void Reload() { values = null; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }

        /// <summary>
        /// Every set or delete writes the whole file at once. Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }
        public static void SetString(string key, string v) => Set(key, "s" + v);
        public static void SetInt(string key, int v) => Set(key, "i" + v);
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) && v[0] == 's' ? v.Substring(1) : def;
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : def;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Application
    {
        /// <summary>Taken from the environment variable GAME_DATA_DIR when set; else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// This is always true, whereas Unity gives false outside play mode in the editor.
        /// </summary>
        public static bool isPlaying => true;
        public static string identifier => "com.vallatra.game";
        internal static bool quitting;
        /// <summary>
        /// No browser is opened; the URL only becomes a log line.
        /// </summary>
        public static void OpenURL(string url) => Debug.Output("[url] " + url);
        /// <summary>Sends OnApplicationQuit to every live object, then marks the program as ending.</summary>
        public static void Quit()
        {
            // Besides the OnApplicationQuit messages, only the flag is set and the program keeps
            // running. Unity's player shuts down.
            if (quitting) return;
            quitting = true;
            foreach (var mb in EngineHost.FindObjects(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToList())
                Messages.Invoke(mb, "OnApplicationQuit", null);
        }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed values, unlike Unity, which reports the real device.
        /// </summary>
        public static string deviceModel => "Stand-in Phone";
        public static string deviceName => "stand-in";
        public static DeviceType deviceType => DeviceType.Handheld;
    }

    public static class QualitySettings
    {
        public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int level = names.Length - 1;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080, while Unity reports the actual window or
        /// display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>Loads a text file from the Resources folder beside the program (any extension).</summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// The type argument is ignored, and the first file whose name matches with any extension
        /// comes back as a TextAsset. Unity loads assets of the requested type from the built
        /// Resources folders.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        /// <summary>The engine's own assets (the builtin font): a plain object of that type.</summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(path);
            return o;
        }
    }

    // ---- inspector attributes ---------------------------------------------------------------------

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    /// <summary>
    /// These attributes drop their constructor arguments. Unity's versions keep them in public
    /// fields, such as a header's text or a range's min and max.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static string pendingName;
        static AsyncOperation pending;

        /// <summary>Loads over a few frames: progress climbs to 0.9, then the old scene goes and the new one is built.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingName = sceneName;
            pending = new AsyncOperation();
            Debug.Output("[scene] loading " + sceneName);
            return pending;
        }

        internal static void Advance()
        {
            if (pending == null) return;
            // Each Advance raises progress by 0.3, so it goes 0, 0.3, 0.6, 0.9, and the next call
            // swaps the scene. A load always takes four Advance calls after the request, not real
            // loading time.
            if (pending.progress < 0.9f) { pending.progress = Mathf.Min(0.9f, pending.progress + 0.3f); return; }
            var op = pending; var name = pendingName;
            pending = null; pendingName = null;
            EngineHost.LoadScene(name);
            op.progress = 1; op.isDone = true;
        }

        internal static void Reset() { pending = null; pendingName = null; }
    }
}
