// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine, not available here): walks straight toward its destination at its speed each frame while enabled (no real nav mesh).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        /// <summary>
        /// Acceleration is ignored here: Update moves the agent at full speed from the first frame,
        /// while Unity ramps up to speed at this rate.
        /// </summary>
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool updatePosition = true;

        Vector3 m_Destination;
        bool m_HasPath;
        bool m_Stopped;
        float m_Remaining;
        Vector3 m_Velocity;

        public Vector3 destination
        {
            get => m_Destination;
            set => SetDestination(value);
        }

        public bool hasPath => m_HasPath;
        /// <summary>
        /// Always false here because SetDestination takes its path at once, while Unity may compute
        /// a path over later frames and report pathPending until it is ready.
        /// </summary>
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public float remainingDistance => m_Remaining;
        public Vector3 velocity { get => m_Stopped ? Vector3.zero : m_Velocity; set => m_Velocity = value; }

        public bool isStopped
        {
            get => m_Stopped;
            set { m_Stopped = value; if (value) m_Velocity = Vector3.zero; }
        }

        public bool SetDestination(Vector3 target)
        {
            // Unity refuses (with an error) when the agent is not active on a nav mesh.
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            m_Remaining = Vector3.Distance(transform.position, target);
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Remaining = 0f;
            m_Velocity = Vector3.zero;
        }

        void OnDisable() { ResetPath(); }

        void Update()
        {
            if (!m_HasPath || m_Stopped)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            float dt = Time.deltaTime;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f)
            {
                Arrive(dist);
                return;
            }
            float step = speed * dt;
            Vector3 newPos = step >= dist ? m_Destination : pos + to / dist * step;
            m_Velocity = dt > 0f ? (newPos - pos) / dt : Vector3.zero;
            if (updatePosition) transform.position = newPos;
            if (updateRotation)
            {
                Vector3 flat = new Vector3(to.x, 0f, to.z);
                if (flat.sqrMagnitude > 1e-8f)
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
            }
            m_Remaining = Vector3.Distance(newPos, m_Destination);
            if (m_Remaining <= stoppingDistance || m_Remaining < 1e-4f) Arrive(m_Remaining);
        }

        void Arrive(float dist)
        {
            m_HasPath = false;
            m_Remaining = dist;
            m_Velocity = Vector3.zero;
        }
    }
}
