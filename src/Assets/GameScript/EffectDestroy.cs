/*
 * Destroys its own GameObject in the first frame its ParticleSystem is no longer playing.
 */
using UnityEngine;

public class EffectDestroy : MonoBehaviour
{
	private ParticleSystem particle;
	
	private void Awake()
	{
		particle = GetComponent<ParticleSystem>();
	}
	
	private void Update()
	{
		if (!particle.isPlaying)
		{
			Object.Destroy(this.gameObject);
		}
	}
}
