// Stand-in for UnityEngine's Rigidbody and RigidbodyConstraints: keeps velocity, forces and torques,
// and each physics step (StandIn.Engine.OnPhysics, see PhysicsWorld) moves and turns a non-kinematic
// body: forces over a mass of 1, gravity when useGravity, drag, and frozen axes by constraints.
namespace UnityEngine
{
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>Radians per second about the world axes.</summary>
        internal Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        Vector3 force, torque;

        public Rigidbody()
        {
            PhysicsWorld.Hook();
        }

        /// <summary>A continuous force (ForceMode.Force): applied over the next physics step.</summary>
        public void AddForce(Vector3 force) { this.force += force; }

        public void AddTorque(Vector3 torque) { this.torque += torque; }

        internal void Step(float dt)
        {
            Vector3 f = force, tq = torque;
            force = Vector3.zero;
            torque = Vector3.zero;
            if (isKinematic || dt <= 0f) return;

            float m = mass > 0f ? mass : 1f;
            velocity += f * (dt / m);
            if (useGravity) velocity += new Vector3(0f, -9.81f, 0f) * dt;
            velocity = velocity * Mathf.Clamp01(1f - drag * dt);
            velocity = new Vector3(
                (constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : velocity.x,
                (constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : velocity.y,
                (constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : velocity.z);

            angularVelocity += tq * (dt / m);
            angularVelocity = angularVelocity * Mathf.Clamp01(1f - angularDrag * dt);
            angularVelocity = new Vector3(
                (constraints & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : angularVelocity.x,
                (constraints & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : angularVelocity.y,
                (constraints & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : angularVelocity.z);

            if (velocity.sqrMagnitude > 0f) transform.position = transform.position + velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.Euler(angularVelocity * (dt * Mathf.Rad2Deg)) * transform.rotation;
        }
    }
}
