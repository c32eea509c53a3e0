/*
 * Sets the start UV of the FastGUITextureC on this object to _AndroidPosUV.
 */
using UnityEngine;

public class IconPlatform : MonoBehaviour {
	
	public Vector2 _AndroidPosUV;
	public Vector2 _iOSPosUV;
	public Vector2 _AmazonPosUV;
	
	void Start () {
		FastGUITextureC uv = (FastGUITextureC)GetComponent(typeof(FastGUITextureC));
		uv.SetStartUV(_AndroidPosUV);
	}
	
}
