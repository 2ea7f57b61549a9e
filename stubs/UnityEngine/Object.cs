// Stand-in for the Unity 4 engine (UnityEngine.dll): the object model's base, with Unity's "fake
// null" (a destroyed object compares equal to null), Destroy at the end of the frame and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = 13,
    }

    public class Object
    {
        static int s_nextInstanceID;
        readonly int m_instanceID = ++s_nextInstanceID;
        string m_name = string.Empty;
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_instanceID;
        }

        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            // As the engine: two destroyed objects are equal, so a destroyed object equals itself.
            Object o = other as Object;
            if ((object)o == null && other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_instanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                Loop.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here, so any object is destroyed, whereas Unity refuses
        /// to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsNull(obj))
                Loop.DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (c != null)
                go = c.gameObject;
            if (go != null)
                go.transform.Root.gameObject.m_dontDestroyOnLoad = true;
        }

        /// <summary>
        /// Only components on active game objects are collected here, so asking for GameObject
        /// gives an empty array, whereas Unity also finds the game objects themselves.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Loop.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_components)
                {
                    T t = c as T;
                    if (t != null)
                        found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        /// <summary>A copy of a plain asset (material, texture, clip); game objects go through Cloner.</summary>
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            typeof(Object).GetField("m_instanceID", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, ++s_nextInstanceID);
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
    }
}
