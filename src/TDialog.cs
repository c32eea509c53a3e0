/*
 * Base class for dialogs driven by DialogManager. Visibility and activity go through an optional
 * _DialogInOut and fall back to the GameObject's active state. It hit-tests its _Buttons colliders
 * for presses and exposes overridable pointer, focus and key hooks. It reports the end of showing,
 * the end of hiding and its destruction by name through Action fields that the manager subscribes
 * to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TDialog : MonoBehaviour 
{
	public enum EButtonType
	{
		YES,
		NO
	}
		
	#region PublicVariables
	public DialogInOut _DialogInOut;
	
	/// <summary>
	/// Array order decides which button wins when a ray crosses several.
	/// </summary>
	public Collider[] _Buttons;
	
	public bool _IsModal = false;
	public bool IsModal{
		get{return _IsModal;}
		set{_IsModal = value;}
	}
	
	public virtual bool Visible {
		get { 	if(_DialogInOut)
					return _DialogInOut.Visible;
				
				return gameObject.activeSelf;	} 

		// Without a _DialogInOut the change is instant, so the end-of-transition callback fires
		// right here.
		set {	if(_DialogInOut){
						_DialogInOut.Visible = value;
					}
					else
					{
						gameObject.SetActive(value);
						if(value)
							EvEndShowing();
						else
							EvEndHiding();
					}
			}
	}
	
	public virtual bool IsActive{
		get {	if(_DialogInOut)
				return _DialogInOut.IsActive;
				return gameObject.activeSelf; }
	}
	
	public virtual bool IsDraging{
		get {return false; }
		set {}
	}
	
	public Action<string> EvDialogEndShowing;
	public Action<string> EvDialogEndHiding;
	public Action<string> EvDialogDestroyed;
	#endregion
	
	#region MainFunctions
	public virtual void Awake()
	{
		// With a _DialogInOut, the end callbacks come from its transition events instead of the
		// Visible setter.
		if(_DialogInOut)
		{
			//Registrar funciones cuando esconda o se muestre el dialog
			_DialogInOut._EvHidingEnd+=EvEndHiding;
			_DialogInOut._EvShowingEnd+=EvEndShowing;
		}
	}
	#endregion

	#region Callbacks
	
	/// <summary>
	/// Returns the index of the first button collider hit by the ray, or -1 when nothing is hit or
	/// the dialog is inactive.
	/// </summary>
	protected virtual int CheckBtnPressed(Vector3 vPos, Camera coCamera)
	{
		if(IsActive){
			Ray ray = coCamera.ScreenPointToRay(vPos);
			RaycastHit hit;
		
			for(int i=0; i<_Buttons.Length; ++i)
			{
				
				if(_Buttons[i].Raycast(ray, out hit, Mathf.Infinity)){
					return i;
				}
			}
		}
		return -1;
	}
	
	public virtual bool EvMouseClick(int nID, Vector3 vPos, Camera coCamera)
	{
		return false;
	}
	
	public virtual bool EvMouseButtonDown (int nID, Vector3 vPos, Camera coCamera)
	{	
		int ID = CheckBtnPressed(vPos, coCamera);
		
		if(ID!=-1)
		{
			ButtonPressed(_Buttons[ID].name);
			return true;
		}
		return false;
	}
	
	public virtual void EvMouseButtonUp (int nID, Vector3 vPos, Camera coCamera)
	{
	}
	
	public virtual void EvMouseButton (int nID, Vector3 vPos, Camera coCamera)
	{
	}
	
	public virtual void EvGotFocus()
	{
	}
	
	public virtual void EvLostFocus()
	{
	}
	
	public virtual void EvKeyESCPressed()
	{
	}
	
	public virtual void EvEndShowing()
	{
		if(EvDialogEndShowing!=null)
			EvDialogEndShowing(name);
	}
	
	public virtual void EvEndHiding()
	{
		if(EvDialogEndHiding!=null)
			EvDialogEndHiding(name);
	}
	
	protected virtual void ButtonPressed(string strName)
	{
		print("Mouse button pressed on " + strName + " Parent -> "+(transform.parent ? transform.parent.name : string.Empty));
	}
	
	public virtual void OnDestroy()
	{
		// DialogManager unregisters the dialog by name on this call.
		if(EvDialogDestroyed!=null)
			EvDialogDestroyed(name);
	}
	
	[ContextMenu("Set Buttons")]
	public void SetButtons()
	{
		// GetComponentsInChildren includes this object's own collider, which is removed so the
		// dialog body is not counted as a button.
		List<Collider> vButtons =  new List<Collider>(GetComponentsInChildren<Collider>());
		if(vButtons.Contains(collider))
			vButtons.Remove(collider);
		_Buttons =  vButtons.ToArray();
	}
	#endregion
}
