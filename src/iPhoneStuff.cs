using UnityEngine;

/// <summary>
/// gdy potrzasamy (shake) - czr� troch� pokarmu
/// </summary>

public class iPhoneStuff : MonoBehaviour {

    /// <summary>
    /// Counts consecutive frames with strong acceleration; it is incremented per frame, not per
    /// shake.
    /// </summary>
    private int shake_timer;

    public void Start() {
        /* Make the screen never timeout */
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        /* Wyzerowanie timera określając liczbę wstrząśnięć poziomu shake (accelerometer) - do jedzenia*/
        shake_timer = 0;
        // The stored value is what other scripts read; it starts at 0 on every launch.
        PlayerPrefs.SetInt("shake_timer", 0);
    }

    public void Update()
    {
        /* Sprawdza wartość wstrząśnięcia z urządzenia iphona (accelerometer) */
    if ( Input.acceleration.magnitude >= 1.6f )
			{
            /* Gdy więcej wstrząśnięć -> akceleracja 1.6 i wyżej to timer używany do dania jedzenia
             * Shake timer do karmienia oraz dalej do zaostrzonych shake-ow do żarcia.
             */
            shake_timer++;
            // The count is published only after more than 10 strong frames, so a brief jolt does
            // not feed.
            if(shake_timer > 10) //Ponad dziesięć mocnych wstrząsów do zjedzenia jedzenia
            	PlayerPrefs.SetInt("shake_timer", shake_timer);
            }
        else //Zmniejszenie timera (żeby trzeba bylo efekitwnie potrzsac telefonem)
        	{
        	// Each calm frame takes one back, so shaking must keep going to hold the count above
        	// 10.
        	if(shake_timer > 0)
        		shake_timer--;
        	// The stored value drops back to 0 or 1 only once the count has decayed; between 2 and
        	// 10 the last published value stays.
        	if(shake_timer <= 1)
            	PlayerPrefs.SetInt("shake_timer", shake_timer);
            }		
	}
}
