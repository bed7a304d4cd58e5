// Engine stand-in: Rigidbody, integrated by Physics.Simulate each fixed step: gravity, drag, forces
// and torques (gathered between steps, applied at the step, as the engine does), MovePosition and
// MoveRotation, Sleep and WakeUp. Inertia is taken as the mass.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        Vector3 linear;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public float sleepVelocity = 0.14f;
        public float sleepAngularVelocity = 0.14f;
        internal bool sleeping;
        Vector3 acceleration, velocityChange, angularAcceleration, angularChange;
        Vector3? movePosition;
        Quaternion? moveRotation;

        public Vector3 velocity { get { return linear; } set { linear = value; sleeping = false; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        internal bool Dynamic { get { return !isKinematic && !destroyed; } }

        /// <summary>Force and Impulse are divided by the mass; Force and Acceleration act over the step.</summary>
        void Add(ref Vector3 overStep, ref Vector3 atOnce, Vector3 v, ForceMode mode)
        {
            sleeping = false;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) v /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) overStep += v;
            else atOnce += v;
        }

        public void AddForce(Vector3 force, ForceMode mode) { Add(ref acceleration, ref velocityChange, force, mode); }
        /// <summary>
        /// Torque is divided by the mass, with no inertia tensor, whatever the body's shape or
        /// size. A torque of 2 in Force mode on a body of mass 4 adds 0.5 rad/s² at the next step.
        /// Unity would divide by the body's inertia about that axis instead.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { Add(ref angularAcceleration, ref angularChange, torque, mode); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.rotation * torque, mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        /// <summary>Pushes away from a point below the explosion by upwardsModifier, falling off to
        /// nothing at the radius (a radius of 0 reaches everywhere at full force).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            AddForce((transform.position - from).normalized * (explosionForce * falloff), mode);
        }

        public void MovePosition(Vector3 position) { movePosition = position; }
        public void MoveRotation(Quaternion rotation) { moveRotation = rotation; }
        public void Sleep() { sleeping = true; linear = angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }

        internal void Step(float dt)
        {
            if (movePosition.HasValue) transform.position = movePosition.Value;
            if (moveRotation.HasValue) transform.rotation = moveRotation.Value;
            movePosition = null; moveRotation = null;
            if (!isKinematic && !sleeping)
            {
                if (useGravity) linear += Physics.gravity * dt;
                linear = (linear + acceleration * dt + velocityChange) * Mathf.Clamp01(1f - drag * dt);
                angularVelocity = (angularVelocity + angularAcceleration * dt + angularChange) * Mathf.Clamp01(1f - angularDrag * dt);
                transform.position += linear * dt;
                float w = angularVelocity.magnitude;
                if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
            }
            acceleration = velocityChange = angularAcceleration = angularChange = Vector3.zero;
        }
    }
}
