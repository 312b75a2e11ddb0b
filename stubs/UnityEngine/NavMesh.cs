// Stand-in for the Unity engine (UnityEngine): navigation as a device with no mesh: every point is on the mesh,
// agents and obstacles hold their settings. An agent given a destination walks to it in a straight line at its speed,
// turned to it, until within stoppingDistance (Step, each frame after Update); Stop() halts it.
namespace UnityEngine
{
    public class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }
    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }
    public class NavMeshAgent : Behaviour
    {
        internal static readonly System.Collections.Generic.List<NavMeshAgent> walking = new System.Collections.Generic.List<NavMeshAgent>();
        Vector3 _destination;
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f;
        public bool autoRepath = true, autoBraking = true;
        public int walkableMask = -1, avoidancePriority = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity;
        public bool pathPending { get { return false; } }
        // to the destination, less a millimetre, so that an agent stopped at stoppingDistance counts as there
        public float remainingDistance { get { return walking.Contains(this) ? Mathf.Max(0f, Vector3.Distance(transform.position, _destination) - 1e-3f) : 0f; } }
        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            if (!walking.Contains(this)) walking.Add(this);
            return true;
        }
        public void Stop() { walking.Remove(this); velocity = Vector3.zero; }
        public void Stop(bool stopUpdates) { Stop(); }

        internal static void Step(float deltaTime)
        {
            foreach (NavMeshAgent a in walking.ToArray())
            {
                if (a.destroyed) walking.Remove(a);
                if (a.destroyed || !a.enabled || !a.gameObject.activeInHierarchy) continue;
                Vector3 pos = a.transform.position, to = a._destination - pos;
                float dis = to.magnitude;
                if (dis <= a.stoppingDistance + 1e-3f) { a.velocity = Vector3.zero; continue; }
                float move = Mathf.Min(a.speed * deltaTime, dis - a.stoppingDistance);
                a.velocity = to / dis * a.speed;
                a.transform.LookAt(new Vector3(a._destination.x, pos.y, a._destination.z));
                a.transform.position = pos + to / dis * move;
            }
        }
        public void Resume() { }
    }
    public class NavMeshObstacle : Behaviour { }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, HighQualityObstacleAvoidance = 4 }
}
