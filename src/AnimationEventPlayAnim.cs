/*
 * Exposes one public method that starts playing the assigned particle system.
 */
using UnityEngine;

public class AnimationEventPlayAnim : MonoBehaviour
{

	public ParticleSystem m_ParticleSystem;

	public void PlayParticle()
	{
		m_ParticleSystem.Play();
	}
}
