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
		// Each aphrodisiac starts its own 60 second timer; earlier timers still call Disable.
		StartCoroutine(DisableAfterTime(60.0f));
	}

	public void Disable()
	{
		// Emission stops only in theme 0, so in other themes the glitter keeps going.
		if(emitter.enabled && SaveGame.SelectedTheme == 0)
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
