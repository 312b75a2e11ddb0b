// Stand-in for the Unity engine (UnityEngine): navigation as a device with no mesh: every point is on the mesh,
// agents and obstacles hold their settings (an agent does not move by itself).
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
        Vector3 _destination;
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f;
        public bool autoRepath = true, autoBraking = true;
        public int walkableMask = -1, avoidancePriority = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity;
        public bool pathPending { get { return false; } }
        public float remainingDistance { get { return 0f; } }
        public bool SetDestination(Vector3 target) { _destination = target; return true; }
        public void Stop() { }
        public void Stop(bool stopUpdates) { }
        public void Resume() { }
    }
    public class NavMeshObstacle : Behaviour { }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, HighQualityObstacleAvoidance = 4 }
}
