/*
 * Plays this object's animation once PlayDelay has elapsed and restarts it whenever it ends, until
 * StopFireWorks resets the delay. While the animation plays, each NewYearGlow renderer uses a
 * vertical texture offset of 0 or 0.5, depending on whether miganie is above 0. RunFireWorks
 * starts the particle bursts.
 */
using UnityEngine;

public class FireWorks : MonoBehaviour {
	
	public ParticleEmitter[] Sources;
	private float[] timers;
	public float MinTime;
	public float MaxTime;
	public float PlayDelay;
	public Renderer[] NewYearGlow;
	private float run_timer;
	private bool play;
	public float miganie;
	
	
	// Use this for initialization
	void Start () {
        timers = new float[Sources.Length];
		// Each emitter gets its own countdown, so the bursts are staggered.
		for (int i=0;i!=timers.Length;i++)
		{
			timers[i] = Random.Range(MinTime,MaxTime);
		}

        for (int i = 0; i != NewYearGlow.Length; i++)
		{
			NewYearGlow[i].material.SetTextureOffset("_MainTex",new Vector2(0,0.5f));
			NewYearGlow[i].material.SetTextureOffset("_AlfaTex",new Vector2(0,0.5f));
		}                
		
		run_timer = PlayDelay;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		run_timer -= Time.deltaTime;
		
		if (run_timer < 0 && !animation.isPlaying )
		{
		    animation.Stop();
		    animation.Play();			
		}		
		
		if (animation.isPlaying)
		{
			for (int i = 0; i != NewYearGlow.Length; i++)
			{
				if (miganie > 0)
				{
					NewYearGlow[i].material.SetTextureOffset("_MainTex",new Vector2(0,0));
					NewYearGlow[i].material.SetTextureOffset("_AlfaTex",new Vector2(0,0));
				}
				else
				{
					NewYearGlow[i].material.SetTextureOffset("_MainTex",new Vector2(0,0.5f));
					NewYearGlow[i].material.SetTextureOffset("_AlfaTex",new Vector2(0,0.5f));
				}
				
			}
		}
		
		if (play)
		{
			for(int i=0;i!=timers.Length;i++)
			{
				timers[i] -= Time.deltaTime;
				if (timers[i] < 0)
				{
					timers[i] = Random.Range(MinTime,MaxTime);
					// When a countdown expires, the emitter jumps to a random spot in a fixed box
					// and emits once, and a new countdown between MinTime and MaxTime starts.
					Sources[i].transform.position = new Vector3(Random.Range(-30f,30),Random.Range(25f,40f),Random.Range(55f,57f));
				    Sources[i].Emit();
				}
			}
		}
	}
	
	public void RunFireWorks()
	{
	    play = true;
	}


	public void StopFireWorks()
	{
		run_timer = PlayDelay;
	    play = false;
	    animation.Stop();
	}
}
