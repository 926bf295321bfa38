// Stand-in for the Unity engine: colliders and rigidbodies as holders; ray, sweep and overlap queries answer from the colliders that exist, and trigger messages follow their overlaps (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        /// <summary>
        /// This gives the collider's own transform. Unity gives the transform of the attached
        /// Rigidbody when the collider has one, so the two differ when the body sits on a parent
        /// object.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        // Only a mesh collider has texture coordinates; the stand-in's colliders are solid shapes.
        public Vector2 textureCoord { get { return Vector2.zero; } }
    }

    public sealed class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public sealed class Rigidbody : Component
    {
        bool sleeping;

        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }

        // Nothing simulates the body, so nothing puts it to sleep.
        public bool IsSleeping() { return sleeping; }
        public void WakeUp() { sleeping = false; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
    }

    /// <summary>A collider: a shape placed by its transform, answering ray and overlap tests.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        PhysicMaterial m_Material;

        public PhysicMaterial material
        {
            get
            {
                if (m_Material == null) m_Material = new PhysicMaterial("Default (Instance)");
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Bounds bounds { get { return Physics.TransformBounds(LocalBounds, transform.localToWorldMatrix); } }

        /// <summary>
        /// Colliders that do not override this, MeshCollider among them, get zero-size bounds at
        /// their transform. Trigger checks therefore still treat them as a point, where Unity would
        /// use the mesh's bounds.
        /// </summary>
        internal virtual Bounds LocalBounds { get { return new Bounds(); } }

        internal bool Active { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!Active || !Cast(ray.origin, ray.direction, 0f, out distance, out normal) || distance > maxDistance) return false;
            hitInfo = Physics.MakeHit(this, ray.origin + ray.direction * distance, normal, distance);
            return true;
        }

        // Where a sphere of the given radius moving from origin along the unit direction first
        // touches this shape (0 when it already overlaps).
        internal virtual bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        internal virtual bool Overlaps(Vector3 center, float radius) { return false; }
    }

    // The box is centred on its transform.
    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds { get { return new Bounds(Vector3.zero, size); } }

        internal override bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 normal)
        {
            // In the box's space; the box grows by the sphere radius (its corners taken square).
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(origin);
            Vector3 d = toLocal.MultiplyVector(direction);
            Vector3 scale = transform.lossyScale;
            Vector3 grow = new Vector3(Div(radius, scale.x), Div(radius, scale.y), Div(radius, scale.z));
            Vector3 lo = size * -0.5f - grow, hi = size * 0.5f + grow;
            float tMin = 0f, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0f;
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    float t = t1; t1 = t2; t2 = t;
                    s = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    sign = s;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    distance = 0f;
                    normal = Vector3.zero;
                    return false;
                }
            }
            distance = tMin;
            Vector3 n = Vector3.zero;
            if (axis >= 0) n[axis] = sign;
            normal = axis >= 0 ? (transform.rotation * n).normalized : -direction;
            return true;
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            Vector3 p = transform.worldToLocalMatrix.MultiplyPoint3x4(point);
            Vector3 lo = size * -0.5f, hi = size * 0.5f;
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
            return (transform.TransformPoint(closest) - point).magnitude <= radius;
        }

        static float Div(float a, float b) { return b == 0f ? a : a / Math.Abs(b); }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        float WorldRadius { get { return radius * Physics.MaxAbs(transform.lossyScale); } }

        internal override bool Cast(Vector3 origin, Vector3 direction, float r, out float distance, out Vector3 normal)
        {
            Vector3 c = WorldCenter;
            if (!Physics.RaySphere(origin, direction, c, WorldRadius + r, out distance))
            {
                normal = Vector3.zero;
                return false;
            }
            normal = (origin + direction * distance - c).normalized;
            return true;
        }

        internal override bool Overlaps(Vector3 point, float r) { return (point - WorldCenter).magnitude <= WorldRadius + r; }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f)); } }

        // The capsule stands along the local y axis.
        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            float half = Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r);
            Vector3 c = transform.TransformPoint(center);
            Vector3 up = transform.up;
            a = c - up * half;
            b = c + up * half;
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float extra, out float distance, out Vector3 normal)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            return Physics.RayCapsule(origin, direction, a, b, r + extra, out distance, out normal);
        }

        internal override bool Overlaps(Vector3 point, float extra)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            return (Physics.ClosestOnSegment(a, b, point) - point).magnitude <= r + extra;
        }
    }

    // Without the mesh data a mesh collider answers no query.
    public sealed class MeshCollider : Collider
    {
    }

    public static class Physics
    {
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if ((object)col != null && col.Active) list.Add(col);
                }
            }
            return list;
        }

        static List<RaycastHit> Sweep(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider col in Colliders(layerMask))
            {
                float distance;
                Vector3 normal;
                // With radius 0, a collider that already contains the origin comes back as a hit
                // at distance 0. Unity's Raycast, RaycastAll and Linecast do not detect a collider
                // that the ray starts inside.
                if (!col.Cast(origin, dir, radius, out distance, out normal) || distance > maxDistance) continue;
                hits.Add(MakeHit(col, origin + dir * distance - normal * radius, normal, distance));
            }
            // Sorting puts the hits nearest first, so RaycastAll and SphereCastAll return them in
            // distance order here. Unity leaves the order of these arrays undefined.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        internal static RaycastHit MakeHit(Collider col, Vector3 point, Vector3 normal, float distance)
        {
            RaycastHit hit = new RaycastHit();
            hit.m_Collider = col;
            hit.m_Point = point;
            hit.m_Normal = normal;
            hit.m_Distance = distance;
            return hit;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Sweep(origin, direction, 0f, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // Every layer but Ignore Raycast (2), as Unity's default.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, ~(1 << 2));
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layermask)
        {
            return Sweep(origin, direction, 0f, maxDistance, layermask).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask)
        {
            return Sweep(ray.origin, ray.direction, radius, maxDistance, layerMask).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            return Sweep(origin, direction, radius, maxDistance, layerMask).ToArray();
        }

        // The capsule is swept as spheres along its axis; each collider keeps its nearest hit.
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layermask)
        {
            Dictionary<Collider, RaycastHit> nearest = new Dictionary<Collider, RaycastHit>();
            int steps = Math.Max(1, (int)Math.Ceiling((point2 - point1).magnitude / Math.Max(radius, 0.01f)));
            for (int i = 0; i <= steps; i++)
            {
                Vector3 origin = Vector3.Lerp(point1, point2, (float)i / steps);
                foreach (RaycastHit hit in Sweep(origin, direction, radius, maxDistance, layermask))
                {
                    RaycastHit known;
                    if (!nearest.TryGetValue(hit.collider, out known) || hit.distance < known.distance) nearest[hit.collider] = hit;
                }
            }
            List<RaycastHit> hits = new List<RaycastHit>(nearest.Values);
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider col in Colliders(layerMask))
            {
                if (col.Overlaps(position, radius)) found.Add(col);
            }
            return found.ToArray();
        }

        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        // After each fixed step: a trigger collider and another collider whose boxes overlap, one of
        // them with a Rigidbody, send OnTriggerEnter, then OnTriggerStay while they overlap and
        // OnTriggerExit when they part, to the scripts of both objects.
        internal static void UpdateTriggers()
        {
            List<Collider> all = Colliders(-1);
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if ((object)a.gameObject == b.gameObject) continue;
                    if (ignoredLayers[a.gameObject.layer, b.gameObject.layer]) continue;
                    if (!HasBody(a) && !HasBody(b)) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                SendTrigger(pair.Key, pair.Value, message);
            }
            foreach (KeyValuePair<Collider, Collider> pair in touching)
            {
                if (!now.Contains(pair) && pair.Key.Active && pair.Value.Active) SendTrigger(pair.Key, pair.Value, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool HasBody(Collider c) { return c.GetComponentInParent<Rigidbody>() != null; }

        /// <summary>
        /// Messages go only to scripts on the two colliders' own objects. Unity also sends them to
        /// the object that holds the attached Rigidbody when that object is a parent.
        /// </summary>
        static void SendTrigger(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>())
            {
                if (b.Active) EngineLoop.Send(mb, message, b);
            }
            foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>())
            {
                if (a.Active) EngineLoop.Send(mb, message, a);
            }
        }

        internal static void Clear() { touching.Clear(); }

        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }

        internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
        {
            Vector3 c = m.MultiplyPoint3x4(local.center);
            Vector3 e = local.extents;
            Vector3 ext = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(c, ext * 2f);
        }

        internal static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float distance)
        {
            Vector3 m = origin - center;
            float b = Vector3.Dot(m, dir);
            float c = m.sqrMagnitude - radius * radius;
            distance = 0f;
            if (c <= 0f) return true;
            if (b > 0f) return false;
            float disc = b * b - c;
            if (disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            return true;
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float sqrLength = ab.sqrMagnitude;
            if (sqrLength < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / sqrLength);
        }

        internal static bool RayCapsule(Vector3 origin, Vector3 dir, Vector3 a, Vector3 b, float r, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            distance = float.PositiveInfinity;
            Vector3 closest = ClosestOnSegment(a, b, origin);
            if ((origin - closest).magnitude <= r)
            {
                distance = 0f;
                normal = -dir;
                return true;
            }
            float t;
            if (RaySphere(origin, dir, a, r, out t) && t < distance) distance = t;
            if (RaySphere(origin, dir, b, r, out t) && t < distance) distance = t;
            // The cylinder between the two end spheres.
            Vector3 axis = b - a;
            float axisLen = axis.magnitude;
            if (axisLen > 1e-6f)
            {
                Vector3 u = axis / axisLen;
                Vector3 m = origin - a;
                Vector3 dPerp = dir - u * Vector3.Dot(dir, u);
                Vector3 mPerp = m - u * Vector3.Dot(m, u);
                float qa = dPerp.sqrMagnitude, qb = 2f * Vector3.Dot(dPerp, mPerp), qc = mPerp.sqrMagnitude - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(m + dir * t, u);
                    if (t >= 0f && along >= 0f && along <= axisLen && t < distance) distance = t;
                }
            }
            if (float.IsPositiveInfinity(distance)) return false;
            Vector3 hitPoint = origin + dir * distance;
            normal = (hitPoint - ClosestOnSegment(a, b, hitPoint)).normalized;
            return true;
        }
    }
}
