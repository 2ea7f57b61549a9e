// Stand-in for the Unity 4 engine: Time, yield instructions, async operations, Application,
// Screen, SystemInfo, Debug, PlayerPrefs, Input and the attributes scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;

        static Time()
        {
            fixedDeltaTime = 0.02f;
        }

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>The fixed step of the project's time settings; the time scale doesn't change it.</summary>
        public static float fixedDeltaTime { get; private set; }
        /// <summary>
        /// Equals time here; in Unity it advances in steps of fixedDeltaTime.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            realtimeSinceStartup += unscaled;
            deltaTime = unscaled * s_timeScale;
            time += deltaTime;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
        internal bool m_done;
        internal object m_wait;
        internal int m_yieldFrame;
        internal bool m_waitingEndOfFrame;
        internal bool m_yieldInEndOfFrame;
        internal float m_resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone = true;
        internal float m_progress = 1f;
        internal string m_sceneName;

        public bool isDone { get { return m_isDone; } }
        public float progress { get { return m_progress; } }
        public bool allowSceneActivation { get; set; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        internal static string s_loadedLevelName = string.Empty;
        static LogCallback s_logCallback;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsPath; } }
        /// <summary>
        /// Always true; in Unity it is false while the editor is not in play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get { return s_loadedLevelName; } }
        public static int targetFrameRate { get; set; }

        /// <summary>The level changes at the end of the frame: everything not kept is destroyed.</summary>
        public static void LoadLevel(string name)
        {
            Loop.LoadLevel(name);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Loop.LoadLevelAdditiveAsync(levelName);
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
        }

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            if (s_logCallback != null)
                s_logCallback(condition, stackTrace, type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 960 by 640 screen; Unity reports the real window size.
        /// </summary>
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
        public static string graphicsDeviceName { get { return "none"; } }
        public static int graphicsDeviceID { get { return 0; } }
        /// <summary>
        /// Fixed values here, as are the graphics name and ID above; Unity reports the device's
        /// own.
        /// </summary>
        public static int systemMemorySize { get { return 1024; } }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        static void Write(string message, LogType type)
        {
            if (EngineHost.EchoLog)
                Console.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + message);
            EngineHost.RaiseLogged(message, type);
            // Callbacks get an empty stack trace, where Unity passes the trace of the log call.
            Application.CallLogCallback(message, string.Empty, type);
        }

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString(), LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message == null ? "Null" : message.ToString(), LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message == null ? "Null" : message.ToString(), LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.ToString(), LogType.Exception);
        }
    }

    /// <summary>Kept in PlayerPrefs.txt under the persistent data folder, one key a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_file;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_values == null || s_file != file)
                {
                    s_file = file;
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                s_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static string GetString(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            // Each set rewrites the whole file at once; Unity keeps changes in memory until Save
            // or quit.
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
                lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllLines(s_file, lines);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    /// <summary>Mouse and keys as the host sets them; "Down" and "Up" last one frame.</summary>
    public static class Input
    {
        internal static readonly bool[] s_mouseNext = new bool[3];
        static readonly bool[] s_mouse = new bool[3];
        static readonly bool[] s_mousePrev = new bool[3];
        internal static readonly Dictionary<KeyCode, bool> s_keysNext = new Dictionary<KeyCode, bool>();
        static readonly Dictionary<KeyCode, bool> s_keys = new Dictionary<KeyCode, bool>();
        static readonly Dictionary<KeyCode, bool> s_keysPrev = new Dictionary<KeyCode, bool>();
        internal static Vector3 s_mousePosition;
        static Vector3 s_mousePositionPrev;
        internal static bool s_mouseMoved;

        internal static void BeginFrame()
        {
            s_mouseMoved = s_mousePosition != s_mousePositionPrev;
            s_mousePositionPrev = s_mousePosition;
            for (int i = 0; i < 3; i++)
            {
                s_mousePrev[i] = s_mouse[i];
                s_mouse[i] = s_mouseNext[i];
            }
            s_keysPrev.Clear();
            foreach (KeyValuePair<KeyCode, bool> kv in s_keys)
                s_keysPrev[kv.Key] = kv.Value;
            foreach (KeyValuePair<KeyCode, bool> kv in s_keysNext)
                s_keys[kv.Key] = kv.Value;
        }

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get { return s_mousePosition; } }
        /// <summary>
        /// Always 0, so no touch is ever reported, unlike Unity on a touch screen.
        /// </summary>
        public static int touchCount { get { return 0; } }

        /// <summary>
        /// Any index gives the mouse position; Unity throws for an index outside the current
        /// touches.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            Touch t = new Touch();
            t.position = s_mousePosition;
            return t;
        }

        public static bool GetMouseButton(int button) { return s_mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return s_mouse[button] && !s_mousePrev[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_mouse[button] && s_mousePrev[button]; }

        static bool Held(Dictionary<KeyCode, bool> keys, KeyCode key)
        {
            bool v;
            return keys.TryGetValue(key, out v) && v;
        }

        public static bool GetKey(KeyCode key) { return Held(s_keys, key); }
        public static bool GetKeyUp(KeyCode key) { return !Held(s_keys, key) && Held(s_keysPrev, key); }

        /// <summary>By key name; only the keys of KeyCode can be held.</summary>
        public static bool GetKeyDown(string name)
        {
            KeyCode key;
            // An unknown name gives false here; Unity throws an ArgumentException for a key name
            // it doesn't know.
            if (!Enum.TryParse(name, true, out key))
                return false;
            return Held(s_keys, key) && !Held(s_keysPrev, key);
        }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string name)
        {
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
