/*
 * Scrolls a menu object vertically by dragging on this object's collider, easing its local y
 * toward a target offset each frame while it is visible. On release the target is clamped to
 * between 0 and MaxY, and onWlotStart resets the offset.
 */
using UnityEngine;

public class VerticalScroll : MonoBehaviour
{
	public Camera								MenuCamera;
	public float								MaxY;
	public GameObject							Scrolled;
	public bool									AutoScroll;
	
	private float								orginal_y;
	private float								selector_y;
	private float								selector_y_target;
	
	
	private bool								grabed;
	private Vector3								grap_point;
	private Vector3								orginal_pos;
	
	void Start ()
	{
		
		orginal_pos = Scrolled.transform.localPosition;
		orginal_y = Scrolled.transform.localPosition.y; 
	}
	
	void Update ()
	{
		if(!Scrolled.renderer.isVisible)
		{
			return;
		}
		// Moves 30% of the remaining gap per frame: going from 0 toward 1 it reaches 0.3, then
		// 0.51.
		selector_y = Mathf.Lerp(selector_y, selector_y_target, 0.3f);
		orginal_pos.y = orginal_y + selector_y;
		Scrolled.transform.localPosition = orginal_pos;
		if(Input.GetMouseButtonDown(0))
		{
			
			RaycastHit hit;
			if(collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				grabed = true;
				grap_point = hit.point;
				// Returning here means the drag delta is first applied on the next frame.
				return;
			}
		}
		RaycastHit hit2;
		if(grabed)
		{
			if(collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit2, Mathf.Infinity))
			{
				Vector3 vec = grap_point - hit2.point;
				vec.x = 0;
				vec.z = 0;
				// Subtracting grab minus current adds the finger's y movement, so dragging up by
				// 0.5 raises the target by 0.5.
				selector_y_target -= vec.y;
				grap_point = hit2.point;
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			grabed = false;
			OgraniczSlidera();
		}
		else if(AutoScroll && !grabed)
		{
			// With auto-scroll on and no finger on the list, it drifts upward 0.02 per frame; past
			// MaxY the view jumps back to -9.6 to loop.
			selector_y_target += 0.02f;
			if(selector_y_target > MaxY)
			{
				selector_y = -9.6f;
				selector_y_target = -9.6f;
			}
		}
	}
	
	void OgraniczSlidera(){
		if(selector_y_target > MaxY)
		{
			selector_y_target = MaxY;
		}
		
		if(selector_y_target < 0)
		{
			selector_y_target = 0;; 
		}
	}
	void onWlotStart()
	{
		if(AutoScroll)
		{
			selector_y = -7.6f;
			selector_y_target = -7.6f;
		}
		else
		{
			selector_y = 0;
			selector_y_target = 0;
		}
	}
	
	
}
