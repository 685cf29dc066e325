/*
 * Replays a particle system just before its particles expire and stretches each live particle's
 * lifetime to the system's start lifetime. PlayParticles replays every startLifetime minus 0.1
 * seconds, schedules itself again, and one frame later calls SetParticles on the particles that
 * are alive. The particle buffer is first sized to the maximum count, then after one second
 * resized to the number alive at that moment.
 */
using UnityEngine;
using System.Collections;

public class FXStarParticles : MonoBehaviour
{
	ParticleSystem thisParticleSystem;

	ParticleSystem.Particle[] particles;

	float timeBetweenPlay;

	// Use this for initialization
	void Start ()
	{
		thisParticleSystem = GetComponent<ParticleSystem> ();
		timeBetweenPlay = thisParticleSystem.startLifetime;

		thisParticleSystem.Play();

		particles = new ParticleSystem.Particle[thisParticleSystem.maxParticles];
		SetParticles();

		StartCoroutine(GetParticlesPos());

		StartCoroutine(PlayParticles());
	}



	IEnumerator GetParticlesPos ()
	{
		yield return new WaitForSeconds(1.0f);

		// Later SetParticles calls read at most this many particles, because GetParticles fills no
		// more than the buffer holds.
		particles = new ParticleSystem.Particle[thisParticleSystem.particleCount];
		thisParticleSystem.GetParticles (particles);
	}




	IEnumerator PlayParticles()
	{
		yield return new WaitForSeconds(timeBetweenPlay - 0.1f);
		
		thisParticleSystem.Play();
		
		StartCoroutine(PlayParticles());

		// Waits one frame so the newly emitted particles exist before their lifetimes are set.
		yield return null;

		SetParticles ();
	}
	
	public void SetParticles ()
	{
		int size = thisParticleSystem.GetParticles (particles);
		for (int i = 0; i < size; i++)
		{
			particles [i].lifetime = timeBetweenPlay;
		}
		thisParticleSystem.SetParticles (particles, size);
	}
}
