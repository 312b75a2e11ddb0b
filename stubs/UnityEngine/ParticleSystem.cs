// Stand-in for the Unity engine (UnityEngine): particles as a device that emits nothing: the system holds its settings
// and play state and has no live particles or collisions.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f, startDelay, startLifetime = 5f, startSize = 1f;
        public bool loop = true;
        public int maxParticles = 1000;
        public ParticleSystemSimulationSpace simulationSpace;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public int particleCount { get { return 0; } }
        public int safeCollisionEventSize { get { return 0; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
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
