/*
 * Restarts every particle system and legacy animation found under this object, inactive children
 * included, either looping or playing once. Start runs the play-once version, and both versions
 * are also available as context menu commands in the editor.
 */
using UnityEngine;


public class ParticleAndAnimation : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		PlayOnce();
	}

	[ContextMenu("Play Loop")]
	public void PlayLoop()
	{
		ParticleSystem[] particleSystem = GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem p in particleSystem)
		{
			p.loop = true;
			p.Play();
		}
		Animation[] an = GetComponentsInChildren<Animation>(true);
		foreach (Animation a in an)
		{
			a.wrapMode = WrapMode.Loop;
			a.Play();
		}

	}

	[ContextMenu("Play Once")]
	public void PlayOnce()
	{
		ParticleSystem[] particleSystem = GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem p in particleSystem)
		{
			p.loop = false;
			p.Play();
		}

		Animation[] an = GetComponentsInChildren<Animation>(true);
		foreach (Animation a in an)
		{
			a.wrapMode = WrapMode.Once;
			a.Play();
		}

		Animator[] animator = GetComponentsInChildren<Animator>(true);
		foreach (Animator a in animator)
		{
			// Animators are not played directly like the other components; turning their
			// GameObject off and on again is how they are restarted here.
			a.gameObject.SetActive(false);
			a.gameObject.SetActive(true);
		}
	}
}
