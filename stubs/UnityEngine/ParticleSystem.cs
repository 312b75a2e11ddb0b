// Stand-in for the Unity engine (UnityEngine): particles as a device that emits nothing: the system holds its settings
// and play state and has no live particles or collision events. One callback, which the fights need: a system whose
// collision module is on (collides, as the inspector sets it) is a shot when played: its particles would fly along its
// forward line for startSpeed * startLifetime metres, so the first collider (sphere, or box by its half diagonal) of
// another layer that the line meets gets OnParticleCollision(the system's object), as Unity sends it.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f, startDelay, startLifetime = 5f, startSize = 1f, startSpeed = 5f;
        public bool collides;
        public bool loop = true;
        public int maxParticles = 1000;
        public ParticleSystemSimulationSpace simulationSpace;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public int particleCount { get { return 0; } }
        public int safeCollisionEventSize { get { return 0; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; if (collides) Shoot(); }
        void Shoot()
        {
            Vector3 from = transform.position, dir = transform.forward;
            GameObject hit = null;
            float near = startSpeed * startLifetime;
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.layer == gameObject.layer || !g.activeInHierarchy) continue;
                foreach (Component c in g.comps)
                {
                    float r = c is SphereCollider ? ((SphereCollider)c).radius : c is BoxCollider ? ((BoxCollider)c).size.magnitude / 2f : -1f;
                    if (r < 0f || !((Collider)c).enabled) continue;
                    Vector3 to = g.transform.position + (c is SphereCollider ? ((SphereCollider)c).center : ((BoxCollider)c).center) - from;
                    float along = Vector3.Dot(to, dir), off = to.sqrMagnitude - along * along;
                    if (along < 0f || off > r * r || along - Mathf.Sqrt(r * r - off) > near) continue;
                    near = Mathf.Max(0f, along - Mathf.Sqrt(r * r - off));
                    hit = g;
                }
            }
            if (hit != null) hit.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
        public int GetCollisionEvents(GameObject go, CollisionEvent[] collisionEvents) { return 0; }
        public struct Particle
        {
            public Vector3 position, velocity;
            public float lifetime, startLifetime, rotation;
        }
        public struct CollisionEvent
        {
            public Vector3 intersection, velocity;
        }
    }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
}
