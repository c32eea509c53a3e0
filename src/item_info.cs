/*
 * Carries an item's save id and type, hidden from the Inspector.
 */
using UnityEngine;

public class item_info : MonoBehaviour {
	[HideInInspector]
	public int save_id;
	[HideInInspector]
	public eTypPrzedmiotu Typ;
}
