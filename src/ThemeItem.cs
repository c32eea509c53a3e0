/*
 * Selector entry: draws its theme icon on ThemeIcon and holds that theme's id.
 */
using UnityEngine;

public class ThemeItem : MonoBehaviour {
	public GameObject ThemeIcon;
	public int id;
	
	void Start () {
	}
	
	public void UpdateIcon(Texture2D icon)
	{
		ThemeIcon.renderer.material.SetTexture("_MainTex", icon);
	}
	
	public void UpdateID(int new_id)
	{
		id = new_id;
	}
}
