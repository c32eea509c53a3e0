/*
 * Downloads a news banner for the Android build and shows it on _Board. Start calls StartLoading,
 * which fetches a version number when an internet connection is reported. A version that differs
 * from the stored one starts two parallel downloads: the banner texture, and the link text that
 * the banner button opens. Any failure resets m_nNewsVersion to -1 and raises the static
 * EventTextureFailDownloaded, which hides the board. A finished texture enables the board and
 * raises EventTextureDownloaded with the version.
 */
using System;
using System.Collections;
using UnityEngine;


public class IDNews : MonoBehaviour
{
    public Renderer _Board;
    public string _TextureAdressiOS;
    public string _TextureAdressAndroid;
    public string _TextureAdressAmazon;
    
    public string _iOSNewsVersionAdress;
    public string _AndroidNewsVersionAdress;
    public string _AmazonNewsVersionAdress;

	public string _IOSLink;
	public string _AndroidLink;
	public string _AmazonLink;
   
    public string _TESTNewsVersionAdress;
    public string _TESTTextureAdress;
	public string _TESTIOSLink;

    /// <summary>
    /// Becomes true only after a texture is applied; until then, OnApplicationPause retries loading
    /// whenever the app resumes.
    /// </summary>
    private bool m_bTextureDownloaded = false;
	/// <summary>
	/// -1 means there is no valid version, and the banner button does nothing while it holds this
	/// value.
	/// </summary>
	private	int m_nNewsVersion = -1;
    private string m_strTextureAdress = null;
    private string m_strVersionAdress = null;
    private string m_strLink = null;
	private	string m_strURL = "www.newsboard.example";
	public static event Action<int> EventTextureDownloaded;
	public static event Action EventTextureFailDownloaded;

	public int NewsVersion { get { return m_nNewsVersion; } }

    #region UnityMethods

    void Start()
    {
        StartLoading();
    }

    void Awake()
    {
        // Only the Android address, version address and link are chosen; the iOS, Amazon and TEST
        // fields are not read here.
        m_strTextureAdress = _TextureAdressAndroid;
        m_strVersionAdress = _AndroidNewsVersionAdress;
        m_strLink = _AndroidLink;

		GameMenu.EventBtnBannerPressed += this.EvBtnBannerPressed;
		// Both events are static, so every IDNews instance hides its board when any instance
		// reports a failure; OnDestroy removes these handlers so that a destroyed object is not
		// left subscribed.
		EventTextureFailDownloaded += this.EvTextureFailDownloaded;
    }

	void OnDestroy()
	{
		GameMenu.EventBtnBannerPressed -= this.EvBtnBannerPressed;
		EventTextureFailDownloaded -= this.EvTextureFailDownloaded;
	}

	void OnApplicationPause( bool bPause )
	{
		if( !bPause && !m_bTextureDownloaded )			
		{
			StartLoading();
		}
	}

    #endregion

    private void StartLoading()
    {
        // The check is on the texture address, but the request goes to the version address; with
        // an empty texture address nothing is requested and no event fires.
        if( !string.IsNullOrEmpty( m_strTextureAdress ) )
        {
            if(SystemManager.IsInternetConnection)
            {
                this.StartCoroutine(DownloadNewsVersion(m_strVersionAdress));
            }
            else
            {
                if (EventTextureFailDownloaded != null)
                { EventTextureFailDownloaded(); }  
            }
        }      
    }

    /// <summary>
    /// Pobieramy wersjê newsa i sprawdzamy czy poprawna
    /// </summary>
    IEnumerator DownloadNewsVersion( string strTexName)
    {
        // Appending a changing query value makes each request URL distinct, so a cached response
        // is not reused.
        strTexName = strTexName + "?dummy=" + Time.time;
        WWW www = new WWW( strTexName );
        yield return www;

        if( www.error != null )            
        {
            if (EventTextureFailDownloaded != null)
            { EventTextureFailDownloaded(); }
        }
        else
        {
            int nDownloadedersion = -1;

            //jeœli wersja poprawna
            if( Int32.TryParse(www.text, out nDownloadedersion) )
            {
                // An unchanged version starts no downloads; the first parsed version differs from
                // the initial -1 unless the server returns -1.
                if (nDownloadedersion != m_nNewsVersion)
                {
                    m_nNewsVersion = nDownloadedersion;
                    this.StartCoroutine(DownloadTexture(m_strTextureAdress));
                    this.StartCoroutine(DownloadNewsLink(m_strLink));
                }           
            }
            else
            {
                m_nNewsVersion = -1;
                if (EventTextureFailDownloaded != null)
                { EventTextureFailDownloaded();}              
            }
        }
        
        www = null;
        yield return null;
    }

	IEnumerator DownloadNewsLink( string strTexName )
	{		
		strTexName = strTexName + "?dummy=" + Time.time;
		WWW www = new WWW(strTexName);
		yield return www;
		
		if( www.error != null )
		{
			// A failed link download also invalidates the version, which turns the banner button
			// off.
			m_nNewsVersion = -1;
            if (EventTextureFailDownloaded != null)
            { EventTextureFailDownloaded(); }            
		}
		else
		{
            m_strURL = www.text;
		}
		
		www = null;
		yield return null;
	}

    IEnumerator DownloadTexture( string strTexName )
    {
        strTexName = strTexName + "?dummy=" + Time.time;        
        WWW www = new WWW( strTexName );
        yield return www;

        if( www.error != null )
        {
            m_nNewsVersion = -1;
            if (EventTextureFailDownloaded != null)
            { EventTextureFailDownloaded(); }
        }
        else
        {
            Texture2D texture = www.texture;

            // sharedMaterial is changed, so every renderer using that material shows the new
            // texture.
            _Board.sharedMaterial.SetTexture( "_MainTex", texture );
            m_bTextureDownloaded = true;  
            _Board.enabled = true;

			if (EventTextureDownloaded != null)
			{ 
                EventTextureDownloaded(m_nNewsVersion); 
            }
        }
        
		www = null;
		yield return null;        
    }  

	void EvBtnBannerPressed()
	{
		if( m_nNewsVersion != -1 )
		{
			Application.OpenURL( m_strURL );
		}
	}           

    void EvTextureFailDownloaded()
    {
        _Board.enabled = false;
    }        
}
