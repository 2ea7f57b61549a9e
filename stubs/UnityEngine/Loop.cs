// Stand-in for the Unity 4 engine: the player loop. Messages by method name (Awake, OnEnable,
// Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy), coroutines, Invoke,
// Destroy at the end of the frame, scene loads, and OnRenderImage for the image effects of each
// camera (nothing is drawn). The host calls EngineHost.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Loop
    {
        internal static int s_assetBuild;
        internal static int s_sceneBuild;
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly List<AsyncOperation> s_pendingLoads = new List<AsyncOperation>();
        static string s_levelToLoad;
        internal static bool s_inEndOfFrame;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go))
                s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                foreach (GameObject go in Walk(root))
                {
                    if (!go.m_destroyed)
                        yield return go;
                }
            }
        }

        internal static List<GameObject> Walk(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.gameObject);
                for (int i = t.m_children.Count - 1; i >= 0; i--)
                    stack.Push(t.m_children[i]);
            }
            return list;
        }

        /// <summary>An asset or dormant object moved under a scene object becomes part of the scene.</summary>
        internal static void MakeSceneObject(GameObject root, bool dormant)
        {
            bool wake = false;
            foreach (GameObject go in Walk(root))
            {
                if (go.m_isAsset || (go.m_dormant && !dormant))
                {
                    go.m_isAsset = false;
                    go.m_dormant = dormant;
                    wake = !dormant;
                }
            }
            if (wake)
                Awaken(root);
        }

        internal static void Awaken(GameObject root)
        {
            foreach (GameObject go in Walk(root))
            {
                if (!go.IsLive || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components.ToArray())
                    Awaken(c);
            }
        }

        /// <summary>Awake once, then OnEnable for an enabled behaviour, when its object is active.</summary>
        internal static void Awaken(Component c)
        {
            if (c.m_destroyed || !c.m_gameObject.IsLive || !c.m_gameObject.activeInHierarchy)
                return;
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                s_components.Add(c);
                Call(c, "Awake");
                if (c.m_destroyed)
                    return;
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabled && !c.m_onEnableCalled && c.m_gameObject.activeInHierarchy)
            {
                c.m_onEnableCalled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!go.IsLive || wasActive == isActive)
                return;
            if (isActive)
            {
                Awaken(go);
                return;
            }
            foreach (GameObject child in Walk(go))
            {
                foreach (Component c in child.m_components.ToArray())
                    Disable(c);
            }
        }

        /// <summary>OnDisable for a component that had OnEnable, and its coroutines stop.</summary>
        static void Disable(Component c)
        {
            if (c.m_onEnableCalled)
            {
                c.m_onEnableCalled = false;
                Call(c, "OnDisable");
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                StopCoroutines(mb);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.m_gameObject.IsLive || !b.m_gameObject.activeInHierarchy || b.m_destroyed)
                return;
            if (b.enabled)
                Awaken(b);
            else if (b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        // ---- messages by name ----

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            s_methods[key] = found;
            return found;
        }

        internal static void Call(Component c, string name)
        {
            CallWithArgument(c, name, null);
        }

        /// <summary>Calls the named method with no argument, or with value as its one argument.</summary>
        internal static object CallWithArgument(Component c, string name, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { value };
            if (ps.Length == 1 && value == null && ps[0].ParameterType.IsValueType)
                args[0] = Activator.CreateInstance(ps[0].ParameterType);
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // ---- frame ----

        internal static List<T> Running<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in s_components)
            {
                T t = c as T;
                if (t != null && t.IsRunning)
                    list.Add(t);
            }
            return list;
        }

        static List<Component> Running()
        {
            s_components.RemoveAll(c => c.m_destroyed);
            return new List<Component>(s_components);
        }

        internal static void Frame()
        {
            foreach (Component c in Running())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_started && mb.IsRunning)
                {
                    mb.m_started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame in this stub, whatever
            // deltaTime is. Unity runs them zero or more times a frame to keep a fixed timestep.
            CallAll("FixedUpdate");
            Physics.Step();
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            Animation.StepAll();
            CallAll("LateUpdate");
            RenderCameras();
            CallAll("OnGUI");
            s_inEndOfFrame = true;
            RunCoroutines(true);
            s_inEndOfFrame = false;
            // In this stub, destroyed objects are removed only after rendering, OnGUI and
            // end-of-frame coroutines. Unity removes them after the Update loop and before
            // rendering.
            RunDestroys();
            RunLevelLoads();
        }

        /// <summary>
        /// Nothing is drawn; each enabled camera hands its (empty) image to the image effects on
        /// its object, as the engine calls OnRenderImage after rendering.
        /// </summary>
        static void RenderCameras()
        {
            foreach (Camera camera in Running<Camera>())
            {
                foreach (Component c in camera.gameObject.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    MethodInfo m = mb != null && mb.IsRunning ? mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                    if (m == null || m.GetParameters().Length != 2)
                        continue;
                    try
                    {
                        // Both images are null in this stub. Unity passes the camera's rendered
                        // source and a destination texture.
                        m.Invoke(mb, new object[] { null, null });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (Component c in Running())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_started && mb.IsRunning)
                    Call(mb, message);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_owner == owner)
                    Finish(co, false);
            }
        }

        static void Step(Coroutine co)
        {
            if (co.m_done)
                return;
            bool more;
            try
            {
                more = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(co, true);
                return;
            }
            object y = co.m_routine.Current;
            co.m_wait = y;
            co.m_yieldFrame = Time.frameCount;
            co.m_waitingEndOfFrame = y is WaitForEndOfFrame;
            co.m_yieldInEndOfFrame = s_inEndOfFrame;
            WaitForSeconds wfs = y as WaitForSeconds;
            if (wfs != null)
                co.m_resumeTime = Time.time + wfs.m_Seconds;
            Coroutine child = y as Coroutine;
            if (child != null && !child.m_done)
                child.m_waiters.Add(co);
        }

        static void Finish(Coroutine co, bool resumeWaiters)
        {
            if (co.m_done)
                return;
            co.m_done = true;
            s_coroutines.Remove(co);
            foreach (Coroutine waiter in co.m_waiters.ToArray())
            {
                if (resumeWaiters && waiter.m_wait == co)
                    Step(waiter);
            }
            co.m_waiters.Clear();
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_waitingEndOfFrame != endOfFrame)
                return false;
            if (endOfFrame)
                return !(co.m_yieldInEndOfFrame && co.m_yieldFrame == Time.frameCount);
            object y = co.m_wait;
            Coroutine child = y as Coroutine;
            if (child != null)
                return child.m_done && co.m_yieldFrame < Time.frameCount;
            if (y is WaitForSeconds)
                return Time.time >= co.m_resumeTime;
            WWW www = y as WWW;
            if (www != null)
                return www.isDone;
            AsyncOperation op = y as AsyncOperation;
            if (op != null)
                return op.isDone;
            return co.m_yieldFrame < Time.frameCount;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                    continue;
                if (Object.IsNull(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy)
                {
                    Finish(co, false);
                    continue;
                }
                if (Ready(co, endOfFrame))
                    Step(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.method = method;
            e.time = Time.time + delay;
            s_invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(e => e.owner == (object)owner && e.method == method);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(e => e.owner == (object)owner && e.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (Object.IsNull(e.owner))
                {
                    s_invokes.Remove(e);
                    continue;
                }
                if (Time.time >= e.time && s_invokes.Remove(e))
                    Call(e.owner, e.method);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> kv in s_destroyQueue.ToArray())
            {
                if (kv.Value <= Time.time)
                {
                    s_destroyQueue.Remove(kv);
                    DestroyNow(kv.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                List<GameObject> all = Walk(go);
                foreach (GameObject g in all)
                {
                    foreach (Component comp in g.m_components.ToArray())
                        DestroyComponent(comp);
                }
                foreach (GameObject g in all)
                    g.m_destroyed = true;
                Transform parent = go.m_transform.m_parent;
                if (parent != null)
                    parent.m_children.Remove(go.m_transform);
                else
                    RemoveRoot(go);
            }
            else if (c != null)
            {
                // This stub silently ignores a Transform. Unity logs an error instead of
                // destroying it.
                if (c is Transform)
                    return;
                DestroyComponent(c);
                c.m_gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed)
                return;
            Disable(c);
            if (c.m_awoken)
                Call(c, "OnDestroy");
            c.m_destroyed = true;
        }

        // ---- scenes ----

        internal static void LoadLevel(string name)
        {
            s_levelToLoad = name;
        }

        internal static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            op.m_sceneName = name;
            s_pendingLoads.Add(op);
            return op;
        }

        static void RunLevelLoads()
        {
            if (s_levelToLoad != null)
            {
                string name = s_levelToLoad;
                s_levelToLoad = null;
                foreach (GameObject root in s_roots.ToArray())
                {
                    if (!root.m_dontDestroyOnLoad)
                        DestroyNow(root);
                }
                BuildScene(name);
            }
            foreach (AsyncOperation op in s_pendingLoads.ToArray())
            {
                s_pendingLoads.Remove(op);
                BuildScene(op.m_sceneName);
                op.m_progress = 1f;
                op.m_isDone = true;
            }
        }

        /// <summary>
        /// All objects of the scene are made first, then each gets Awake and OnEnable, as when the
        /// engine loads a scene file.
        /// </summary>
        internal static void BuildScene(string name)
        {
            Application.s_loadedLevelName = name;
            Action build;
            if (!EngineHost.s_scenes.TryGetValue(name, out build))
                return;
            BuildAndWake(build);
        }

        internal static void BuildAndWake(Action build)
        {
            int before = s_roots.Count;
            s_sceneBuild++;
            try
            {
                build();
            }
            finally
            {
                s_sceneBuild--;
            }
            List<GameObject> made = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray())
            {
                foreach (GameObject go in Walk(root))
                {
                    if (go.m_dormant)
                    {
                        go.m_dormant = false;
                        made.Add(go);
                    }
                }
            }
            foreach (GameObject go in made)
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components.ToArray())
                        Awaken(c);
                }
            }
        }
    }
}
