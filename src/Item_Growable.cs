/*
 * Scales an item up as the player earns points after buying it. Grow compares the current points
 * with the points stored for this item's save id and lerps the chosen axes from the base scale
 * toward IleRazyUrosnie times that scale. It runs shortly after OnCreated and again when the app
 * resumes.
 */
using UnityEngine;
public class Item_Growable : MonoBehaviour {
	
	//inne
	public float IleRazyUrosnie;
	public bool RosnijOsX;
	public bool RosnijOsY;
	public bool RosnijOsZ;
	public float PunktowDoFull;//ile trzeba dac punktów aby wyrosla do konca
	public int ModyfikatorPunktow;//ile trzeba wyrosnac aby uzyskac 1 punkt
	int BuyPoints;//punkty kiedy uzyto item, podczas wyrastania test na punkty
	int save_id;
	
	Vector3 size;
	private Vector3 m_vInitSize;
	private Transform m_COTransform;

	public float SetIleRazyUrosnie
	{
		set
		{
			// Divides the current scale by the factor and makes the result the base, so full
			// growth brings the item back to its size before the call; Awake must have run first.
			m_COTransform.localScale /=value;
			IleRazyUrosnie = value;
			m_vInitSize = m_COTransform.localScale;
		}
	}

	void Awake()
	{
		m_COTransform = transform;
		m_vInitSize = m_COTransform.localScale;
	}

	public void OnCreated(int SaveID)
	{
		save_id = SaveID;
		Invoke("Grow",0.1f);
	}
	public void Grow () 
	{
		BuyPoints = SaveGame.getItemBuyPoints(save_id);
		// Example: bought at 200 points, now 250, and PunktowDoFull 100 give t = 0.5, so with
		// IleRazyUrosnie 3 a base of 1 becomes 2.
		float t = SaveGame.Points - BuyPoints;
		
		t = Mathf.Clamp(t, 0, PunktowDoFull);
		t = t / PunktowDoFull;
		
		size = m_vInitSize;
		
			if (RosnijOsX) 
            {
            size.x = Mathf.Lerp (m_vInitSize.x, m_vInitSize.x * IleRazyUrosnie, t);
            }
            if (RosnijOsY)
            {
			size.y = Mathf.Lerp (m_vInitSize.y, m_vInitSize.y * IleRazyUrosnie, t);
            }
            if (RosnijOsZ)
            {
			size.z = Mathf.Lerp (m_vInitSize.z, m_vInitSize.z * IleRazyUrosnie, t);
            }
			
		m_COTransform.localScale = size;
	}

	void OnApplicationPause(bool bPause)
	{
		if( !bPause)
			Grow();
	}
}
