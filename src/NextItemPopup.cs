/*
 * Animates a next-item popup. SetItem picks the item's icon, arms a delayed progress bar and turns
 * on one remaining-time label. Update then eases the bar and steps a hide, fade-in, active,
 * fade-out cycle through blend1, which SetFade writes as the alpha of the three labels' _Blend
 * colour. Hide jumps straight to fading out, and a finished fade-out disables both the component
 * and its object.
 */
using UnityEngine;

public class NextItemPopup : MonoBehaviour 
{
	public GUIIconSwitcher icon;
	public GameObject InMinutes;
	public GameObject InHours;
	public GameObject InDays;
	public BorderedGUI ProgressBar;
	float progress;
	float target_progress;
	float progress_bar_delay;

	enum EState
	{
		HIDE,
		FADE_IN,
		ACTIVE,
		FADE_OUT,
	}
	
	public float _ActiveTime = 3.0f;

	private float m_fTimer;
	private EState m_eState;
	
	void Awake()
	{
		SetFade( 0.0f );
		enabled = false;
	}
	
	void Update()
	{			
		//progress bar
		if( progress_bar_delay > 0.0f )
		{
			progress_bar_delay -= Time.deltaTime;
		}
		else
		{
			// After the 1 s delay, closes 10% of the gap each frame until it is within 0.001; for
			// example, progress 0.5 gives a width of 1.715, clamped to 0.5..3.5.
			if( Mathf.Abs( progress - target_progress ) > 0.001f )
			{
				progress = Mathf.Lerp( progress, target_progress, 0.1f );
				ProgressBar.Wymiary.x = Mathf.Clamp( progress * 3.43f, 0.5f, 3.5f );
				ProgressBar.UpdateSize();
			}
		}
		
		switch( m_eState )
		{
			case EState.HIDE:
				break;
				
			case EState.FADE_IN:
				UpdateFadeIn();				
				break;
				
			case EState.ACTIVE:
				UpdateActive();			
				break;

			case EState.FADE_OUT:
				UpdateFadeOut();			
				break;
		}
	}
	
		float blend1 = 1.0f;
		void UpdateFadeIn() 
		{
			// SetItem starts blend1 at -0.5, so at 0.015 per frame the fade-in takes about 100
			// frames and depends on frame rate, unlike the time-based fade-out.
			if( blend1 < 1.0f )
			{
				blend1 += 0.015f;
			
				SetFade( blend1 );
			}
			else
			{
				m_eState = EState.ACTIVE;
			}
		}
		
		void UpdateActive()
		{
			if( Input.GetMouseButtonDown(0) )
			{
				m_eState = EState.FADE_OUT;
			}
			
			m_fTimer += Time.deltaTime;
			if( m_fTimer >= _ActiveTime )
			{
				m_eState = EState.FADE_OUT;
				m_fTimer = 0.0f;
			}
		}
		
		void UpdateFadeOut()
		{
			// Starting from 1, the fade-out takes 0.2 s, and reaching zero also deactivates the
			// object.
			blend1 -= 5.0f*Time.deltaTime;
			if( blend1 <= 0.0f )
			{			
				m_eState = EState.HIDE;
				enabled = false;
				blend1 = 0.0f;
				gameObject.SetActive( false );
			}
			SetFade( blend1 );
		}
	
	
	void SetFade( float fAlpha )
	{
		Color target_color = Color.white;
		target_color.a = fAlpha;
		InMinutes.renderer.material.SetColor( "_Blend", target_color );
		InHours.renderer.material.SetColor( "_Blend", target_color );
		InDays.renderer.material.SetColor( "_Blend", target_color );
	}
	
	public void Hide()
	{
		blend1 = 1.0f;
		SetFade( 1.0f );
		m_eState = EState.FADE_OUT;
		enabled = true;
	}
	

	public void SetItem( Item_Shop item, Item_Shop prev_item )
	{
		m_fTimer = 0.0f;
		enabled = true;
		m_eState = EState.FADE_IN;
		blend1 = -0.5f;
		icon.IconID = 0;

		
		InMinutes.SetActive( false );
		InHours.SetActive( false );
		InDays.SetActive( false );
		
		//ustawiamy ikonke
		for (int i=0; i!=7; i++)
		{
			// The last matching type among 0..6 wins, and the icon stays 0 if none matches.
			if (Shop.instance.isThisType( i, item) ) icon.IconID = i;
		}
		
		//progress_bar
		target_progress = Mathf.InverseLerp( prev_item.WarunekPojawienia, item.WarunekPojawienia, SaveGame.Points );
		// target_progress comes from InverseLerp, which clamps to 0..1, so a previous threshold of
		// 10, a next of 20 and 15 points give 0.5; the bar waits 1 s before easing toward it.
		progress_bar_delay = 1.0f;
		progress = 0.0f;
		ProgressBar.Wymiary.x = 0.5f;
		ProgressBar.UpdateSize();
		
		// The difference is scaled by ten and compared as minutes: 5 points give 50 (minutes), 6
		// give 60 (hours) and 144 give 1440 (days).
		int min_remaining = (item.WarunekPojawienia - SaveGame.Points) * 10;
		if( min_remaining < 60 )
		{
			InMinutes.SetActive( true );
		}
		else if( min_remaining < 60*24 )
		{
			InHours.SetActive( true );
		}
		else
		{
			InDays.SetActive( true );
		}
		
		SetFade( 0.0f );
	}

	
}
