/*
 * Plays a springy scale-in animation on its object and then removes this component.
 */
using UnityEngine;

public class ArcadePopup : MonoBehaviour {
	
	int kill_me_timer;
	int popup_me_timer;
	float size;
	float amp;
	float angle;
	public Item_Growable itemgrowable;
	
	Vector3 original;
	
	/// <summary>
	/// Na razie tylko nie wyłacza się podczas zmiany opcji :(
	/// </summary>
	void Awake () 
	{
		// Unless PopUp is called, the component removes itself after three frames.
		kill_me_timer = 3;
		itemgrowable = (Item_Growable) gameObject.GetComponent(typeof(Item_Growable));
	}
	
	void PopUp()
	{
		// These count frames: 180 frames of animation, then removal of the component at 200.
		kill_me_timer = 200;
		popup_me_timer = 180;
		amp = 1;
		angle = 0;
		original = transform.localScale;
		transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (kill_me_timer > 0) 
		{
			kill_me_timer--;
			if (kill_me_timer == 0) Destroy(this);
		}
		
		if (popup_me_timer > 0) 
		{
			popup_me_timer--;
			// Size eases from 0 toward 1 while a sine wobble fades; the result is clamped to
			// 0.01–1.1 of the scale stored in PopUp.
			float newSize = size + Mathf.Sin(angle * 3)*amp;
			amp = Mathf.Lerp(amp, 0, 0.1f);
			size = Mathf.Lerp(size, 1, 0.1f);
			newSize = Mathf.Clamp(newSize, 0.01f, 1.1f);
			angle+=2;
			
			transform.localScale = new Vector3(original.x*newSize, original.y*newSize, original.z*newSize);
		}
	}
}
