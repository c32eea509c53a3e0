/*
 * Lets the player drag a decoration sideways in move mode. It keeps SaveGame.MoveableItem counting
 * the enabled movable items and stores each dragged x position in PlayerPrefs.
 */
using UnityEngine;
public class Item_Movable : MonoBehaviour {

	public GameObject root;
	
		//inne zmienne
	bool grabbed;
	private Vector3 screenSpace;
	private Vector3 offset;
	
	int item_id;
	#region Methods

	void OnEnable()
	{
		SaveGame.MoveableItem ++;

	}

    void OnDisable()
    {
        SaveGame.MoveableItem--;
    }

	void Grabbed()
	{
		grabbed = true;
		 
        // Records the grab point's depth and offset, so the item keeps its position relative to
        // the cursor instead of snapping its pivot to it.
        screenSpace = Camera.main.WorldToScreenPoint(root.transform.position);
        offset = root.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
	}
	
	void SendItemID(int id)
	{
		item_id = id;
	}
	
	#endregion Methods

	void Update()
	{
		if (GameMenu.instance.MoveItemsMode && grabbed && Input.GetMouseButton(0))
		{
			Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
			Vector3 pos = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
			// Only x follows the pointer, clamped to -31 to 31; y is kept.
			pos.x = Mathf.Clamp(pos.x, -31f, 31f); 
			pos.y = root.transform.position.y;
			root.transform.position = pos;
			Tutorial.instance.plantMoved = true;
			// Saved on every frame of the drag under a key built from item_id.
			PlayerPrefs.SetFloat("OverridePos_"+item_id.ToString(), pos.x);
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			grabbed = false;
		}
	}
}
