using UnityEngine;

public class ParticleEffectDestroyer : MonoBehaviour
{
    ParticleSystem particle = null;
    Renderer m_renderer = null;

    /// <summary>
    /// A ParticleSystem is needed on the same object, otherwise Update fails on a null particle.
    /// </summary>
    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Polled every frame. Once playback stops, the object is passed to
        // MgrGamePlay.destroyPlayEffect.
        if(particle.isPlaying == false)
        {
            MgrGamePlay.Instance.destroyPlayEffect(this.gameObject);
        }
	}
}
