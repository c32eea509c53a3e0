/*
 * A dialog whose knob is dragged along its right axis between _MinDeltaX and _MaxDeltaX. Releasing
 * the knob at 90% of the maximum or more calls EvUnlocked and hides the dialog; otherwise the knob
 * eases back to the minimum. Pointer events from DialogManager set the target offset, and Update
 * eases the shown offset toward it. The dialog can also hide itself after _HideTime seconds
 * without a drag.
 */
using UnityEngine;

public class DialogSliderOnOf : TDialog 
{
	public Transform _ButtonSlider;
	public Transform _Slider;
	public float _MinDeltaX;
	public float _MaxDeltaX;
	public float _LerpSpeed = 9f;
	
	public bool _HideAfterTime = false;
	public float _HideTime = 5f;
	
	
	//Private
	bool m_bDragEnabled = false;
	
	float m_fCurrentDelta;
	float m_fDestDelta;
	float m_fHideTimer;
	
	Vector3 m_vBtnSliderInitPos;
	Vector3 m_vBtnSliderPrevPos;
	
	/// <summary>
	/// Finger id that owns the drag; moves and releases from other fingers are ignored.
	/// </summary>
	int m_nDragID = -1;
	
	protected virtual void Update()
	{
		UpdateSlider();
	}
	
	protected virtual void UpdateSlider(){
		if(m_fCurrentDelta != m_fDestDelta){
			// Eases by _LerpSpeed*deltaTime of the remaining gap each frame, which is about 15% at
			// a speed of 9 and 60 fps.
			m_fCurrentDelta = Mathf.Lerp(m_fCurrentDelta, m_fDestDelta, _LerpSpeed*Time.deltaTime);
			MoveBtnSlider(m_fCurrentDelta);
		}
		
		// The countdown pauses during a drag and stops once it reaches zero.
		if(_HideAfterTime && !m_bDragEnabled && m_fHideTimer>0)
		{
			m_fHideTimer -= Time.deltaTime; 
			if(m_fHideTimer<=0)
			{
				Visible = false;
			}
		}
	}
	
	public override bool Visible {
		get {return base.Visible;}
		set { 
				base.Visible = value;
				// Showing the dialog restarts the hide timer and snaps the knob to the minimum.
				if(value){
					m_fHideTimer = _HideTime;
					m_fDestDelta = _MinDeltaX;
					m_fCurrentDelta = _MinDeltaX;
					MoveBtnSlider(m_fCurrentDelta);
				}
			}
	}
	
	public override void Awake () {
		base.Awake ();
		m_vBtnSliderInitPos = _ButtonSlider.localPosition;
	}
	
	public override bool EvMouseButtonDown (int nID, Vector3 vPos, Camera coCamera)
	{	
		if(!m_bDragEnabled){
			int ID = CheckBtnPressed(vPos, coCamera);
			if(ID!=-1)
			{
				ButtonPressed(_Buttons[ID].name, nID, vPos);
				return true;
			}
		}
		return false;
	}
	
	protected void ButtonPressed(string strName, int nID, Vector3 vPos)
	{
		m_bDragEnabled = true;
		m_vBtnSliderPrevPos = vPos;
		m_nDragID = nID;
	}
	
	public override void EvMouseButtonUp (int nID, Vector3 vPos, Camera coCamera)
	{		
		if(m_bDragEnabled && m_nDragID == nID)
		{	
			// Tests the eased offset, not the target: with _MaxDeltaX at 3 the threshold is 2.7.
			// On success the knob snaps to the target before EvUnlocked runs.
			if(m_fCurrentDelta >= (0.9f*_MaxDeltaX)){
				m_fCurrentDelta = m_fDestDelta;
				MoveBtnSlider(m_fCurrentDelta);
				EvUnlocked();
				Visible = false;
			}
			else{
				m_fDestDelta = _MinDeltaX;
			}
			
			m_bDragEnabled = false;
		}
	}
	
	public override void EvMouseButton (int nID, Vector3 vPos, Camera coCamera)
	{	
		if(m_bDragEnabled)
		{
			if(m_nDragID == nID){
				Vector3 deltaPos = coCamera.ScreenToWorldPoint(vPos) - coCamera.ScreenToWorldPoint(m_vBtnSliderPrevPos);
				// Pointer movement is converted to world space, divided by the track's x scale,
				// then clamped; with a scale of 2, a move of 0.5 units adds 0.25.
				m_fDestDelta = Mathf.Clamp(m_fDestDelta+(deltaPos.x/(_Slider.localScale.x)), _MinDeltaX, _MaxDeltaX);
				m_vBtnSliderPrevPos = vPos;
			}
		}
		else
		{
			// Sliding onto the knob while the pointer is held also starts a drag.
			int ID = CheckBtnPressed(vPos, coCamera);
			if(ID!=-1)
			{
				ButtonPressed(_Buttons[ID].name, nID, vPos);
			}
		}
	}
	
	void MoveBtnSlider(float fDelta){	
		// The offset is measured from the knob position captured in Awake.
		_ButtonSlider.localPosition = m_vBtnSliderInitPos + _ButtonSlider.right*fDelta;
	}
	
	protected virtual void EvUnlocked()
	{
	}
}
