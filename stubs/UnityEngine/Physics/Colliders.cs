// Engine stand-in: colliders as simple shapes in world space, from the transform's position, rotation
// and scale: boxes (oriented) and spheres and capsules (a segment with a radius). Each gives its
// distance to a point, its normal, its world bounds and where a ray or a swept sphere first meets it.
namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledFlag = true;
        public bool isTrigger;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public Rigidbody attachedRigidbody { get { return gameObjectRef.GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world-space axis-aligned box around the shape.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds()
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            Bounds box = new Bounds(a, Vector3.one * (2f * r));
            box.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
            return box;
        }

        internal bool Live { get { return !destroyed && enabledFlag && gameObjectRef.activeInHierarchy; } }

        /// <summary>Round shapes are a world segment with a radius; a plain collider is a point.</summary>
        internal virtual void Segment(out Vector3 a, out Vector3 b, out float radius) { a = b = transform.position; radius = 0f; }

        static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        /// <summary>Signed distance from a world point to the surface (negative inside).</summary>
        internal virtual float Distance(Vector3 p)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            return (p - OnSegment(a, b, p)).magnitude - r;
        }

        /// <summary>The outward direction of the surface nearest a point.</summary>
        internal virtual Vector3 Normal(Vector3 p)
        {
            Segment(out Vector3 a, out Vector3 b, out _);
            Vector3 n = p - OnSegment(a, b, p);
            return n.sqrMagnitude > 1e-12f ? n.normalized : Vector3.up;
        }

        /// <summary>Where a sphere of the given radius moving along the ray first touches the shape (by
        /// stepping the ray by the distance to the surface). A shape the sphere starts in is not hit.</summary>
        internal virtual bool Cast(Ray ray, float radius, float maxDistance, out float distance)
        {
            distance = 0f;
            if (Distance(ray.origin) < radius) return false;
            for (int i = 0; i < 200 && distance <= maxDistance && distance < 1e6f; i++)
            {
                float d = Distance(ray.GetPoint(distance)) - radius;
                if (d < 1e-4f) return distance <= maxDistance;
                distance += d;
            }
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal Vector3 HalfSize
        {
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }

        /// <summary>A point in the box's own frame: unrotated, centred, in world units.</summary>
        Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - WorldCenter); }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 q = ToLocal(p), h = HalfSize;
            q = Vector3.Max(-h, Vector3.Min(h, q));
            return WorldCenter + transform.rotation * q;
        }

        internal override float Distance(Vector3 p)
        {
            Vector3 q = ToLocal(p), h = HalfSize;
            Vector3 d = new Vector3(Mathf.Abs(q.x) - h.x, Mathf.Abs(q.y) - h.y, Mathf.Abs(q.z) - h.z);
            return Vector3.Max(d, Vector3.zero).magnitude + Mathf.Min(Mathf.Max(d.x, Mathf.Max(d.y, d.z)), 0f);
        }

        internal override Vector3 Normal(Vector3 p)
        {
            Vector3 q = ToLocal(p), h = HalfSize, n = Vector3.zero;
            if (Distance(p) > 1e-3f) n = q - Vector3.Max(-h, Vector3.Min(h, q));
            else
            {
                int axis = 0;
                for (int i = 1; i < 3; i++) if (Mathf.Abs(q[i]) - h[i] > Mathf.Abs(q[axis]) - h[axis]) axis = i;
                n[axis] = q[axis] < 0f ? -1f : 1f;
            }
            return transform.rotation * n.normalized;
        }

        /// <summary>Box axes in world space, for the separating-axis test.</summary>
        internal Vector3[] Axes { get { Quaternion r = transform.rotation; return new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }; } }

        /// <summary>Half the box's extent along a world direction.</summary>
        internal float Extent(Vector3 direction)
        {
            Vector3[] u = Axes; Vector3 h = HalfSize;
            return Mathf.Abs(Vector3.Dot(u[0], direction)) * h.x + Mathf.Abs(Vector3.Dot(u[1], direction)) * h.y + Mathf.Abs(Vector3.Dot(u[2], direction)) * h.z;
        }

        internal override Bounds WorldBounds() { return new Bounds(WorldCenter, new Vector3(Extent(Vector3.right), Extent(Vector3.up), Extent(Vector3.forward)) * 2f); }

        /// <summary>A ray meets the faces in the box's own frame; a swept sphere is stepped as for round shapes.</summary>
        internal override bool Cast(Ray ray, float radius, float maxDistance, out float distance)
        {
            if (radius > 0f) return base.Cast(ray, radius, maxDistance, out distance);
            Vector3 o = ToLocal(ray.origin), d = Quaternion.Inverse(transform.rotation) * ray.direction, h = HalfSize;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f) { if (Mathf.Abs(o[i]) > h[i]) return false; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0f && near <= maxDistance;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            a = b = transform.TransformPoint(center);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The axis the capsule lies along: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale, axis = Vector3.zero;
            float across = 0f;
            for (int i = 0; i < 3; i++) if (i != direction) across = Mathf.Max(across, Mathf.Abs(s[i]));
            r = radius * across;
            axis[direction] = 1f;
            Vector3 c = transform.TransformPoint(center), half = transform.rotation * axis * Mathf.Max(0f, height * Mathf.Abs(s[direction]) * 0.5f - r);
            a = c - half; b = c + half;
        }
    }
}
