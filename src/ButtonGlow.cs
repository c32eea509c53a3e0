/*
 * Shifts the UV start of a BorderedGUI and/or FastGUITextureC on the same object by Offset while
 * the left mouse button is held over this object's collider, and restores the original UV start on
 * release. Start records that original value; if both components exist, the FastGUITextureC value
 * is kept. Update raycasts every frame but changes UVs only when the pressed state flips, which
 * was_modified tracks.
 */
using UnityEngine;


public class ButtonGlow : MonoBehaviour
{
    private bool was_modified = false;
    BorderedGUI bGUI;
    FastGUITextureC fGUI;
    Vector2 org_UV_start;

    public Vector2 Offset;


    // Use this for initialization
    void Start ()
    {
        bGUI = GetComponent<BorderedGUI>();
        if (bGUI != null)
            org_UV_start = bGUI.UvStart;
        fGUI = GetComponent<FastGUITextureC>();
        if (fGUI != null)
            org_UV_start = fGUI.UvStart;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    bool is_pressed = false;

        if (Input.GetMouseButton(0))
        {
            RaycastHit hit;
            // The ray runs from the shared GUI camera through the mouse position and has to hit
            // this collider within 100 units.
            if (collider.Raycast(GameMenu.instance.GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100.0f))
                is_pressed = true;
            else
                is_pressed = false;
        }
        else
            is_pressed = false;

        // Edge-triggered, so UpdateUVs runs once per change and not every frame; e.g. an original
        // (0,0) with Offset (0.5,0) gives (0.5,0) while pressed.
        if (is_pressed && !was_modified)
        {
            if (bGUI != null)
            {
                bGUI.UvStart = org_UV_start + Offset;
                bGUI.UpdateUVs();
            }
            if (fGUI != null)
            {
                fGUI.UvStart = org_UV_start + Offset;
                fGUI.UpdateUVs();
            }
            was_modified = true;
        }
        else if (!is_pressed && was_modified)
        {
            if (bGUI != null)
            {
                bGUI.UvStart = org_UV_start;
                bGUI.UpdateUVs();
            }
            if (fGUI != null)
            {
                fGUI.UvStart = org_UV_start;
                fGUI.UpdateUVs();
            }
            was_modified = false;
        }

    }
}
