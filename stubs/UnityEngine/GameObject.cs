// Stand-in for the Unity 4 engine: GameObject, its components, active state, tags, layers and
// lookup by name, path and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        /// <summary>A prefab or other asset: not in the scene, no messages, not found by Find.</summary>
        internal bool m_isAsset;
        /// <summary>Made while a scene is being built: its messages wait until the build is over.</summary>
        internal bool m_dormant;
        string m_tag = "Untagged";

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = Loop.s_assetBuild > 0;
            m_dormant = Loop.s_sceneBuild > 0;
            m_transform = new Transform();
            AttachComponent(m_transform);
            if (!m_isAsset)
                Loop.AddRoot(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public int layer { get; set; }

        public string tag
        {
            get { return m_tag; }
            // This stub accepts any string. Unity throws when the tag is not defined in the
            // project's tag list.
            set { m_tag = value; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_destroyed)
                    return false;
                Transform parent = m_transform.m_parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Live in the scene: messages reach its components.</summary>
        internal bool IsLive
        {
            get { return !m_isAsset && !m_dormant && !m_destroyed; }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Loop.OnActiveChanged(this, was);
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // This stub adds only the first type a RequireComponent names. Unity also adds the
                // second and third types the attribute can name.
                Type required = ((RequireComponent)a).m_Type0;
                if (required != null && GetComponent(required) == null)
                    AddComponent(required);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (IsLive)
                Loop.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        /// <summary>By class name, as Unity does for scripts; also finds classes of other assemblies.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c.GetType().Name == type)
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T)
                    list.Add((T)c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : null;
        }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list);
            return list.ConvertAll(c => (T)c).ToArray();
        }

        internal void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    list.Add(c);
            }
            foreach (Transform child in m_transform.m_children)
                child.gameObject.CollectInChildren(type, includeInactive, list);
        }

        /// <summary>
        /// The body is empty in this stub, so nothing is sampled. Unity sets the object's animated
        /// properties to the clip's values at that time.
        /// </summary>
        public void SampleAnimation(AnimationClip animation, float time)
        {
        }

        /// <summary>Calls the named method on every script of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // This stub silently drops a message that no script receives. Unity's default
            // SendMessage logs an error when there is no receiver.
            SendMessageToComponents(methodName, value);
        }

        internal void SendMessageToComponents(string methodName, object value)
        {
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed)
                    Loop.CallWithArgument(mb, methodName, value);
            }
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // This stub adds only a renderer and a collider, with no MeshFilter or mesh. Spheres,
            // capsules and cylinders get a BoxCollider here, where Unity gives them sphere and
            // capsule colliders.
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Plane || type == PrimitiveType.Quad)
                go.AddComponent<MeshCollider>();
            else
                go.AddComponent<BoxCollider>();
            return go;
        }

        /// <summary>
        /// Active objects only. A name with '/' is a path: the last part names the object and the
        /// parts before it name its parents; a leading '/' starts at a root.
        /// </summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Loop.AllSceneObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                    continue;
                Transform t = go.m_transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!fromRoot || t.m_parent == null))
                    return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Loop.AllSceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                    list.Add(go);
            }
            return list.ToArray();
        }
    }
}
