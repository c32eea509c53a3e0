/*
 * Drives an options page of on/off labels. HandleOptions flips the saved setting for the pressed
 * button and runs the cloud or sign-in action where needed. UpdateButtons then rewrites every
 * label from the current state through localized text keys. Static events from localization,
 * cloud, sign-in and the baby-mode dialog also trigger a refresh; they are subscribed in Awake and
 * removed in OnDestroy. Two static events of its own let other code react to the sound and cloud
 * buttons, and editor gizmos draw each label's bounds against the allowed size.
 */
using UnityEngine;

public class OptionsPage : MonoBehaviour 
{
	public TextMesh GooglePlusText;
	public TextMesh ClockText;
	public TextMesh SoundText;
	public TextMesh CameraText;
	public TextMesh _iCloudText;
	public TextMesh _BabyModeText;
	public Transform _iCloudParent;
	public GameObject _iCloudLabel;
	public GameObject _iCloudButton;
	
	
	public Vector2		_MaxSize = Vector2.one;
	public float		_MaxCharacterSize = 1.0f;
	
	void Awake()
	{
		// These events are static, so each subscription must be removed in OnDestroy, or a
		// destroyed page would still be called.
		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
		DialogBabyModeOnOf.EventSliderUnlocked += EvBabyModeUnlocked;
		IDCloudManager.EventCloudEnabled += EvCloudEnabled;
		IDCloudManager.EventCloudDisabled += EvCloudDisabled;
		
		IDGameCenterWrapper.EventPlayerAuthenticated += EvPlayerAuthenticated;
		
	}
	
	void OnDestroy()
	{
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
		DialogBabyModeOnOf.EventSliderUnlocked -= EvBabyModeUnlocked;		
		IDCloudManager.EventCloudEnabled -= EvCloudEnabled;
		IDCloudManager.EventCloudDisabled -= EvCloudDisabled;
		IDGameCenterWrapper.EventPlayerAuthenticated -= EvPlayerAuthenticated;
	}
	
	void Start () 
	{
		UpdateButtons();
	}
	
	
	void HandleOptions( Buttons button_id ) 
	{
		if (button_id == Buttons.OptionClock)		
		{
			// Settings stored as 0 or 1 are flipped by taking 1 minus the value: 0 becomes 1 and 1
			// becomes 0.
			SaveGame.ClockType = 1-SaveGame.ClockType;		
		}
		
		if (button_id == Buttons.OptionSound)
		{
			SaveGame.BubblesSound = 1-SaveGame.BubblesSound;
			
			// Listeners are told only after the saved value has already been flipped.
			if( EventBtnBubblesSoundPressed != null )
			{
				EventBtnBubblesSoundPressed();
			}
		}
		
		if (button_id == Buttons.OpionBabyMode)
		{
			SaveGame.BabyModeEnabled = !SaveGame.BabyModeEnabled;
			
			if( SaveGame.BabyModeEnabled ) 
			{
				FlurryWrapper.logEvent( "Enabled Baby Mode" );
			}
		}		
		
		if (button_id == Buttons.OptionCamera)
		{
			SaveGame.CameraType = 1-SaveGame.CameraType;
		}
		
		if (button_id == Buttons.iCloud) 
		{			
			EvBtnCloudPressed();
		}		
		
		if( button_id == Buttons.GooglePlus )
		{
			EvBtnGooglePlusPressed();
		}
		
		// The branches are independent ifs, and whatever was pressed, all labels are refreshed
		// from the new state.
		UpdateButtons();
	}
	
	void EvBtnGooglePlusPressed()
	{
		// Signing out refreshes the labels at once, while a login finishes later and refreshes
		// them through EvPlayerAuthenticated.
		if( TSingleton<IDGameCenterWrapper>.singleton.IsGameCenterReady() )
		{
			TSingleton<IDGameCenterWrapper>.singleton.SignOut();
			UpdateButtons();
		}
		else
		{
			TSingleton<IDGameCenterWrapper>.singleton.LoginToGameCenter();			
		}
	}
	
	void EvPlayerAuthenticated()
	{
		UpdateButtons();
	}
	
	void EvBtnCloudPressed()
	{	
		// Records in player prefs that the cloud button was pressed, before any cloud call is
		// made.
		PlayerPrefs.SetInt( "BtnCloudPressed", 1 );
		
		// When cloud is available it is toggled on or off; when it is unavailable, it is always
		// asked to enable.
		if( IDCloudWrapper.CloudAvailable )
		{
			if( IDCloudWrapper.CloudEnabled )
			{
				TSingleton<IDCloudManager>.singleton.DisableCloud();
				
				FlurryWrapper.logEvent( "Cloud Disabled" );
			}
			else
			{				
				TSingleton<IDCloudManager>.singleton.EnableCloud();
				
				FlurryWrapper.logEvent( "Cloud Enabled" );
			}
		}
		else
		{
			TSingleton<IDCloudManager>.singleton.EnableCloud();
		}
		
		if( EventBtniCloudPressed != null )
		{
			// Passes CloudEnabled as read after the enable or disable call.
			EventBtniCloudPressed( IDCloudWrapper.CloudEnabled );
		}
	}
	
