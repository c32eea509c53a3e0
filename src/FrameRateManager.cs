/*
 * Sets Unity's target frame rate when the component wakes, to 60 unless changed in the Inspector.
 */
using UnityEngine;

[AddComponentMenu("Util/FrameRateManager")]
public class FrameRateManager : MonoBehaviour 
{
	public int _FPS = 60;
	public Vector2 _ScreenPos;
	
	void Awake()
	{
		Application.targetFrameRate = _FPS;
	}
}
