/*
 * Localizes a TextMesh: on each language change it swaps the font and its texture page, fetches
 * the string for _TextID and rescales characterSize so the rendered bounds fit _MaxSize. Awake
 * caches the renderer and default font and subscribes to the manager's language event; Start then
 * applies the selected language. Resizing reads renderer bounds, so while the object is inactive
 * it is deferred through m_bUpdateScale until OnEnable.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh), typeof(MeshRenderer))]
public class LocalizationTextMesh : MonoBehaviour
{
	#region MEMBERS

	public TextMesh _TextMesh;
	public string _TextID;
	public bool _KeepOriginalFont;
    public float _MaxCharacterSize = 1.0f;
	public Vector3 _MaxSize = new Vector3( 2.0f, 2.0f, 0.0f );
	
	/// <summary>
	/// Set when text changed while the GameObject was inactive; OnEnable or a completed resize
	/// clears it.
	/// </summary>
	protected bool			m_bUpdateScale;

	#region FONT CHARS/PAGE

	/// <summary>
	/// Index into the language's _TexturePage array; these fields start at 0, the same page POLISH
	/// and unlisted languages use.
	/// </summary>
	protected int		   _ChineseTraditionalPage;
	protected int		   _ChineseSimpliefiedPage;
	protected int		   _JapanesePage;
	protected int		   _KoreanPage;
	protected int		   _RussiamPage;
	protected int	       _ArabicPage;

	#endregion

	#region ATTRIBUTTES

	protected Renderer				m_CORenderer;
	protected Font					m_COFontDefault;
	protected Texture				m_COFontTextureDefault;
	/// <summary>
	/// Starts at no language, so the language applied at Start always sets font and text.
	/// </summary>
	protected LocalizationManager.ELanguageID
									m_eCurrLanguage = (LocalizationManager.ELanguageID)(-1);

	#endregion

	#region PROPERTIES

	public virtual string Text
	{
		get { return _TextMesh.text; }
		// Assigning text skips the _TextID lookup but still refits the size.
		set { _TextMesh.text = value; UpdateCharacterSize(); }
	}
	#endregion

	#endregion

	#region UNITY INTERFACE
	
    private void Awake()
    {
		m_CORenderer = _TextMesh.renderer;
		m_COFontDefault = _TextMesh.font;
		
		// The default texture is captured only when fonts will be swapped, because only
		// UpdateFontAndMaterial's default branch restores it.
		if( !_KeepOriginalFont )
			m_COFontTextureDefault = m_CORenderer.material.GetTexture( "_MainTex" );

		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;

	}
    private void Start() 
    {
		// Runs after Awake has subscribed, so the first language goes through the same path as
		// later changes.
		EvNewLanguageLoaded( TSingleton<LocalizationManager>.singleton.SelectedLanguage );
	}
			
	private void OnDestroy()
    {
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
	}
	
	private void OnEnable()
    {
		if( m_bUpdateScale )
        {
			m_bUpdateScale = false;
			UpdateCharacterSize();
		}
	}
	#endregion

	#region LOCALIZATION INTERFACE
	
	protected void EvNewLanguageLoaded( LocalizationManager.ELanguageID eLanguageID )
    {
		// A repeated event for the current language does nothing, so font and text are not fetched
		// again.
		if(m_eCurrLanguage != eLanguageID)
        {
			m_eCurrLanguage = eLanguageID;
			
			if( !_KeepOriginalFont )
				UpdateFontAndMaterial( eLanguageID );
			UpdateText();
		}
	}

	public virtual void UpdateFontAndMaterial( LocalizationManager.ELanguageID eLanguageID )
    {
		LocalizationManager.LanguageData coFontData = null;
		// Each listed language sets the material's _MainTex to its page texture and the TextMesh
		// font to the manager's font; any other language restores the font and texture captured in
		// Awake.
		switch( eLanguageID )
        {
			case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED :
            
				coFontData = TSingleton<LocalizationManager>.singleton.GetFontData( eLanguageID );
				m_CORenderer.material.SetTexture( "_MainTex", coFontData._TexturePage[ _ChineseSimpliefiedPage ] );
				_TextMesh.font = coFontData._Font;
				break;
			
			case LocalizationManager.ELanguageID.CHINESE_TRADITIONAL :
            
				coFontData = TSingleton<LocalizationManager>.singleton.GetFontData( eLanguageID );
				m_CORenderer.material.SetTexture( "_MainTex", coFontData._TexturePage[ _ChineseTraditionalPage ] );
				_TextMesh.font = coFontData._Font;
				break;
			
			case LocalizationManager.ELanguageID.JAPANESE :
            
				coFontData = TSingleton<LocalizationManager>.singleton.GetFontData( eLanguageID );
				m_CORenderer.material.SetTexture( "_MainTex", coFontData._TexturePage[ _JapanesePage ] );
				_TextMesh.font = coFontData._Font;
				break;
			
			case LocalizationManager.ELanguageID.KOREAN :
            
				coFontData = TSingleton<LocalizationManager>.singleton.GetFontData( eLanguageID );
				m_CORenderer.material.SetTexture( "_MainTex", coFontData._TexturePage[ _KoreanPage] );
				_TextMesh.font = coFontData._Font;
				break;
			
			case LocalizationManager.ELanguageID.RUSSIAN :
            
				coFontData = TSingleton<LocalizationManager>.singleton.GetFontData( eLanguageID );
				m_CORenderer.material.SetTexture( "_MainTex", coFontData._TexturePage[ _RussiamPage ] );
				_TextMesh.font = coFontData._Font;
				break;

			case LocalizationManager.ELanguageID.POLISH :
            
				coFontData = TSingleton<LocalizationManager>.singleton.GetFontData( eLanguageID );
				// POLISH always uses page 0 instead of a per-component page field.
				m_CORenderer.material.SetTexture( "_MainTex", coFontData._TexturePage[ 0 ] );
				_TextMesh.font = coFontData._Font;
				break;
			
			case LocalizationManager.ELanguageID.ARABIC :
            
				coFontData = TSingleton<LocalizationManager>.singleton.GetFontData( eLanguageID );
				m_CORenderer.material.SetTexture( "_MainTex", coFontData._TexturePage[ _ArabicPage ] );
                _TextMesh.font = coFontData._Font;
				break;

			default :
				m_CORenderer.material.SetTexture( "_MainTex", m_COFontTextureDefault );
				_TextMesh.font = m_COFontDefault;
				break;
		}
	}

	protected virtual void UpdateText()
    {
		_TextMesh.text = TSingleton<LocalizationManager>.singleton.GetText( _TextID );
		
		// Empty text skips resizing and clears any pending deferral.
		if (_TextMesh.text.Length>0)
		{
			if (gameObject.activeSelf)
			{
				UpdateCharacterSize();
			}
			else
				m_bUpdateScale = true;
		}
		else
			m_bUpdateScale = false;
	}
	
	/// <summary>
	/// Mirrors the page choice in UpdateFontAndMaterial; POLISH and any unlisted language give 0.
	/// </summary>
	public int GetPage( LocalizationManager.ELanguageID eLanguageID )
    {
		switch( eLanguageID )
        {
			case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED :
            
				return _ChineseSimpliefiedPage;
            
			case LocalizationManager.ELanguageID.CHINESE_TRADITIONAL :
            
				return _ChineseTraditionalPage;
            
			case LocalizationManager.ELanguageID.JAPANESE :
            
				return _JapanesePage;
            
			case LocalizationManager.ELanguageID.KOREAN :
            
				return _KoreanPage;
            
			case LocalizationManager.ELanguageID.RUSSIAN :
            
				return _RussiamPage;
            
			case LocalizationManager.ELanguageID.ARABIC :
            
				return _ArabicPage;
            
			default :
				return 0;
		}
	}
	#endregion

	#region BOUNDING-BOX ADJUST
	
	/// <summary>
	/// Fits by the tighter axis: with _MaxSize 2x2 and bounds 4x1 the ratios are 0.5 and 2, so
	/// characterSize is halved. With bounds 1x1 the factor is 2, and the result is capped at
	/// _MaxCharacterSize. Zero-size bounds leave the size unchanged.
	/// </summary>
	public void UpdateCharacterSize()
	{
		Vector3 vSize = m_CORenderer.bounds.size;
		if( vSize.x>0 && vSize.y>0 )
		{
			float fScale = _MaxSize.x / vSize.x;
			if( fScale> _MaxSize.y / vSize.y )
				fScale = _MaxSize.y / vSize.y;
			
            _TextMesh.characterSize *= fScale;
			if(_TextMesh.characterSize>_MaxCharacterSize)
                _TextMesh.characterSize = _MaxCharacterSize;
		}
		m_bUpdateScale = false;
	}
	
	/// <summary>
	/// Same fit for any TextMesh with a 2D limit; there is no deferral flag to clear.
	/// </summary>
	public static void UpdateCharacterSize(TextMesh coTextMesh, Vector2 vMaxSize, float fMaxCharacterSize)
    {
		Vector3 vSize = coTextMesh.renderer.bounds.size;
		if( vSize.x>0 && vSize.y>0 )
		{
			float fScale = vMaxSize.x / vSize.x;
			if( fScale> vMaxSize.y / vSize.y )
				fScale = vMaxSize.y / vSize.y;
			
            coTextMesh.characterSize *= fScale;
			if(coTextMesh.characterSize> fMaxCharacterSize)
                coTextMesh.characterSize = fMaxCharacterSize;
		}
	}
	
	void OnDrawGizmos()
	{
		if(_TextMesh)
        {
			Vector3 vBoundCenter = _TextMesh.transform.position;
			
			// Moves the point from the anchor to the bounds centre; for example, LowerLeft adds
			// half the width and half the height.
			switch(_TextMesh.anchor)
			{
				case TextAnchor.LowerLeft:
					vBoundCenter.x += _TextMesh.renderer.bounds.size.x/2;
					vBoundCenter.y += _TextMesh.renderer.bounds.size.y/2;
					break;
				case TextAnchor.LowerCenter:
					vBoundCenter.y += _TextMesh.renderer.bounds.size.y/2;
					break;
				case TextAnchor.LowerRight:
					vBoundCenter.x -= _TextMesh.renderer.bounds.size.x/2;
					vBoundCenter.y += _TextMesh.renderer.bounds.size.y/2;
					break;
				case TextAnchor.MiddleLeft:
					vBoundCenter.x += _TextMesh.renderer.bounds.size.x/2;
					break;
				case TextAnchor.MiddleCenter:
					break;
				case TextAnchor.MiddleRight:
					vBoundCenter.x -= _TextMesh.renderer.bounds.size.x/2;
					break;
				case TextAnchor.UpperLeft:
					vBoundCenter.x += _TextMesh.renderer.bounds.size.x/2;
					vBoundCenter.y -= _TextMesh.renderer.bounds.size.y/2;
					break;
				case TextAnchor.UpperCenter:
					vBoundCenter.y -= _TextMesh.renderer.bounds.size.y/2;
					break;
				case TextAnchor.UpperRight:
					vBoundCenter.x -= _TextMesh.renderer.bounds.size.x/2;
					vBoundCenter.y -= _TextMesh.renderer.bounds.size.y/2;
					break;
			}
			
			// The blue box shows the current text bounds and the red box shows the _MaxSize limit.
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube( vBoundCenter, _TextMesh.renderer.bounds.size );
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube( vBoundCenter, _MaxSize );
		}
	}

	#endregion

	#region HELPERS

	/// <summary>
	/// Editor helper that links the TextMesh on the same GameObject.
	/// </summary>
	[ContextMenu("Init")]
	public void Init()
	{
		_TextMesh = GetComponent<TextMesh>();
	}
	
	/// <summary>
	/// Editor helper: records the current bounds as _MaxSize and the current characterSize as the
	/// cap, so text laid out at this size becomes the reference.
	/// </summary>
	[ContextMenu("InitBoundingBox")]
	public void InitBoundingBox()
	{
		_MaxSize = renderer.bounds.size;
		_MaxCharacterSize = _TextMesh.characterSize;
	}

	#endregion
}
