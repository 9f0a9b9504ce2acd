// Stand-in for the Unity engine's physics (UnityEngine): Physics.Raycast against the enabled box and
// sphere colliders of active objects, OnTriggerEnter/Stay/Exit for overlapping trigger colliders,
// Collider/BoxCollider/SphereCollider, Rigidbody (AddForce changes its velocity; each fixed step a body that
// is not kinematic moves by its velocity, slowed by its drag; no gravity, no collisions) and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        // Unity's built-in layers, then the project's own layers (the names the code uses) from 8 on.
        static readonly string[] s_LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "GUI", "GUI3D", "Terrain", "Creep", "Tower" };

        /// <summary>The layer number of the name (-1 when there is no such layer).</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(s_LayerNames, layerName);
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.m_Mask = intVal;
            return m;
        }
    }

    public class Collider : Component
    {
        internal bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>The world-space box around the collider.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Distance along the ray (direction normalized) to the surface, or -1 when missed.</summary>
        internal virtual float Intersect(Ray ray)
        {
            return -1.0f;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float d = Intersect(ray);
            if (d < 0.0f || d > distance) return false;
            hitInfo.m_Collider = this;
            hitInfo.distance = d;
            hitInfo.point = ray.GetPoint(d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 e = size * 0.5f;
                Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    b.Encapsulate(t.TransformPoint(corner));
                }
                return b;
            }
        }

        internal override float Intersect(Ray ray)
        {
            Transform t = transform;
            // the ray in the box's own space (scale included), where the box is axis aligned
            Vector3 o = t.InverseTransformPoint(ray.origin) - center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - t.InverseTransformPoint(ray.origin);
            Vector3 e = size * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-12f)
                {
                    if (o[axis] < -e[axis] || o[axis] > e[axis]) return -1.0f;
                    continue;
                }
                float t1 = (-e[axis] - o[axis]) / d[axis];
                float t2 = (e[axis] - o[axis]) / d[axis];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) tMin = t1;
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return -1.0f;
            }
            if (tMin < 0.0f) return -1.0f; // starts inside or behind
            return tMin;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        public override Bounds bounds
        {
            get { float r = WorldRadius(); return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2.0f); }
        }

        internal override float Intersect(Ray ray)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius();
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float cc = oc.sqrMagnitude - r * r;
            if (cc < 0.0f) return -1.0f; // starts inside
            float disc = b * b - cc;
            if (disc < 0.0f) return -1.0f;
            float dist = -b - (float)Math.Sqrt(disc);
            if (dist < 0.0f) return -1.0f;
            return dist;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1.0f;
        public float drag;
        public bool isKinematic;

        /// <summary>Changes the velocity as the force acting over this frame (or fixed step) would.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * (Time.deltaTime / mass);
        }
    }

    public static class Physics
    {
        /// <summary>Every hit of the ray within the distance on the layers of the mask, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.m_Enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                RaycastHit hit;
                if (c.Raycast(ray, out hit, distance)) hits.Add(hit);
            }
            hits.Sort(delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return RaycastAll(new Ray(origin, direction), distance, layerMask); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }

        /// <summary>A fixed step of the bodies of active objects that are not kinematic: the drag slows the velocity
        /// (by drag * fixedDeltaTime of it), then the body moves by it.</summary>
        internal static void MoveBodies()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic) continue;
                body.velocity *= Mathf.Clamp01(1.0f - body.drag * Time.fixedDeltaTime);
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
        }

        static List<Collider[]> s_Touching = new List<Collider[]>();

        /// <summary>Each fixed step, for every pair of colliders whose bounds overlap, of which one is a trigger and
        /// which move with different Rigidbodies (so one at least has one, as Unity requires): to the objects of
        /// both, OnTriggerEnter(other) when the pair starts to overlap, OnTriggerStay(other) at every step it
        /// overlaps, and OnTriggerExit(other) when it stops or a collider is disabled, inactive or destroyed.</summary>
        internal static void SendTriggerMessages()
        {
            List<Collider> all = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Bounds> bounds = new List<Bounds>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.m_Enabled) continue;
                all.Add(c);
                bodies.Add(AttachedRigidbody(c));
                bounds.Add(c.bounds);
            }
            List<Collider[]> touching = new List<Collider[]>();
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].isTrigger) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    // a pair of triggers once; colliders of one Rigidbody, or of none, don't meet
                    if (j == i || (all[j].isTrigger && j < i) || (object)bodies[i] == bodies[j]) continue;
                    if (bounds[i].Intersects(bounds[j])) touching.Add(new Collider[] { all[i], all[j] });
                }
            }
            List<Collider[]> before = s_Touching;
            s_Touching = touching;
            foreach (Collider[] pair in before)
            {
                if (IndexOf(touching, pair) < 0) Send("OnTriggerExit", pair[0], pair[1]);
            }
            foreach (Collider[] pair in touching)
            {
                if (IndexOf(before, pair) < 0) SendWhileTouching("OnTriggerEnter", pair[0], pair[1]);
                SendWhileTouching("OnTriggerStay", pair[0], pair[1]);
            }
        }

        /// <summary>The Rigidbody that the collider moves with: on its own object or the nearest parent.</summary>
        static Rigidbody AttachedRigidbody(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null) return body;
            }
            return null;
        }

        static int IndexOf(List<Collider[]> pairs, Collider[] pair)
        {
            for (int i = 0; i < pairs.Count; i++)
            {
                if ((ReferenceEquals(pairs[i][0], pair[0]) && ReferenceEquals(pairs[i][1], pair[1])) ||
                    (ReferenceEquals(pairs[i][0], pair[1]) && ReferenceEquals(pairs[i][1], pair[0]))) return i;
            }
            return -1;
        }

        /// <summary>Enter and stay only while both colliders are on (an earlier message may have switched one off).</summary>
        static void SendWhileTouching(string message, Collider a, Collider b)
        {
            if (a.m_Enabled && b.m_Enabled && !a.m_Destroyed && !b.m_Destroyed) Send(message, a, b);
        }

        static void Send(string message, Collider a, Collider b)
        {
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
