using UnityEngine;

/// <summary>
/// Shows the current hour and minute on four digit objects and blinks the dots once per second.
/// </summary>
public class Zegar : MonoBehaviour {
	public Cyferka H1,H2,M1,M2,K;
    public GameObject _Dots; //Dwa takie smaczne kropeczki w �rodku zegarka
    public ParticleEmitter _EmitterHitTheGround; //Emiter od dziobania o ziemi�
    public ParticleEmitter _EmitterFalling; //Emiter od wypadania z szuflady

	void Awake() 
    {
        if (_EmitterHitTheGround)
        {
            // Off from the start, so particles appear only through the explicit Emit on ground
            // hit.
            _EmitterHitTheGround.emit = false;
        }
	}

    void Start()
    {
        if (_Dots) //Je�eli istniej� kropeczki, to niech �e miga
        {
            // First toggle after 1 second, then every second, so the dots are lit and dark for one
            // second each.
            InvokeRepeating("DotsBlink", 1, 1);
        }
    }

    void DotsBlink()
    {
        // Assumes _Dots is still assigned; Start only schedules this when it was set.
        if (_Dots.gameObject.activeSelf)
            _Dots.gameObject.SetActive(false);
        else
            _Dots.gameObject.SetActive(true);
    }

    void StartWpadania()
    {
        this.animation.Play();
    }
	
    void Update() 
    {
        //Pobranie aktualnego czasu
        System.DateTime time = System.DateTime.Now;
        int h = time.Hour;
        int m = time.Minute;

        // With ClockType 0 hours 13 to 23 become 1 to 11; hour 0 stays 0, so midnight shows as 00,
        // not 12.
        if(SaveGame.ClockType == 0 && h > 12)
			h -=12;
		
		// Tens digit, e.g. h=17 gives (17-7)/10 = 1; single-digit values get a leading 0.
		if(h >= 10)
			H1.cyferka = (h-h%10)/10;
		else
			H1.cyferka = 0;
		H2.cyferka = h%10;
		
		if(m>=10)
        	M1.cyferka=(m-m%10)/10;
        else
        	M1.cyferka=0;
        M2.cyferka=m%10;
	}
	
    void EvClockHitTheGround()
    {
	    if (_EmitterHitTheGround) //Uderzenie o ziemie - emisja czasteczek
	    {
	        _EmitterHitTheGround.Emit();
	    }
	}
}
