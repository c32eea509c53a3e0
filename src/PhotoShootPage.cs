/*
 * Shows a logo and keeps screen-aligned objects in place while the page is shown. onWlotStart
 * aligns them and enables Update, which realigns on any orientation change, and onWylotEnd
 * disables it again.
 */
using UnityEngine;

public class PhotoShootPage : MonoBehaviour 
{
	public GameObject		_MainTankLogo;
	
	public AlignToScreen[] 	_ObjectsToAlign;
	public Camera			_GuiCamera;
	public Transform		_FrameParent;
	
	private ScreenOrientation		m_eCurrentOrientation;
	
	
	void Start () 
	{
		enabled = false;
	}
	
	
	void onWlotStart()
	{
		if( _MainTankLogo )
		{
			_MainTankLogo.SetActive( true );
		}
		
		m_eCurrentOrientation = Screen.orientation;
		AlignObjects();

		enabled = true;
	}
	void onWlotEnd()
	{
	}
	void onWylotEnd()
	{
		if( _MainTankLogo )
		{
			_MainTankLogo.SetActive( false );
		}
		
		enabled = false;
	}
	
	void Update()
	{
		//check camera orientation change
		if( m_eCurrentOrientation != Screen.orientation )
		{
			AlignObjects();
			m_eCurrentOrientation = Screen.orientation;
		}
	}
	
	/// <summary>
	/// The frame scale follows camera size: an orthographic size of 8.5 gives 1.95, and 4.25 gives
	/// 0.975.
	/// </summary>
	void AlignObjects()
	{
		//update frame scale
		_FrameParent.localScale = Vector3.one*1.95f*_GuiCamera.orthographicSize/8.5f;
		
		foreach( AlignToScreen coAlignToScreen in _ObjectsToAlign )
		{		
			coAlignToScreen.Start();
		}
	}
}
