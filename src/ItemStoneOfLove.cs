/*
 * Fades a stone material in once a fish eats an aphrodisiac. The first event starts a timer, and
 * each frame writes _FadeAnim evaluated at the elapsed fraction of _FadeTime into the material's
 * _Blend. When the time is up the component unsubscribes and turns itself off, and m_bStoneActive
 * blocks any restart.
 */
using UnityEngine;

public class ItemStoneOfLove : MonoBehaviour
{
	public AnimationCurve _FadeAnim;
	public float _FadeTime = 0.5f;

	private bool m_bStoneActive = false;
	private float m_fTimer = 0.0f;
	private Material m_COMaterial;
	
	private void Awake()
	{
		FishAI.EventFishAteAphrodisiac += EvFishAteApgrodisiac;
		// Disabled so Update does not run before the first aphrodisiac event.
		enabled = false;

		m_COMaterial = renderer.material;
		m_COMaterial.SetFloat("_Blend", 0.0f);
	}

	private void OnDestroy()
	{
		FishAI.EventFishAteAphrodisiac -= EvFishAteApgrodisiac;
	}

	private void Update()
	{
		m_fTimer += Time.deltaTime;

		if(m_fTimer >= _FadeTime)
		{
			// Clamping makes the final frame evaluate the curve at exactly 1; e.g. with _FadeTime
			// 0.5, 0.25 s in gives 0.5.
			m_fTimer = _FadeTime;

			// Stop listening for the aphrodisiac event
			FishAI.EventFishAteAphrodisiac -= EvFishAteApgrodisiac;
			enabled = false;
		}

		m_COMaterial.SetFloat("_Blend", _FadeAnim.Evaluate(m_fTimer/_FadeTime) );
	}

	private void EvFishAteApgrodisiac(FishAI coFishAI)
	{
		if (!m_bStoneActive)
		{
			m_bStoneActive = true;
			m_fTimer = 0.0f;
			enabled = true;
		}
	}
}
