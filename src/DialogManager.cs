/*
 * Keeps a registry of TDialog objects keyed by GameObject name, tracks which ones are open in
 * stacking order, and decides which one holds input focus. GameInput forwards pointer and back-key
 * events here. The focused dialog, or the dialog hit by a raycast on the dialog layer, receives
 * them, and a true return tells GameInput the event was consumed. Dialogs report the end of hiding
 * and their destruction back through their callbacks, which keep the opened list and the focus in
 * step. The last entry of the opened list is the top dialog, and when sorting is on, each dialog's
 * depth follows its list position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogManager : TSingleton<DialogManager> 
{
	/// <summary>
	/// Layer index rather than a mask; it is shifted into a mask for the raycast, so 8 becomes 256.
	/// </summary>
	public int _DialogLayer = 8;
	public Camera _Camera;
	/// <summary>
	/// When set, each focus or stacking change repositions the opened dialogs in depth by their
	/// list order.
	/// </summary>
	public bool _SortDialogs;
	public TDialog[] _Dialogs;
	
	//Callbacks
	public static Action<TDialog> EventDialogOpened;

	private Dictionary<string, TDialog> m_vDialogs = new Dictionary<string, TDialog>();
	/// <summary>
	/// Opened dialogs in stacking order; the last element is the top one and normally the focused
	/// one.
	/// </summary>
	private List<TDialog> m_vOpenedDialogs= new List<TDialog>();
	
	private TDialog m_coFocusDialog = null;
	
	public int NumOpenedDialogs {
		get {return m_vOpenedDialogs.Count;} 
	}
	
	public int NumDialogs {
		get {return m_vDialogs.Count;} 
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for an unregistered name, while the Show and Hide methods only
	/// log.
	/// </summary>
	public TDialog this[string name] {
		get {return m_vDialogs[name];} 
	}
	
	protected override void Awake()
	{	
		base.Awake();
		//Registrar los dialogos que estan en la escena
		for(int i=0; i<_Dialogs.Length; ++i){
			AddDialog(_Dialogs[i]);
			if(!_Dialogs[i]._DialogInOut && _Dialogs[i].gameObject.activeSelf){
				m_vOpenedDialogs.Add(_Dialogs[i]);
			}
		}
	}
	
	void Update () 
	{
	}

	#region Gestion Dialogs
	public void AddDialog(TDialog coNewDialog)
	{
		// Because dialogs are keyed by GameObject name, a second dialog with the same name is
		// rejected and never gets its callbacks hooked.
		if(!m_vDialogs.ContainsKey(coNewDialog.name)){
			m_vDialogs.Add(coNewDialog.name, coNewDialog);
			coNewDialog.EvDialogEndHiding+=EvDialogEndHiding;
			coNewDialog.EvDialogDestroyed+=RemoveDialog;
		}
		else
		{
			print("Istnieje juz dialog o nazwie = "+coNewDialog.name);
		}
	}
	
	public void RemoveDialog(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			// A destroyed dialog also leaves the opened list and gives up focus.
			EvDialogEndHiding(strDialogName);
			// Removal comes after EvDialogEndHiding, which still looks the dialog up by name.
			m_vDialogs.Remove(strDialogName);
		}
	}
	
	public void ShowDialogAt(string strDialogName, Vector3 vPos){
		if(m_vDialogs.ContainsKey(strDialogName)){
			m_vDialogs[strDialogName].transform.position = vPos;
			ShowDialog(strDialogName);
		}
		else
		{
			print("Error - Nie ma dialogu o nazwie = "+strDialogName);
		}
	}
	
	public void ShowDialog(string strDialogName){
		if(m_vDialogs.ContainsKey(strDialogName)){
			m_vDialogs[strDialogName].Visible = true;
			// Opens normally unless a different modal dialog holds focus; showing the modal dialog
			// itself also takes this branch.
			if(m_coFocusDialog==null || !m_coFocusDialog.IsModal || m_coFocusDialog==m_vDialogs[strDialogName])
			{
				if(!m_vOpenedDialogs.Contains(m_vDialogs[strDialogName]))
				{
					m_vOpenedDialogs.Add(m_vDialogs[strDialogName]);
				}
				SetFocusOn(m_vDialogs[strDialogName]);
				
				if(EventDialogOpened!=null){
					EventDialogOpened(m_vDialogs[strDialogName]);
				}
			}
			else{
				if(m_vOpenedDialogs.Contains(m_vDialogs[strDialogName]))
				{
					m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
				}
				// Slots the dialog just below the top so the modal focus stays above it: with [A,
				// M] and M modal, showing B gives [A, B, M]. Focus does not change.
				m_vOpenedDialogs.Insert(m_vOpenedDialogs.Count-1, m_vDialogs[strDialogName]);
				if(_SortDialogs){
					SimpleDialogSortZPlus();
				}
				if(EventDialogOpened!=null){
					EventDialogOpened(m_vDialogs[strDialogName]);
				}
			}
		}
		else
		{
			print("Error - Nie ma dialogu o nazwie = "+strDialogName);
		}
	}
	
	/// <summary>
	/// Only flips Visible. The opened list and focus are updated when the dialog raises
	/// EvDialogEndHiding, which happens at once without a _DialogInOut and otherwise when its
	/// transition ends.
	/// </summary>
	public void HideDialog(string strDialogName){
		if(m_vDialogs.ContainsKey(strDialogName)){
			m_vDialogs[strDialogName].Visible = false;
		}
		else
		{
			print("Error - Nie ma dialogu o nazwie = "+strDialogName);
		}
	}
	
	public bool IsDialogVisible(string strDialogName){
		if(m_vDialogs.ContainsKey(strDialogName)){
			return m_vDialogs[strDialogName].Visible;
		}
		else
		{
			print("Error - Nie ma dialogu o nazwie = "+strDialogName);
			return false;
		}
	}
	
	/// <summary>
	/// Compares by name, so the result is false when nothing has focus.
	/// </summary>
	public bool HasFocus(string strDialogName)
	{
		if(m_coFocusDialog!=null && m_coFocusDialog.name==strDialogName){
			return true;
		}
		return false;
	}
	
	public void EvKeyBackPressed()
	{
		if(m_coFocusDialog && m_coFocusDialog.IsActive)
		{
			m_coFocusDialog.EvKeyESCPressed();
		}
	}
	
	/// <summary>
	/// The name must be registered, since the dictionary indexer is used directly. If the hidden
	/// dialog had focus, focus passes to the new top of the opened list, or stays empty if no
	/// dialogs remain.
	/// </summary>
	public void EvDialogEndHiding(string strDialogName)
	{
		m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
		if(m_coFocusDialog!=null && m_vDialogs[strDialogName]==m_coFocusDialog){
			m_coFocusDialog = null;
			if(m_vOpenedDialogs.Count>0){
				SetFocusOn(m_vOpenedDialogs[m_vOpenedDialogs.Count-1]);
			}
		}
	}
	
	public bool EvMouseButtonDown(int nID, Vector3 vPos)
	{
		// A modal focused dialog captures every press wherever it lands and blocks the raycast to
		// other dialogs.
		if(m_coFocusDialog && m_coFocusDialog.IsModal)
		{
			m_coFocusDialog.EvMouseButtonDown(nID, vPos, _Camera);
			return true;
		}

		// The ray uses the finger's current position looked up by id, falling back to the mouse
		// position, while the dialog itself receives vPos as given.
		Ray ray = _Camera.ScreenPointToRay(GameInput.GetPosition(nID));
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1<<_DialogLayer)){
			TDialog coDialog = hit.transform.GetComponent<TDialog>();
			if(coDialog && coDialog.IsActive)
			{
				SetFocusOn(coDialog);
				m_coFocusDialog.EvMouseButtonDown(nID, vPos, _Camera);
				return true;
			}
			// A hit on an inactive dialog, or on a collider without a TDialog, is not consumed.
			return false;
		}
		return false;		
	}
	
	public bool EvMouseButtonUp(int nID, Vector3 vPos, bool bClicked)
	{
		// Release goes to the focused dialog wherever the pointer is, so a dialog that took the
		// press keeps the gesture. The click is delivered before button up.
		if(m_coFocusDialog)
		{
			if(bClicked)
				m_coFocusDialog.EvMouseClick(nID, vPos, _Camera);
			m_coFocusDialog.EvMouseButtonUp(nID, vPos, _Camera);
			return true;
		}
		return false;
	}
	
	public bool EvMouseButton(int nID, Vector3 vPos)
	{
		if(m_coFocusDialog)
		{
			m_coFocusDialog.EvMouseButton(nID, vPos, _Camera);
			return true;
		}
		return false;
	}
	
	#endregion
	//-----------------------------------------------------------------------------------------
	#region Funciones de apoyo
	
	void SetFocusOn(TDialog coDialog)
	{
		// Re-focusing the current dialog does nothing, so no callbacks fire twice. The new focus
		// is moved to the end of the opened list; this reads the last element, so the list must
		// hold at least one dialog here.
		if(m_coFocusDialog != coDialog)
		{
			if(m_coFocusDialog){
				m_coFocusDialog.EvLostFocus();
			}
			
			m_coFocusDialog = coDialog;
			if(m_coFocusDialog){
				m_coFocusDialog.EvGotFocus();
				
				if(m_vOpenedDialogs[m_vOpenedDialogs.Count-1] != m_coFocusDialog)
				{
					m_vOpenedDialogs.Remove(m_coFocusDialog);
					m_vOpenedDialogs.Add(m_coFocusDialog);
				}
				if(_SortDialogs){
					if(m_vOpenedDialogs.Count>1)
						SimpleDialogSortZPlus();
				}
			}
		}
	}
	
	void SimpleDialogSortZPlus()
	{
		// Splits the clip range into Count+2 slices and places dialog i at far minus (i+2) slices
		// along the view, keeping x and y. With near 0.3, far 100.3 and 3 dialogs, a slice is 20,
		// which gives distances 60.3, 40.3 and 20.3, so later entries sit nearer the camera.
		float offsetCZ = (_Camera.farClipPlane - _Camera.nearClipPlane) / (m_vOpenedDialogs.Count+2);
		
		Vector3 vCamPos = _Camera.transform.position;
		Vector3 vPos;
		for(int i=0; i<m_vOpenedDialogs.Count; ++i)
		{
			vPos = m_vOpenedDialogs[i].transform.position;
			// Only the z component of the forward offset is used, added to the camera's z.
			vPos.z = (_Camera.transform.forward*(_Camera.farClipPlane - (i+2)*offsetCZ)).z + vCamPos.z;
			m_vOpenedDialogs[i].transform.position = vPos;
		}
	}
	
	
	
	void DialogSort()
	{
		float offsetCZ = (_Camera.farClipPlane - _Camera.nearClipPlane) / (m_vOpenedDialogs.Count+2);
		Vector3 vPos;
		for(int i=0; i<m_vOpenedDialogs.Count; ++i)
		{
			// Projecting to the screen and back with z set to 0 gives the point on the camera
			// plane under the dialog. It is then pushed forward by the same slice distances as in
			// SimpleDialogSortZPlus, which moves it on all three axes.
			vPos = _Camera.WorldToScreenPoint(m_vOpenedDialogs[i].transform.position);
			vPos.z = 0;
			vPos = _Camera.ScreenToWorldPoint(vPos);
			
			vPos += _Camera.transform.forward*(_Camera.farClipPlane - (i+2)*offsetCZ);
			m_vOpenedDialogs[i].transform.position = vPos;
		}
	}
	
	#endregion
}
