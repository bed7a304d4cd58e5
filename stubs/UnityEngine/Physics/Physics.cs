// Engine stand-in: plain physics. Queries (raycasts, sphere casts, overlaps) test the enabled colliders
// of active objects in world space; each fixed step integrates the rigidbodies, finds the overlapping
// collider pairs, pushes dynamic bodies out of solid contacts and sends OnTrigger*/OnCollision* Enter,
// Stay and Exit to both sides, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string layerName) { return ProjectSettings.NameToLayer(layerName); }
        public static string LayerToName(int layer) { return ProjectSettings.LayerToName(layer); }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only code in this assembly can set point, normal and distance here, unlike Unity, where
        /// these three have public setters.
        /// </summary>
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>A pair of colliders found touching in the last step.</summary>
        class Contact { public Collider a, b; public bool trigger; public Vector3 point, velocityA, velocityB; }

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly bool[,] ignoredLayers = new bool[32, 32];
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        static Dictionary<long, Contact> touching = new Dictionary<long, Contact>();

        static long Key(Collider a, Collider b)
        {
            int x = Math.Min(a.instanceId, b.instanceId), y = Math.Max(a.instanceId, b.instanceId);
            return ((long)x << 32) | (uint)y;
        }

        public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (ignore) ignoredPairs.Add(Key(a, b)); else ignoredPairs.Remove(Key(a, b));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
        }

        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.Live) list.Add(col);
            return list;
        }

        static List<RaycastHit> Cast(Ray ray, float radius, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                if (!c.Cast(ray, radius, distance, out float d)) continue;
                Vector3 centre = ray.GetPoint(d), normal = c.Normal(centre);
                hits.Add(new RaycastHit { point = centre - normal * radius, normal = normal, distance = d, collider = c });
            }
            // RaycastAll and SphereCastAll therefore return their hits nearest first (Raycast and
            // SphereCast take the first of them), whereas Unity leaves the order of RaycastAll and
            // SphereCastAll results undefined.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return SphereCast(ray, 0f, out hitInfo, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Cast(new Ray(origin, direction), 0f, distance, layerMask).Count > 0; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return Cast(ray, 0f, distance, layerMask).ToArray(); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return RaycastAll(new Ray(origin, direction), distance, layerMask); }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) { return Cast(ray, radius, distance, layerMask).ToArray(); }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray, radius, distance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).FindAll(c => c.Distance(position) <= radius).ToArray();
        }

        /// <summary>Whether two shapes overlap; normal is the way to push b out of a, depth how far.</summary>
        static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            if (a is BoxCollider ba && b is BoxCollider bb) return Boxes(ba, bb, out normal, out depth, out point);
            if (a is BoxCollider)
            {
                bool hit = Overlap(b, a, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            // a is round: the point of its segment deepest in b (b's distance is convex along it).
            a.Segment(out Vector3 s, out Vector3 e, out float r);
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (b.Distance(Vector3.Lerp(s, e, m1)) < b.Distance(Vector3.Lerp(s, e, m2))) hi = m2; else lo = m1;
            }
            Vector3 p = Vector3.Lerp(s, e, (lo + hi) * 0.5f);
            float d = b.Distance(p);
            Vector3 n = b.Normal(p);
            normal = -n; depth = r - d; point = p - n * d;
            return depth > 0f;
        }

        /// <summary>Separating-axis test of two oriented boxes; the axis of least overlap separates them.</summary>
        static bool Boxes(BoxCollider a, BoxCollider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3[] ua = a.Axes, ub = b.Axes;
            Vector3 between = b.WorldCenter - a.WorldCenter;
            normal = Vector3.up; depth = float.MaxValue;
            point = a.ClosestPoint(b.ClosestPoint(a.WorldCenter));
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis = i < 3 ? ua[i] : i < 6 ? ub[i - 3] : Vector3.Cross(ua[(i - 6) / 3], ub[(i - 6) % 3]);
                if (axis.sqrMagnitude < 1e-6f) continue;
                axis.Normalize();
                float along = Vector3.Dot(between, axis), overlap = a.Extent(axis) + b.Extent(axis) - Mathf.Abs(along);
                if (overlap <= 0f) return false;
                if (overlap < depth) { depth = overlap; normal = along < 0f ? -axis : axis; }
            }
            return true;
        }

        /// <summary>Moves dynamic bodies apart by their inverse masses and takes away the speed with which they close.</summary>
        static void Resolve(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
        {
            float wa = ra != null && ra.Dynamic ? 1f / ra.mass : 0f, wb = rb != null && rb.Dynamic ? 1f / rb.mass : 0f;
            if (wa + wb == 0f) return;
            if (wa > 0f) ra.transform.position -= normal * (depth * wa / (wa + wb));
            if (wb > 0f) rb.transform.position += normal * (depth * wb / (wa + wb));
            float closing = Vector3.Dot((wa > 0f ? ra.velocity : Vector3.zero) - (wb > 0f ? rb.velocity : Vector3.zero), normal);
            if (closing <= 0f) return;
            float impulse = closing / (wa + wb);
            if (wa > 0f) ra.velocity -= normal * (impulse * wa);
            if (wb > 0f) rb.velocity += normal * (impulse * wb);
        }

        static Vector3 VelocityOf(Rigidbody r) { return r != null ? r.velocity : Vector3.zero; }

        /// <summary>One fixed step: bodies move, then touching pairs are found and told.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Rigidbody body && !body.destroyed) body.Step(dt);
            List<Collider> all = Colliders(-1);
            Rigidbody[] bodies = all.ConvertAll(c => c.attachedRigidbody).ToArray();
            Bounds[] boxes = all.ConvertAll(c => c.bounds).ToArray();
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            List<(Contact, string)> events = new List<(Contact, string)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || ra == rb || a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j])) continue;
                    if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions)) continue;
                    if (ignoredPairs.Contains(Key(a, b)) || ignoredLayers[a.gameObject.layer, b.gameObject.layer]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra != null && ra.Dynamic) && !(rb != null && rb.Dynamic)) continue;
                    if (!Overlap(a, b, out Vector3 normal, out float depth, out Vector3 point)) continue;
                    Contact contact = new Contact { a = a, b = b, trigger = trigger, point = point, velocityA = VelocityOf(ra), velocityB = VelocityOf(rb) };
                    if (!trigger) Resolve(ra, rb, normal, depth);
                    now[Key(a, b)] = contact;
                    events.Add((contact, touching.ContainsKey(Key(a, b)) ? "Stay" : "Enter"));
                }
            foreach (var was in touching)
                if (!now.ContainsKey(was.Key)) events.Add((was.Value, "Exit"));
            touching = now;
            foreach (var (contact, phase) in events)
            {
                Tell(contact.a, contact.b, contact, contact.velocityB - contact.velocityA, phase);
                Tell(contact.b, contact.a, contact, contact.velocityA - contact.velocityB, phase);
            }
        }

        /// <summary>Sends a contact to the collider's object and to its rigidbody's object, if that is another.</summary>
        static void Tell(Collider self, Collider other, Contact contact, Vector3 relativeVelocity, string phase)
        {
            if (self.destroyed) return;
            object arg = other;
            if (!contact.trigger)
                arg = new Collision { collider = other, relativeVelocity = relativeVelocity, contacts = phase == "Exit" ? new ContactPoint[0] : new[] { new ContactPoint { point = contact.point } } };
            string message = (contact.trigger ? "OnTrigger" : "OnCollision") + phase;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            ignoredPairs.Clear();
            touching = new Dictionary<long, Contact>();
        }
    }
}
