// Stand-in for the Unity 4 engine: Transform, the hierarchy with local and world position,
// rotation and scale, and Find by relative path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        [SerializeField]
        Vector3 m_LocalPosition;
        [SerializeField]
        Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        Vector3 m_LocalScale = Vector3.one;

        internal Transform Root
        {
            get { return m_parent == null ? this : m_parent.Root; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == m_parent)
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_parent != null)
                m_parent.m_children.Remove(this);
            else
                Loop.RemoveRoot(gameObject);
            m_parent = newParent;
            if (newParent != null)
                newParent.m_children.Add(this);
            else if (!gameObject.m_isAsset)
                Loop.AddRoot(gameObject);
            if (newParent != null && !newParent.gameObject.m_isAsset)
                Loop.MakeSceneObject(gameObject, newParent.gameObject.m_dormant);
            // When worldPositionStays is true, this stub puts back only the world position and
            // rotation and leaves localScale as it was, so a move under a scaled parent changes
            // the object's world scale. Unity also adjusts the local scale so that the world scale
            // stays as close as it can.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Loop.OnActiveChanged(gameObject, wasActive);
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_children).GetEnumerator();
        }

        /// <summary>Relative path of child names, inactive children included.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform child in t.m_children)
                {
                    if (child.name == part && !child.m_destroyed)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        internal Vector3 LocalToParent(Vector3 p)
        {
            return m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = LocalToParent(p);
            return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 inParent = m_parent == null ? world : m_parent.InverseTransformPoint(world);
            Vector3 p = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        internal Vector3 LossyScale
        {
            get { return m_parent == null ? m_LocalScale : Vector3.Scale(m_parent.LossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_LocalPosition : m_parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_LocalRotation : m_parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0, 0, 1); }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0)
                rotation = Quaternion.LookRotation(dir);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        /// <summary>In the object's own axes, as Unity's default Space.Self.</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }
    }
}
