// Stand-in for the Unity 4 engine: Instantiate. A game object is copied with its children and
// components; fields the engine would serialize (public or [SerializeField], not delegates) are
// copied, and references to objects inside the copied hierarchy point at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
                return original.CloneAsset();

            Dictionary<object, object> map = new Dictionary<object, object>();
            Loop.s_sceneBuild++;
            GameObject copy;
            try
            {
                copy = CopyObject(source, null, map);
                copy.name = source.name + "(Clone)";
            }
            finally
            {
                Loop.s_sceneBuild--;
            }
            foreach (KeyValuePair<object, object> kv in map)
            {
                if (kv.Key is Component)
                    CopyFields(kv.Key, kv.Value, map);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            else
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            foreach (GameObject go in Loop.Walk(copy))
                go.m_dormant = Loop.s_sceneBuild > 0;
            if (Loop.s_sceneBuild == 0)
                Loop.Awaken(copy);
            return component != null ? (Object)map[component] : copy;
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.m_activeSelf = source.m_activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                Loop.RemoveRoot(copy);
                copy.transform.m_parent = parent;
                parent.m_children.Add(copy.transform);
            }
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_children)
                CopyObject(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
                        continue;
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    object value;
                    if (TryCopyValue(f.GetValue(from), f.FieldType, map, out value))
                        f.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// The engine's serializer keeps no null string, array or list: a copy gets an empty one.
        /// </summary>
        static bool TryCopyValue(object value, Type type, Dictionary<object, object> map, out object result)
        {
            if (value == null && type == typeof(string))
                value = string.Empty;
            else if (value == null && type.IsArray)
                value = Array.CreateInstance(type.GetElementType(), 0);
            else if (value == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                value = Activator.CreateInstance(type);
            result = value;
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType)
                return true;
            Object o = value as Object;
            if (o != null)
            {
                object mapped;
                if (map.TryGetValue(o, out mapped))
                    result = mapped;
                return true;
            }
            if (type.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object item;
                    TryCopyValue(src.GetValue(i), type.GetElementType(), map, out item);
                    dst.SetValue(item, i);
                }
                result = dst;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(type);
                foreach (object item in src)
                {
                    object copy;
                    TryCopyValue(item, type.GetGenericArguments()[0], map, out copy);
                    dst.Add(copy);
                }
                result = dst;
                return true;
            }
            // A field whose type is a [Serializable] class keeps the original's instance in this
            // stub, so the copy and the original share it. Unity's serializer instead copies such
            // a value field by field into a new instance.
            return (type.Attributes & TypeAttributes.Serializable) != 0;
        }
    }
}
