// Stand-in for the Unity 4 engine: Component, Behaviour and MonoBehaviour (Invoke, coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_onEnableCalled;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.m_transform; }
        }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set
            {
                if (m_gameObject != null)
                    m_gameObject.name = value;
                else
                    base.name = value;
            }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type t, bool includeInactive)
        {
            System.Collections.Generic.List<Component> list = new System.Collections.Generic.List<Component>();
            m_gameObject.CollectInChildren(t, includeInactive, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() where T : Component
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return m_gameObject.GetComponents<T>();
        }

        /// <summary>Whether messages reach this component now (Behaviour also checks enabled).</summary>
        internal virtual bool IsRunning
        {
            get { return !m_destroyed && m_gameObject.IsLive && m_gameObject.activeInHierarchy; }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Loop.OnEnabledChanged(this);
            }
        }

        internal override bool IsRunning
        {
            get { return m_Enabled && base.IsRunning; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Loop.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Loop.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            Loop.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Loop.IsInvoking(this, methodName);
        }
    }
}
