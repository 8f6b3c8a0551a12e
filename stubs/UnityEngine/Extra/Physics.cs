// Stand-in for UnityEngine's Physics (Raycast, RaycastAll, SphereCast, OverlapSphere), Ray and
// RaycastHit: queries answered from the shapes of the live colliders (Colliders.cs) with layer masks.
// Triggers are hit too (Unity's default), and colliders that contain the ray's origin are not.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = Vector3.Normalize(direction);
        }

        public Vector3 origin { get; set; }

        /// <summary>Always of unit length, as in Unity.</summary>
        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = Vector3.Normalize(value); }
        }
    }

    public struct RaycastHit
    {
        Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Collider collider { get { return m_Collider; } }

        /// <summary>As in Unity: the transform of the Rigidbody the collider belongs to, else the collider's own.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Every collider the ray passes into, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = Vector3.Normalize(ray.direction);
            foreach (Collider c in PhysicsWorld.LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Vector3 n;
                float t = c.Cast(ray.origin, dir, 0f, out n);
                if (t >= 0f && t <= maxDistance) hits.Add(new RaycastHit(c, ray.origin + dir * t, n, t));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>Every collider touching the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            var found = new List<Collider>();
            foreach (Collider c in PhysicsWorld.LiveColliders())
                if (InMask(c, layerMask) && c.OverlapsSphere(position, radius)) found.Add(c);
            return found.ToArray();
        }

        static bool InMask(Collider c, int layerMask)
        {
            int layer = c.gameObject.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = Vector3.Normalize(direction);
            if (dir.sqrMagnitude == 0f) return false;
            bool any = false;
            float best = maxDistance;
            foreach (Collider c in PhysicsWorld.LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Vector3 n;
                float t = c.Cast(origin, dir, radius, out n);
                if (t < 0f || t > best) continue;
                // For a sphere cast the contact point lies one radius beyond the centre's path.
                Vector3 point = origin + dir * t - n * radius;
                hitInfo = new RaycastHit(c, point, n, t);
                best = t;
                any = true;
            }
            return any;
        }
    }
}
