// Stand-in for UnityEngine's Collider, SphereCollider, BoxCollider, CapsuleCollider and MeshCollider:
// shapes in the object's local space (a capsule and a mesh count as their boxes) that Physics queries
// and trigger messages test against. Shape values are public fields so prefabs can set them.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool _enabled = true;

        /// <summary>Collider has its own enabled flag (it is a Component, not a Behaviour).</summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public bool isTrigger;

        /// <summary>Local-space centre of the shape.</summary>
        public Vector3 center;

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Collider()
        {
            PhysicsWorld.Hook();
        }

        /// <summary>True when the collider takes part in physics (not destroyed, enabled, object active).</summary>
        internal bool Live
        {
            get { return this != null && _enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>Half extents of the local box this shape is tested as (spheres override the tests).</summary>
        internal virtual Vector3 LocalHalfExtents { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        /// <summary>Length in world space of one local unit along each local axis.</summary>
        internal Vector3 AxisScale
        {
            get
            {
                Vector3 c = transform.TransformPoint(Vector3.zero);
                return new Vector3(
                    Vector3.Magnitude(transform.TransformPoint(new Vector3(1f, 0f, 0f)) - c),
                    Vector3.Magnitude(transform.TransformPoint(new Vector3(0f, 1f, 0f)) - c),
                    Vector3.Magnitude(transform.TransformPoint(new Vector3(0f, 0f, 1f)) - c));
            }
        }

        /// <summary>World-space axis-aligned box around the shape.</summary>
        internal virtual void WorldAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 h = LocalHalfExtents;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(
                    center.x + ((i & 1) != 0 ? h.x : -h.x),
                    center.y + ((i & 2) != 0 ? h.y : -h.y),
                    center.z + ((i & 4) != 0 ? h.z : -h.z));
                Vector3 w = transform.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
        }

        /// <summary>
        /// Ray (unit direction) against the shape grown by <paramref name="radius"/>. Returns the distance
        /// to the entry point, or -1 when missed or when the origin starts inside (Unity skips those).
        /// </summary>
        internal virtual float Cast(Vector3 origin, Vector3 dir, float radius, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 lo = transform.InverseTransformPoint(origin);
            Vector3 ld = transform.InverseTransformPoint(origin + dir) - lo;
            Vector3 s = AxisScale;
            Vector3 h = LocalHalfExtents;
            h = new Vector3(h.x + (s.x > 1e-6f ? radius / s.x : 0f), h.y + (s.y > 1e-6f ? radius / s.y : 0f), h.z + (s.z > 1e-6f ? radius / s.z : 0f));
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float[] o = { lo.x - center.x, lo.y - center.y, lo.z - center.z };
            float[] d = { ld.x, ld.y, ld.z };
            float[] e = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -e[i] || o[i] > e[i]) return -1f;
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return -1f;
            }
            if (tmin < 0f || axis < 0) return -1f;
            var n = new Vector3(axis == 0 ? -System.Math.Sign(d[0]) : 0f, axis == 1 ? -System.Math.Sign(d[1]) : 0f, axis == 2 ? -System.Math.Sign(d[2]) : 0f);
            normal = Vector3.Normalize(transform.TransformPoint(n) - transform.TransformPoint(Vector3.zero));
            return tmin;
        }

        /// <summary>The point of the shape nearest to a world point (the point itself when inside).</summary>
        internal virtual Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 l = transform.InverseTransformPoint(point) - center;
            Vector3 h = LocalHalfExtents;
            var c = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(c + center);
        }

        /// <summary>True when a world sphere touches the shape.</summary>
        internal virtual bool OverlapsSphere(Vector3 c, float r)
        {
            return (ClosestPoint(c) - c).sqrMagnitude <= r * r;
        }

        /// <summary>True when two shapes overlap: exact when one is a sphere, by world boxes otherwise.</summary>
        internal bool Overlaps(Collider other)
        {
            var sphere = other as SphereCollider;
            if (sphere != null) return OverlapsSphere(sphere.WorldCenter, sphere.WorldRadius);
            sphere = this as SphereCollider;
            if (sphere != null) return other.OverlapsSphere(sphere.WorldCenter, sphere.WorldRadius);
            Vector3 amin, amax, bmin, bmax;
            WorldAabb(out amin, out amax);
            other.WorldAabb(out bmin, out bmax);
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>Radius in world space (scaled by the largest axis scale, as Unity does).</summary>
        internal float WorldRadius
        {
            get { Vector3 s = AxisScale; return radius * System.Math.Max(s.x, System.Math.Max(s.y, s.z)); }
        }

        internal override Vector3 LocalHalfExtents { get { return new Vector3(radius, radius, radius); } }

        internal override void WorldAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            min = new Vector3(c.x - r, c.y - r, c.z - r);
            max = new Vector3(c.x + r, c.y + r, c.z + r);
        }

        internal override float Cast(Vector3 origin, Vector3 dir, float radius, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = WorldRadius + radius;
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, dir);
            float cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f) return -1f; // starts inside
            if (b > 0f) return -1f;
            float disc = b * b - cc;
            if (disc < 0f) return -1f;
            float t = -b - (float)System.Math.Sqrt(disc);
            if (t < 0f) return -1f;
            normal = Vector3.Normalize(origin + dir * t - c);
            return t;
        }

        internal override Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 c = WorldCenter;
            Vector3 d = point - c;
            float r = WorldRadius;
            if (d.sqrMagnitude <= r * r) return point;
            return c + Vector3.Normalize(d) * r;
        }

        internal override bool OverlapsSphere(Vector3 c, float r)
        {
            float sum = WorldRadius + r;
            return (WorldCenter - c).sqrMagnitude <= sum * sum;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Vector3 LocalHalfExtents { get { return size * 0.5f; } }
    }

    /// <summary>Tested as its local box: 2·radius across, height along its direction axis (0=x, 1=y, 2=z).</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 LocalHalfExtents
        {
            get
            {
                float along = System.Math.Max(height * 0.5f, radius);
                return new Vector3(direction == 0 ? along : radius, direction == 1 ? along : radius, direction == 2 ? along : radius);
            }
        }
    }

    /// <summary>Tested as a unit box around its centre (the stand-in's meshes have no vertices).</summary>
    public class MeshCollider : Collider
    {
    }
}
