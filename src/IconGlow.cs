/*
 * Fades this object's material alpha toward 1 while mouse button 0 is held over BBox, as seen from
 * GameMenu.instance.GUICamera, and toward 0 otherwise.
 */
using UnityEngine;

public class IconGlow : MonoBehaviour {
	
	public Collider BBox;
	private float alpha;
	private float alpha_target;
	private Color org_color;
	
	// Use this for initialization
	void Start () {
		org_color = renderer.material.color;
		if (BBox == null) {
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButton (0)) {
			RaycastHit hit;
			if (BBox.collider.Raycast (GameMenu.instance.GUICamera.ScreenPointToRay (Input.mousePosition), out hit, 100)) {
				alpha_target = 1;
			} else {
				alpha_target = 0;
			}
		} else {
			alpha_target = 0;
		}
		
		if (Mathf.Abs (alpha_target - alpha) > 0.01f) {
			// Moves halfway each frame; starting from 0 it takes seven frames to get within 0.01
			// of 1, after which updates stop.
			alpha = Mathf.Lerp (alpha, alpha_target, 0.5f);
			org_color.a = alpha;
			renderer.material.color = org_color;
		}
		
		
	}
}
