// Stand-in for the Unity 4 engine: the part the host program (stubs/Player) and the tests call. It
// holds what the engine reads from the device and the build (folders, platform, input, the scenes
// and prefabs the project's art would supply) and runs the player loop one frame at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        /// <summary>The project's Resources folder (Resources.Load reads files below it).</summary>
        public static string ResourcesPath = string.Empty;
        public static string StreamingAssetsPath = string.Empty;
        public static string PersistentDataPath = string.Empty;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set by Application.Quit; the host stops its loop.</summary>
        public static bool QuitRequested;
        /// <summary>Every log line is also written to the console.</summary>
        public static bool EchoLog = true;
        /// <summary>Every log line with its type, for the host and the tests.</summary>
        public static event Action<string, LogType> Logged;

        internal static void RaiseLogged(string message, LogType type)
        {
            if (Logged != null)
                Logged(message, type);
        }

        /// <summary>One frame of the player loop; deltaTime is unscaled seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            Loop.Frame();
        }

        /// <summary>
        /// Builds a prefab, as the project's art would hold it: objects made inside build are
        /// assets (no messages) until instantiated. Resources.Load and asset bundles find it by name.
        /// </summary>
        public static GameObject RegisterPrefab(string name, Action<GameObject> build)
        {
            Loop.s_assetBuild++;
            GameObject root;
            try
            {
                root = new GameObject(name.Substring(name.LastIndexOf('/') + 1));
                build(root);
            }
            finally
            {
                Loop.s_assetBuild--;
            }
            s_prefabs[name] = root;
            return root;
        }

        /// <summary>The objects a scene of this name holds; Application.LoadLevel builds them.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        /// <summary>Loads the first scene, as the engine does at start.</summary>
        public static void LoadFirstScene(string name)
        {
            Loop.BuildScene(name);
        }

        public static void SetMouseButton(int button, bool held)
        {
            Input.s_mouseNext[button] = held;
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.s_mousePosition = position;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            Input.s_keysNext[key] = held;
        }

        /// <summary>Sets the physics collision matrix, as the project's settings would.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            Physics.s_ignored.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }
    }
}
