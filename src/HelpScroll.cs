/*
 * Scrolls the Scrolled object vertically as the user drags across this object's collider, and does
 * nothing while Scrolled's renderer is off-screen. Each Update eases a current offset toward a
 * target offset and adds it to Scrolled's starting local y. Pressing and dragging move the target,
 * and releasing clamps it to 0..MaxY.
 */
using UnityEngine;

public class HelpScroll : MonoBehaviour
{
    public Camera MenuCamera;
    public float MaxY;
    public GameObject Scrolled;
    public bool  AutoScroll;
 
    float orginal_y;
    
    float selector_y;
    float selector_y_target;

    bool  grabed;
    Vector3 grap_point;

    Vector3 orginal_pos;

	void Start ()
    {
        orginal_pos = Scrolled.transform.localPosition;
        orginal_y=Scrolled.transform.localPosition.y;
	}

	void Update ()
    {
		if (!Scrolled.renderer.isVisible) 
		{
            return;
        }

        // Closes 30% of the remaining gap each frame: with offset 0 and target 10 it goes 3, then
        // 5.1, then 6.57.
        selector_y = Mathf.Lerp(selector_y, selector_y_target, 0.3f);
        orginal_pos.y = orginal_y+selector_y;
        Scrolled.transform.localPosition = orginal_pos;
 
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
        {
            grabed = true;
            grap_point = hit.point;
            return;
        }

        RaycastHit hit2;
        if (grabed && collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit2, Mathf.Infinity))
        {
            // If the hit point rises by 0.5, delta.y is -0.5 and the target rises by 0.5, so the
            // content follows the pointer.
            Vector3 delta = grap_point - hit2.point;
            delta.x = 0;
            delta.z = 0;
            selector_y_target -= delta.y;
            grap_point = hit2.point;
        }

        if (Input.GetMouseButtonUp(0))
        {
            grabed = false;
            OgraniczSlidera();
        }
	}

    private void OgraniczSlidera()
    {
        if (selector_y_target>MaxY)
        {
            selector_y_target=MaxY;
        }

        if (selector_y_target<0)
        {
            selector_y_target=0;    
        }
    }

    private void onWlotStart()
    {
        if (AutoScroll)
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
