/*
 * Plays named particle effects for a character. Instances already in FxList are reused; otherwise
 * the first matching prefab is instantiated, taken from this object's own sources or, failing
 * that, from the shared FXManager sources. New instances keep the source's name so later PlayFx
 * and StopFx calls find them by name, and unless tagged notChildEffect they are parented to this
 * transform. PlayNow restarts an instance with a new direction, position and optional colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxCharacter : MonoBehaviour {

	public ParticleSystem[] FxListSourceUnique;

	public List<ParticleSystem> FxList = new List<ParticleSystem>();

	public void PlayFx(string animName, Vector3 pos, Vector3 transformUP, Color newColor, bool worldPos)
	{
		for(int i = 0;i < FxList.Count;i++)
		{
			if(FxList[i].name == animName)
			{
				PlayNow(FxList[i], pos, transformUP, newColor, worldPos);
				return;
			}
		}

		for( int j = 0; j < FxListSourceUnique.Length; j++)
		{
			if(FxListSourceUnique[j].name == animName)
			{
				ParticleSystem newFX = Instantiate(FxListSourceUnique[j], pos, Quaternion.identity) as ParticleSystem;
				newFX.name = FxListSourceUnique[j].name;
				FxList.Add(newFX);

				if(!newFX.gameObject.CompareTag("notChildEffect"))
				{				
					newFX.transform.parent = transform;
				}
				// The instance is created at pos in world space and then set to pos locally;
				// PlayNow sets its final position from worldPos.
				newFX.transform.localPosition =  pos;

				PlayNow(newFX, pos, transformUP, newColor, worldPos);
				return;
			}
		}

		for(int i = 0;i < Singleton<FXManager>.Instance.FxListSource.Length ; i++)
		{
			if(Singleton<FXManager>.Instance.FxListSource[i].name == animName)
			{
				ParticleSystem newFX = Instantiate(Singleton<FXManager>.Instance.FxListSource[i], pos, Quaternion.identity) as ParticleSystem;
				newFX.name = Singleton<FXManager>.Instance.FxListSource[i].name;
				FxList.Add(newFX);
				
				if(!newFX.gameObject.CompareTag("notChildEffect"))
				{				
					newFX.transform.parent = transform;
				}
				newFX.transform.localPosition =  pos;

				PlayNow(newFX, pos, transformUP, newColor, worldPos);
				return;
			}
		}

		// A name found in none of the three lists plays nothing.
		Debug.LogError("Missing this fx: "+animName);
	}
	
	public void PlayNow(ParticleSystem effectToPlay, Vector3 pos, Vector3 transformUP, Color newColor, bool worldPos)
	{
		// Passing Color.magenta keeps the effect's current start colour.
		if(newColor != Color.magenta)
		{
			effectToPlay.startColor = newColor;
		}

		ParticleSystem.Particle[] particles;
		// The buffer holds up to maxParticles; GetParticles returns how many live particles it
		// copied.
		particles = new ParticleSystem.Particle[effectToPlay.maxParticles];        
		int numPs = effectToPlay.GetParticles(particles); 

		effectToPlay.transform.up = transformUP;
		
		effectToPlay.Clear();
		effectToPlay.Simulate(0.0001f, false, true);

		if(worldPos)
		{
			effectToPlay.transform.position = pos;
		}
		else
		{
			effectToPlay.transform.localPosition =  pos;
		}

		// The particles read before the Clear are written back, so replaying does not remove the
		// ones already in flight.
		effectToPlay.SetParticles(particles, numPs);
		effectToPlay.Play();
	}
	
	public void StopFx(string animName)
	{
		// Stops only the first instance with that name; unknown names are ignored.
		for(int i = 0;i < FxList.Count;i++)
		{
			if(FxList[i].name == animName)
			{
				if(FxList[i].isPlaying)
				{
					FxList[i].Stop();
				}
				break;
			}
		}
	}
}
