// Stand-in for UnityEngine.Rigidbody (Unity engine, not available here): a body that is neither kinematic nor sleeping turns the forces asked of it, gravity and drag into motion each physics step (Physics.Step); MovePosition/MoveRotation move the transform. No rotation, bounce or friction.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        bool sleeping;
        // Force over mass and Acceleration asked for since the last step.
        Vector3 pendingAcceleration;

        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;

        public Vector3 velocity
        {
            get => m_Velocity;
            set { m_Velocity = value; sleeping = false; }
        }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        // Force and Acceleration act over the next step; Impulse and VelocityChange change the velocity at once.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            if (isKinematic) return;
            if (mode == ForceMode.Force) pendingAcceleration += force / mass;
            else if (mode == ForceMode.Acceleration) pendingAcceleration += force;
            else if (mode == ForceMode.Impulse) m_Velocity += force / mass;
            else m_Velocity += force;
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void Sleep() { sleeping = true; m_Velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() => sleeping;

        // One physics step of a dynamic body: the asked accelerations and gravity change the velocity, drag damps it,
        // and the velocity moves the body. Returns how far it moved.
        internal Vector3 Integrate(float dt)
        {
            Vector3 a = pendingAcceleration;
            pendingAcceleration = Vector3.zero;
            if (sleeping) return Vector3.zero;
            if (useGravity) a += Physics.gravity;
            m_Velocity = (m_Velocity + a * dt) / (1f + drag * dt);
            Vector3 step = m_Velocity * dt;
            transform.position += step;
            return step;
        }

        // Puts the body back on top of the solid it came down into; it loses its downward speed.
        internal void Land(float lift)
        {
            transform.position += Vector3.up * lift;
            if (m_Velocity.y < 0f) m_Velocity.y = 0f;
        }
    }
}
