/*
 * Polls Unity touch input each frame and routes it first to DialogManager, then to its static
 * events when no dialog consumed it. Each finger's press time is recorded by finger id, so a
 * release within TIME_CLICK seconds counts as a click. Escape goes to both the dialog manager and
 * EventBtnBackPressed. The key and finger-id queries report false while IsActive is false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameInput : MonoBehaviour {

	#region Events
	public static event Action<int> EventBtnDown;
	public static event Action<int> EventBtnUp;
	public static event Action<int> EventBtnClicked;
	public static event Action<int> EventBtnActive;
	public static event Action EventBtnBackPressed;
	#endregion
	
	public DialogManager _DialogManager;
	/// <summary>
	/// A release 0.15 s after its press is a click; one after 0.25 s is not.
	/// </summary>
	public const float TIME_CLICK = 0.19f;
	
	/// <summary>
	/// Static, so disabling input affects every GameInput instance and the static queries.
	/// </summary>
	static bool m_bIsActive = true;
	private Dictionary<int, float> m_vTimeButtonPressed = new Dictionary<int, float>();
	
	public static bool IsActive {
		get {return m_bIsActive;}	
		set {m_bIsActive = value;}
	}
	
	void Awake(){
		Input.multiTouchEnabled = true;
	}

	void Update () 
	{
		if(m_bIsActive)
		{ 
			// Escape is not consumed: the dialog manager and the event both receive it.
			if(GetKeyDown(KeyCode.Escape))
			{
				if(_DialogManager)
					_DialogManager.EvKeyBackPressed();
					
				if(EventBtnBackPressed!=null)
					EventBtnBackPressed();
			}
			for(int i=0; i<Input.touchCount; ++i)
			{
				if(GetTouchDown(i))
				{
					SetTouchPressedTime(GetTouchID(i), Time.time);
					// The button-down event fires only when no DialogManager is assigned or it did
					// not consume the press.
					if(!_DialogManager || !_DialogManager.EvMouseButtonDown( GetTouchID(i), GetTouchPosition(i)))
					{
						if(EventBtnDown!=null)
							EventBtnDown(GetTouchID(i));
					}
				}
				else if(GetTouchUp(i))
				{
					// An id with no recorded press yields 0, so the elapsed time equals Time.time.
					bool bClicked = Time.time - GetTouchPressedTime(GetTouchID(i))<=TIME_CLICK;
					
					if(!_DialogManager || !_DialogManager.EvMouseButtonUp( GetTouchID(i), GetTouchPosition(i), bClicked))
					{
						if(EventBtnClicked!=null && bClicked){
							EventBtnClicked(GetTouchID(i));
						}
						if(EventBtnUp!=null)
							EventBtnUp(GetTouchID(i));
					}
				}
				else if(GetTouchPressed(i))
				{
					if(!_DialogManager || !_DialogManager.EvMouseButton(GetTouchID(i), GetTouchPosition(i)))
					{
						if(EventBtnActive!=null)
							EventBtnActive(GetTouchID(i));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Looks up by finger id, not touch index; with no matching touch it returns the mouse
	/// position.
	/// </summary>
	public static Vector3 GetPosition(int nID)
	{
		for(int i=0; i<Input.touchCount; ++i)
		{
			if(GetTouchID(i)==nID)
				return GetTouchPosition(i);
		}
		
		return Input.mousePosition;
	}
	
	/// <summary>
	/// These take a finger id and return false when that finger is not touching.
	/// </summary>
	public static bool GetMouseButtonDown(int nIndex)
	{
		if(m_bIsActive){
			for(int i=0; i<Input.touchCount; ++i)
			{
				if(GetTouchID(i)==nIndex)
					return GetTouchDown(i);
			}
		
			return false;
		}
		return false;
	}
	
	public static bool GetMouseButton(int nIndex)
	{
		if(m_bIsActive){
			for(int i=0; i<Input.touchCount; ++i)
			{
				if(GetTouchID(i)==nIndex)
					return GetTouchPressed(i);
			}
		
			return false;
		}
		return false;
	}
	
	public static bool GetMouseButtonUp(int nIndex)
	{
		if(m_bIsActive){
			
			for(int i=0; i<Input.touchCount; ++i)
			{
				if(GetTouchID(i)==nIndex)
					return GetTouchUp(i);
			}
			
			return false;
		}
		return false;
	}
	
	public static bool GetKeyUp(KeyCode key)
	{
		if(m_bIsActive)
			return Input.GetKeyUp(key);
		return false;
	}
	
	public static bool GetKeyDown(KeyCode key)
	{
		if(m_bIsActive)
			return Input.GetKeyDown(key);
		return false;
	}
	
	public static bool GetKey(KeyCode key)
	{
		if(m_bIsActive)
			return Input.GetKey(key);
		return false;
	}
	
	public static Vector3 DeltaPosition(int nID)
	{	
		return Input.GetTouch(nID).deltaPosition;
	}
	
	public static bool Moved(int nID)
	{	
		return GetTouchPhase(nID, TouchPhase.Moved);
	}
	
	private void SetTouchPressedTime(int nTouchID, float fTime)
	{
		if(m_vTimeButtonPressed.ContainsKey(nTouchID))
		{
			m_vTimeButtonPressed[nTouchID] = fTime;
		}
		else
		{
			m_vTimeButtonPressed.Add(nTouchID, fTime);
		}
	}
	
	private float GetTouchPressedTime(int nTouchID)
	{
		if(m_vTimeButtonPressed.ContainsKey(nTouchID))
		{
			return m_vTimeButtonPressed[nTouchID];
		}
		
		Debug.Log("Warning : TouchID = " + nTouchID + " not registered");
		return 0;
	}
	
	#region Funciones touch
	//Funciones apoyo Del Touch
	public static bool GetTouchDown(int nTouchIndex)
	{
		// These helpers take a touch index into Input.touches, valid from 0 to touchCount-1.
		return Input.touches[nTouchIndex].phase == TouchPhase.Began;
	}
	
	public static bool GetTouchPressed(int nTouchIndex)
	{	
		// Stationary and Moved both count as held.
		return Input.touches[nTouchIndex].phase == TouchPhase.Stationary || 
				Input.touches[nTouchIndex].phase == TouchPhase.Moved;
	}
	
	public static bool GetTouchUp(int nTouchIndex)
	{	
		// Canceled counts as a release, so a canceled touch can also be reported as a click.
		return Input.touches[nTouchIndex].phase == TouchPhase.Ended || 
				Input.touches[nTouchIndex].phase == TouchPhase.Canceled;
	}
	
	public static bool GetTouchPhase(int nTouchIndex, TouchPhase cPase)
	{	
		return Input.touches[nTouchIndex].phase == cPase;
	}
	
	public static Vector3 GetTouchPosition(int nTouchIndex)
	{	
		return Input.touches[nTouchIndex].position;
	}
	
	public static int GetTouchID(int nTouchIndex)
	{
		return Input.touches[nTouchIndex].fingerId;
	}
	
	#endregion
	
	public static Quaternion CalibrateAccelerometer() {
	    // Builds the rotation that takes the -z axis onto the current reading. Its inverse,
	    // applied by FixAcceleration, maps readings taken in the current device pose back to that
	    // reference.
	    Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), Input.acceleration);
	    return Quaternion.Inverse(rotateQuaternion);
	}

	public static Vector3 FixAcceleration (Vector3 acceleration, Quaternion calibrationQuaternion) {
	    return calibrationQuaternion * acceleration;
	}
}
