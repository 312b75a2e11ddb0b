/*
 * Plays a hit particle effect wherever other particle systems collide with this object. Start
 * either loads the named prefab or takes the assigned _ps; in both cases loadedPartical
 * instantiates a copy and keeps it in _ps. On each collision the events are copied into a reusable
 * buffer, and the effect is moved to and replayed at each intersection point.
 */
using UnityEngine;

public class TerrainScript : MonoBehaviour {
    public string particleName;
    public ParticleSystem _ps;
    ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];

    void Start()
    {
        if (_ps == null)
        {
            if (!string.IsNullOrEmpty(particleName))
            {
                ResManager.instance.load(particleName, loadedPartical);
            }
        }
        else
        {
            loadedPartical(_ps.gameObject, null);
        }
    }

    void loadedPartical(object res, object p1)
    {
        GameObject go = Object.Instantiate(res as GameObject) as GameObject;
        _ps = go.particleSystem;

    }

    void OnParticleCollision(GameObject oo)
    {
        if (_ps == null)
        {
            return;
        }
        ParticleSystem ps = oo.GetComponent<ParticleSystem>();
        int safeLength = ps.safeCollisionEventSize;
        // The buffer starts at 16 entries and grows to the reported size, never shrinking.
        if (collisionEvents.Length < safeLength)
            collisionEvents = new ParticleSystem.CollisionEvent[safeLength];

        int numCollisionEvents = ps.GetCollisionEvents(this.gameObject, collisionEvents);
        int i = 0;
        if (_ps == null)
        {
            return;
        }
        while (i < numCollisionEvents)
        {
            Vector3 pos = collisionEvents[i].intersection;
            _ps.transform.position = pos;
            _ps.Play(true);
            i++;
        }
    }
}
