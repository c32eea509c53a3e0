using UnityEngine;

public class AlignToScreen : MonoBehaviour {
	public Camera _ReferenceCamera;
	public Vector3 _Coordinates = Vector3.zero;
	
	public enum EMonoMessages
	{
		START,
		ON_ENABLED,
	}
	public EMonoMessages _WhenToAlign = EMonoMessages.START;
	
	//Resize to large or medium screens
	public float _SmallScreenSize = 4f;
	public float _MediumScreenSize = 6.5f;
	
	
	public float _MediumScreenScale = 1f;
	public float _LargeScreenScale = 1f;
	
	
	public string _BroadcastMessage;
	
	private float _ScreenInches = 4f;
	
	
	// Use this for initialization
	public void Start () 
	{
		if(_WhenToAlign == EMonoMessages.START)
		{
			//Resize according the current screen size dpi
			if ( Screen.dpi != 0 )
			{
				//calculate the device screen size in inches
				_ScreenInches = Mathf.Sqrt( Mathf.Pow(Screen.width,2) +
					Mathf.Pow(Screen.height,2) ) / Screen.dpi;
				
				// Diagonal in inches from pixels over dpi; at 1080x1920 and 440 dpi that is about
				// 5.0, above 4 and not above 6.5, so the medium scale applies.
				if ( _ScreenInches > _MediumScreenSize )
				{
					//resize to large scale
					transform.localScale = Vector3.one * _LargeScreenScale;
				}
				else if ( _ScreenInches > _SmallScreenSize )
				{
					//resize to medium scale
					transform.localScale = Vector3.one * _MediumScreenScale;
				}
			}
			
			if ( _ReferenceCamera != null )
			{
				// _Coordinates x and y are fractions of the screen (0.5, 0.5 is the centre); z is
				// the distance from the camera.
				transform.position = _ReferenceCamera.ScreenToWorldPoint(new Vector3(
					_Coordinates.x * Screen.width,
					_Coordinates.y * Screen.height,
					_Coordinates.z));
			}
			
			
			// A null field differs from string.Empty too, so a null name still reaches
			// BroadcastMessage.
			if ( _BroadcastMessage != string.Empty ) 
			{
				gameObject.BroadcastMessage( _BroadcastMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnEnable ()
	{
		// Same steps as Start, but run on every enable, so the object realigns each time it is
		// activated.
		if(_WhenToAlign == EMonoMessages.ON_ENABLED)
		{
			//Resize according the current screen size dpi
			if ( Screen.dpi != 0 )
			{
				//calculate the device screen size in inches
				_ScreenInches = Mathf.Sqrt( Mathf.Pow(Screen.width,2) +
					Mathf.Pow(Screen.height,2) ) / Screen.dpi;
				
				if ( _ScreenInches > _MediumScreenSize )
				{
					//resize to large scale
					transform.localScale = Vector3.one * _LargeScreenScale;
				}
				else if ( _ScreenInches > _SmallScreenSize )
				{
					//resize to medium scale
					transform.localScale = Vector3.one * _MediumScreenScale;
				}
			}
			
			if ( _ReferenceCamera != null )
			{
				transform.position = _ReferenceCamera.ScreenToWorldPoint(new Vector3(
					_Coordinates.x * Screen.width,
					_Coordinates.y * Screen.height,
					_Coordinates.z));
			}
			
			
			if ( _BroadcastMessage != string.Empty ) 
			{
				gameObject.BroadcastMessage( _BroadcastMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
}
