/*
 * Places an object inside a parent area in the GUI camera's world space, either its parent
 * IconGlue's renderer bounds or, with no parent, the whole screen. The parent is placed first by
 * recursion, so a chain settles top-down within one call. ParentDelta picks a spot in the parent
 * where this object fits, and LocalDelta then shifts it by multiples of its own size.
 */
using UnityEngine;

public class IconGlue : MonoBehaviour
{
	public IconGlue Parent;
	public Vector2 ParentDelta;

	public Vector2 LocalDelta;
	void Awake()
	{
	
	}
	
	void Update () 
	{

	}

	void OnEnable()
	{

	}

	public void UpdateLepy(Camera GUICamera)
	{
		Bounds cPBounds = new Bounds(Vector3.zero, Vector3.zero);
		if(Parent == null)
		{
			cPBounds.SetMinMax(GUICamera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)), GUICamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)));
		}
		else
		{
			Parent.UpdateLepy(GUICamera);
			cPBounds = Parent.renderer.bounds;
		}

		Vector3 vPos = transform.position;
		Vector3 vToCopy = cPBounds.min;
		vToCopy.z = vPos.z;
		// The travel range is parent width minus this object's width: with parent x from 0 to 10,
		// extent 1 and ParentDelta.x 0.5, x = 0 + 1 + (10 − 1 − 1) × 0.5 = 5, centred; 0 touches
		// the left edge and 1 the right.
		vToCopy.x += renderer.bounds.extents.x + (cPBounds.max.x - renderer.bounds.extents.x - (cPBounds.min.x+renderer.bounds.extents.x)) * ParentDelta.x;
		// The 1 − ParentDelta.y term inverts Y, so ParentDelta.y 0 sits at the top of the parent
		// and 1 at the bottom.
		vToCopy.y += renderer.bounds.extents.y + (cPBounds.max.y - renderer.bounds.extents.y - (cPBounds.min.y+renderer.bounds.extents.y)) * (1.0f-ParentDelta.y);
		// LocalDelta 1 moves the object one full width or height; the original z is kept.
		vToCopy.x += renderer.bounds.size.x * LocalDelta.x;
		vToCopy.y += renderer.bounds.size.y * LocalDelta.y;
		transform.position = vToCopy;
	}
}
