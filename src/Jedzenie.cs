/*
 * Animates one piece of falling food. It wobbles sideways on three sine waves and sinks along its
 * local -z at a random speed until its lifetime ends or it drops below world height 5. Static
 * events announce each piece when it is created and when it is destroyed.
 */
using System;
using UnityEngine;

public class Jedzenie : MonoBehaviour
{
	#region SwimablePhysics
	public float 	distance;
	
	public float 	life_time = 0;

    public enum EFoodType
    {
		Orange = 0,
		Blue = 1,
		Citron = 2,
		Aphrodisiac = 3,
	}
    public EFoodType _FoodType;

	private Transform m_COTransform;
	private float[] sin;
	private float[] sin_delta;
	public float _MinPredkoscOpadania = 0.33f;
	public float _MaxPredkoscOpadania = 0.99f;
	private float m_fPredkoscOpadania = 0.33f;

	public static event Action<GameObject> EventFoodLost;
    public static event Action<GameObject> EventFoodCreated;

	private void Awake()
	{
		// life_time defaults to 0, so a piece without a positive lifetime is destroyed at once.
		if (life_time <= 0)
			Destroy(gameObject);

		sin = new float[3];
		sin_delta = new float[3];
		
		for (int i = 0; i != sin.Length; i++)
		{
			// Random phases and random per-frame increments keep the pieces from wobbling in step.
			sin[i] = UnityEngine.Random.value * 1000;
			sin_delta[i] = UnityEngine.Random.Range(-0.01f, 0.01f);
		}
		
		m_COTransform = transform;
		
		if( EventFoodCreated != null)
			EventFoodCreated(gameObject);

		m_fPredkoscOpadania = UnityEngine.Random.Range(_MinPredkoscOpadania, _MaxPredkoscOpadania);
	}

	private void Update()
	{
		for (int i = 0; i != sin.Length; i++)
		{
			sin[i] += sin_delta[i];
		}
		
		// The sideways drift is per frame and not scaled by deltaTime; the sinking is scaled by
		// deltaTime.
		m_COTransform.Translate(	Mathf.Sin(sin[0]) * 0.01f + 
									Mathf.Sin(sin[1]) * 0.02f + 
									Mathf.Sin(sin[2]) * 0.01f,
									0,
									-m_fPredkoscOpadania * Time.deltaTime);
		
		life_time -= Time.deltaTime;
		
		//zniszczyc, jezeli minal czas zycia, lub spadl zbyt nisko.
		if (life_time < 0 || m_COTransform.position.y < 5.0f)
			Destroy(gameObject);
	}
	
	/// <summary>
	/// Fires on every destruction, whether from lifetime, height or other code.
	/// </summary>
	private void OnDestroy()
	{
		if (EventFoodLost != null)
			EventFoodLost(this.gameObject);
	}
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, distance);
    }
	#endregion
}
