using UnityEngine;
using System.Collections;

public class GlitterControl : MonoBehaviour
{
	public ParticleEmitter emitter;

	public void EvFishStart()
	{
		emitter.enabled = SaveGame.SelectedTheme == 10;
	}

	public void EvFishAteAphrodisiac()
	{
		// The emitter turns on even outside theme 10 so the effect shows.
		if(!emitter.enabled)
		{
			emitter.enabled = true;
		}

		emitter.emit = true;
		// Each aphrodisiac starts the 60 second timer again.
		StopAllCoroutines();
		StartCoroutine(DisableAfterTime(60.0f));
	}

	public void Disable()
	{
		// Emission stops in every theme but 10, whose glitter always runs.
		if(emitter.enabled && SaveGame.SelectedTheme != 10)
		{	
			emitter.emit = false;
		}
	}

	private IEnumerator DisableAfterTime(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		Disable();
	}
}
