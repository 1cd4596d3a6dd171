// Stand-in for UnityEngine.Rigidbody (Unity engine, not available here): records what is asked of the body (velocity, forces, flags, sleep); MovePosition/MoveRotation move the transform. No force integration.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        bool sleeping;

        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;

        // Last force asked for and how many were asked (Force, Impulse and Acceleration are only recorded).
        public Vector3 lastForce;
        public ForceMode lastForceMode;
        public int forceCount;
        // Sum of the forces asked for during the current frame's physics step.
        public Vector3 stepForce;
        int stepFrame = -1;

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

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            lastForce = force;
            lastForceMode = mode;
            forceCount++;
            if (stepFrame != Time.frameCount) { stepFrame = Time.frameCount; stepForce = Vector3.zero; }
            stepForce += force;
            sleeping = false;
            if (mode == ForceMode.VelocityChange && !isKinematic) m_Velocity += force;
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void Sleep() { sleeping = true; m_Velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() => sleeping;
    }
}