	public static event System.Action<bool>				EventBtniCloudPressed;
	public static event System.Action					EventBtnBubblesSoundPressed;
	
	void UpdateButtons()
	{
		// Each label chooses one of two localized keys by state, then has its character size
		// fitted using the same _MaxSize and _MaxCharacterSize limits.
		GooglePlusText.text = TSingleton<LocalizationManager>.singleton.GetText( TSingleton<IDGameCenterWrapper>.singleton.IsGameCenterReady() ? "IQ_011" : "IQ_012" );
		LocalizationTextMesh.UpdateCharacterSize( GooglePlusText, _MaxSize, _MaxCharacterSize );
		
		ClockText.text = TSingleton<LocalizationManager>.singleton.GetText( SaveGame.ClockType == 0 ? "IQ_008" : "IQ_009" );
		LocalizationTextMesh.UpdateCharacterSize( ClockText, _MaxSize, _MaxCharacterSize );

		// Sound maps 0 to IQ_012 and 1 to IQ_011, so a value of 1 shows the same key that a true
		// state shows in the other labels.
		SoundText.text = TSingleton<LocalizationManager>.singleton.GetText( SaveGame.BubblesSound == 0 ? "IQ_012" : "IQ_011" );
		LocalizationTextMesh.UpdateCharacterSize( SoundText, _MaxSize, _MaxCharacterSize );
		
		// Shows the IQ_011 key only when cloud is both enabled and available.
		_iCloudText.text = TSingleton<LocalizationManager>.singleton.GetText( IDCloudWrapper.CloudEnabled && IDCloudWrapper.CloudAvailable ? "IQ_011" : "IQ_012" );
		LocalizationTextMesh.UpdateCharacterSize( _iCloudText, _MaxSize, _MaxCharacterSize );
		
		CameraText.text = TSingleton<LocalizationManager>.singleton.GetText( SaveGame.CameraType == 0 ? "IQ_014" : "IQ_015" );		
		LocalizationTextMesh.UpdateCharacterSize( CameraText, _MaxSize, _MaxCharacterSize );

		_BabyModeText.text = TSingleton<LocalizationManager>.singleton.GetText( SaveGame.BabyModeEnabled ? "IQ_011" : "IQ_012" );
		LocalizationTextMesh.UpdateCharacterSize( _BabyModeText, _MaxSize, _MaxCharacterSize );
	}
	
	void EvNewLanguageLoaded( LocalizationManager.ELanguageID eLanguageID )
	{	
		UpdateButtons();
	}
	
	void OnDrawGizmos()
	{
		DrawScaleRect( GooglePlusText );
		DrawScaleRect( ClockText );
		DrawScaleRect( SoundText );
		DrawScaleRect( CameraText );
		DrawScaleRect( _iCloudText );
		DrawScaleRect( _BabyModeText );
		
	}
	
	void EvBabyModeUnlocked()
	{
		// Sets the label to the key used when baby mode is off, without reading or changing
		// SaveGame.
		_BabyModeText.text = TSingleton<LocalizationManager>.singleton.GetText( "IQ_012" );
		LocalizationTextMesh.UpdateCharacterSize( _BabyModeText, _MaxSize, _MaxCharacterSize );
	}
	
	void DrawScaleRect( TextMesh coTextMesh )
	{
		// Moves the test point from the text anchor to the centre of the rendered bounds; for
		// example, a LowerLeft anchor at (0,0) with bounds of 2 by 1 gives (1, 0.5).
		if( coTextMesh )
		{
			Vector3 vTestPos = coTextMesh.transform.position;
			switch( coTextMesh.anchor )
			{
			case TextAnchor.LowerLeft:
				vTestPos.x = vTestPos.x + coTextMesh.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y + coTextMesh.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.LowerCenter:
				vTestPos.y = vTestPos.y + coTextMesh.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.LowerRight:
				vTestPos.x = vTestPos.x - coTextMesh.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y + coTextMesh.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.MiddleLeft:
				vTestPos.x = vTestPos.x + coTextMesh.renderer.bounds.size.x / 2.0f;
				break;
			case TextAnchor.MiddleCenter:
				break;
			case TextAnchor.MiddleRight:
				vTestPos.x = vTestPos.x - coTextMesh.renderer.bounds.size.x / 2.0f;
				break;
			case TextAnchor.UpperLeft:
				vTestPos.x = vTestPos.x + coTextMesh.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y - coTextMesh.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.UpperCenter:
				vTestPos.y = vTestPos.y - coTextMesh.renderer.bounds.size.y / 2.0f;
				break;
			case TextAnchor.UpperRight:
				vTestPos.x = vTestPos.x - coTextMesh.renderer.bounds.size.x / 2.0f;
				vTestPos.y = vTestPos.y - coTextMesh.renderer.bounds.size.y / 2.0f;
				break;
			default:
				break;
			}
			
			// Blue is the actual text size and red is the allowed _MaxSize box around the same
			// centre, so overflow shows wherever blue leaves red.
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube( vTestPos, coTextMesh.renderer.bounds.size );
			
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube( vTestPos, _MaxSize );
		}
	}
	
	void EvCloudEnabled()
	{
		UpdateButtons();
	}
	
	void EvCloudDisabled()
	{
		UpdateButtons();
	}
}
