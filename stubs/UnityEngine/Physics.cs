// Stand-in for the Unity 4 engine: plain physics. Colliders are boxes in world space; each frame
// new overlaps send OnTriggerEnter (one of the pair a trigger) or OnCollisionEnter, when one of the
// pair has a Rigidbody; rays are tested against the same boxes. Nothing moves by physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic,
    }

    public sealed class Rigidbody : Component
    {
        /// <summary>
        /// Defaults to false in this stub, whereas Unity's Rigidbody starts with gravity on.
        /// </summary>
        public bool useGravity { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
    }

    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        [SerializeField]
        bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        internal void WorldBounds(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 half = LocalSize * 0.5f;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = LocalCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 w = t.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
        }

        internal Rigidbody AttachedBody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center;
        [SerializeField]
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 LocalSize { get { return m_Size; } }
    }

    public sealed class SphereCollider : Collider
    {
        [SerializeField]
        float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        /// <summary>
        /// The sphere is tested as a cube whose side is twice the radius, centred on the object,
        /// whereas Unity tests a true sphere and lets its center be offset.
        /// </summary>
        internal override Vector3 LocalSize { get { return Vector3.one * (m_Radius * 2); } }
    }

    /// <summary>Stands for its mesh's box: the unit box of the object's scale (Unity's plane is 10 by 10).</summary>
    public sealed class MeshCollider : Collider
    {
        internal override Vector3 LocalSize { get { return new Vector3(10, 0.01f, 10); } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public sealed class Collision
    {
        internal GameObject m_gameObject;
        internal ContactPoint[] m_contacts;

        public GameObject gameObject { get { return m_gameObject; } }
        public ContactPoint[] contacts { get { return m_contacts; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>A layer named in the project's settings; a new name takes the next free layer.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = s_names.IndexOf(layerName);
            if (i >= 0)
                return i;
            if (s_names.Count >= 32)
                return -1;
            s_names.Add(layerName);
            return s_names.Count - 1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<int> s_ignored = new HashSet<int>();
        static HashSet<long> s_touching = new HashSet<long>();

        static bool Collides(int a, int b)
        {
            return !s_ignored.Contains(Math.Min(a, b) * 32 + Math.Max(a, b));
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.WorldBounds(out amin, out amax);
            b.WorldBounds(out bmin, out bmax);
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        static List<Collider> Active()
        {
            return Loop.Running<Collider>().FindAll(c => c.enabled);
        }

        internal static void Step()
        {
            List<Collider> all = Active();
            HashSet<long> touching = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.AttachedBody, rb = b.AttachedBody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb))
                        continue;
                    if (!Collides(a.gameObject.layer, b.gameObject.layer) || !Overlap(a, b))
                        continue;
                    long key = ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
                    touching.Add(key);
                    if (!s_touching.Contains(key))
                        entered.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }
            s_touching = touching;
            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                Collider a = pair.Key, b = pair.Value;
                if (a.m_destroyed || b.m_destroyed)
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessageToComponents("OnTriggerEnter", b);
                    if (!b.m_destroyed && !a.m_destroyed)
                        b.gameObject.SendMessageToComponents("OnTriggerEnter", a);
                }
                else
                {
                    // The single contact point is the midpoint of the two transforms' positions,
                    // not a point on the touching surfaces as Unity reports.
                    Vector3 point = (a.transform.position + b.transform.position) * 0.5f;
                    a.gameObject.SendMessageToComponents("OnCollisionEnter", MakeCollision(b.gameObject, point));
                    if (!b.m_destroyed)
                        b.gameObject.SendMessageToComponents("OnCollisionEnter", MakeCollision(a.gameObject, point));
                }
            }
        }

        static Collision MakeCollision(GameObject other, Vector3 point)
        {
            Collision c = new Collision();
            c.m_gameObject = other;
            ContactPoint contact = new ContactPoint();
            contact.point = point;
            c.m_contacts = new ContactPoint[] { contact };
            return c;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            // A mask of -1 includes the Ignore Raycast layer, which Unity's default raycast mask
            // leaves out.
            return RaycastAll(ray, float.PositiveInfinity, -1);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return RaycastAll(ray, distance, -1);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float d;
                if (Intersect(ray, c, out d) && d <= distance)
                {
                    RaycastHit hit = new RaycastHit();
                    hit.collider = c;
                    hit.distance = d;
                    hit.point = ray.origin + ray.direction * d;
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        static bool Intersect(Ray ray, Collider c, out float distance)
        {
            Vector3 min, max;
            c.WorldBounds(out min, out max);
            // Starting tmin at 0 reports a ray that begins inside a box as a hit at distance 0,
            // whereas Unity's raycasts do not detect a collider that contains the ray's origin.
            float tmin = 0, tmax = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            distance = tmin;
            return tmin <= tmax;
        }
    }
}
