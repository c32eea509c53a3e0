/*
 * Listens to GameMenu's banner events and moves _FoodButton's LocalDelta.y between two offsets,
 * depending on whether a banner exists and is shown.
 */
using UnityEngine;

public class DialogStagePanel : MonoBehaviour {
	
	public float _BannerCreatedOffsetY = -1.8f;
	public float _BannerDestroyedOffsetY = -0.2f;
	public IconGlue _FoodButton;
	
	bool m_bBannerCreated;
	Vector3 m_vInitPos;
	
	void Awake()
	{
		// These static events are unhooked in OnDestroy so that a destroyed panel is not called.
		GameMenu.EventBannerCreated += EvBannerCreated;
		GameMenu.EventBannerDestroyed += EvBannerDestroyed;
		m_vInitPos = transform.localPosition;
	}
	
	void OnDestroy()
	{
		GameMenu.EventBannerCreated -= EvBannerCreated;
		GameMenu.EventBannerDestroyed -= EvBannerDestroyed;
	}
	
	void OnEnable()
	{
		if(m_bBannerCreated){
		}
		else{
			// Restores the position captured in Awake only while no banner is flagged.
			transform.localPosition = m_vInitPos;
		}
	}
	
	void EvBannerCreated()
	{
		if(!m_bBannerCreated)
			m_bBannerCreated = true;
	}
	
	void EvBannerDestroyed()
	{
		if(m_bBannerCreated){
			m_bBannerCreated = false;
			_FoodButton.LocalDelta.y = _BannerDestroyedOffsetY;
		}
	}
	
	void adViewDidChange(bool adDidShow)
	{
		// Ignored unless a banner was reported as created; the parameterless variant passes true.
		if(m_bBannerCreated){
			if(adDidShow){
				_FoodButton.LocalDelta.y = _BannerCreatedOffsetY;
			}
			else{
				_FoodButton.LocalDelta.y = _BannerDestroyedOffsetY;
			}
		}
	}
	void adMobViewDidChange()
	{
		adViewDidChange(true);
	}
}
