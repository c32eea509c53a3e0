/*
 * Holds a first-in, first-out queue of shop items that one scene-wide instance fills through
 * AddItem and drains through getItem, which returns null when the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewItemQueue : MonoBehaviour {
	public static NewItemQueue instance;
	[HideInInspector]
	public bool new_items_available;
	private List<Item_Shop> items = new List<Item_Shop>();
	
	void Awake()
	{
		if (instance != null) {
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		}
		instance = this;
	}
	
	void Update()
	{
	}
	
	public void AddItem(Item_Shop new_item)
	{
		// Only items whose WarunekPojawienia is above 3 are queued.
		if(new_item.WarunekPojawienia > 3)
			items.Add(new_item);
		new_items_available = true;
	}
	
	public int GetItemsNo()
	{
		return items.Count;
	}
	
	public Item_Shop getItem()
	{
		Item_Shop item = null;
		if(items.Count > 0)
		{
			item = items[0];
			items.RemoveAt(0);
		}
		return item;
	}
	
	public void clearItems()
	{
		items.Clear();
	}
}
