/*
 * On each language event, sets this renderer's material _MainTex to the manager's texture for
 * _TextID; nothing is applied until an event arrives.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class LocalizationTexture : MonoBehaviour
{
	#region ATTRIBUTTES

	public string _TextID;
	private Material m_COMaterial;
	#endregion

	#region INIT
	void Awake()
	{
		// renderer.material yields this renderer's own material instance, which OnDestroy
		// destroys.
		m_COMaterial = renderer.material;
		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
	}
	
	void OnDestroy()
	{
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
		Destroy( m_COMaterial );
	}
	#endregion

	#region LOCALIZATION INTERFACE
	
	void EvNewLanguageLoaded( LocalizationManager.ELanguageID eLanguageID )
	{
		UpdateText();
	}
	
	protected virtual void UpdateText()
	{
		m_COMaterial.SetTexture( "_MainTex", TSingleton<LocalizationManager>.singleton.GetTextureText( _TextID ) );
	}
	#endregion

}
