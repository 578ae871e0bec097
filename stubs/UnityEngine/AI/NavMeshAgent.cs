// Stand-in for the Unity engine's NavMeshAgent: walks its transform in a straight line to the destination at its speed.

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool moving;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public bool hasPath { get { return moving; } }
        public bool pathPending { get { return false; } }

        public Vector3 destination { get { return moving ? target : transform.position; } set { SetDestination(value); } }

        public float remainingDistance { get { return moving ? Vector3.Distance(transform.position, target) : 0f; } }

        // Where it would go at full speed; zero once within stopping distance or stopped.
        public Vector3 desiredVelocity
        {
            get
            {
                if (!moving || isStopped || remainingDistance <= stoppingDistance) return Vector3.zero;
                return (target - transform.position).normalized * speed;
            }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (moving) NavMesh.CalculatePath(transform.position, target, areaMask, p);
                return p;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            this.target = target;
            moving = true;
            return true;
        }

        public void ResetPath() { moving = false; velocity = Vector3.zero; }

        // Nothing blocks a straight line on this mesh.
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = new NavMeshHit { position = targetPosition };
            return false;
        }

        void Update()
        {
            velocity = desiredVelocity;
            if (velocity == Vector3.zero) return;
            float dt = Time.deltaTime;
            float step = Mathf.Min(speed * dt, remainingDistance - stoppingDistance);
            Vector3 dir = velocity.normalized;
            transform.position += dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
