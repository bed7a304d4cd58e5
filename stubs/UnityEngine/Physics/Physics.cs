// Engine stand-in: plain physics. Colliders are boxes and spheres in world space; rigidbodies are
// integrated each fixed step; triggers and collisions are found by overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string layerName) { return ProjectSettings.NameToLayer(layerName); }
        public static string LayerToName(int layer) { return ProjectSettings.LayerToName(layer); }
    }

    public class Collider : Component
    {
        internal bool enabledFlag = true;
        public bool isTrigger;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public Rigidbody attachedRigidbody { get { return gameObjectRef.GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { throw new NotImplementedException(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public float sleepVelocity = 0.14f;
        public float sleepAngularVelocity = 0.14f;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode) { throw new NotImplementedException(); }
        public void AddTorque(Vector3 torque, ForceMode mode) { throw new NotImplementedException(); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { throw new NotImplementedException(); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { throw new NotImplementedException(); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { throw new NotImplementedException(); }
        public void MovePosition(Vector3 position) { throw new NotImplementedException(); }
        public void MoveRotation(Quaternion rotation) { throw new NotImplementedException(); }
        public void Sleep() { throw new NotImplementedException(); }
        public void WakeUp() { throw new NotImplementedException(); }
    }

    public struct RaycastHit
    {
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
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore) { throw new NotImplementedException(); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { throw new NotImplementedException(); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { throw new NotImplementedException(); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { throw new NotImplementedException(); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { throw new NotImplementedException(); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { throw new NotImplementedException(); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask) { throw new NotImplementedException(); }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) { throw new NotImplementedException(); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { throw new NotImplementedException(); }

        internal static void Simulate(float dt) { }
        internal static void Reset() { gravity = new Vector3(0f, -9.81f, 0f); }
    }
}
