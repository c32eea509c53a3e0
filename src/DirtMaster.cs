/*
 * Keeps a persistent dirt mask for the aquarium glass, or on low-end devices destroys itself and
 * _BrudnaSzyba. This object's camera renders into a 512x256 texture used as _MaskTex on
 * _DirtAquariumPlane. The first render combines the saved savedDirt.png with random patches.
 * Holding the mouse moves _Thumb to the pointer and re-renders. The mask is snapshotted to
 * m_TempDirtTexture on release, on a screen width change and on pause, and written to disk on
 * pause and on quit.
 */
using UnityEngine;

public class DirtMaster : MonoBehaviour 
{
	public Texture2D _TargetDirt;
	public RenderTexture _RenderedDirt;
	public GameObject _BaseDirt;
	public GameObject _DirtAquariumPlane;
	public Transform _Thumb;
	public float _DirtGrowthSpeed;
	public GameObject _PatchDaddy;
	public Transform[] _Patches;
	public Vector3 _PatchHalfSpread;
	public AnimationCurve _GlonGrowthCurve;
	public GameObject _BrudnaSzyba;
	
	public float _ExtraDaysSince = 0.0f;
	
	
	private int m_nPreviousScreenWidth;
	private float m_fForcedRenderTime;
	
	private Texture2D m_TempDirtTexture;
	private bool m_bRestoreDirt;
	
	RaycastHit hit = new RaycastHit();
	
	// Use this for initialization
	void Start() 
	{	
	    if (DirtMaster.getPerformanceLevel() > 0)
	    {
	       Destroy(_BrudnaSzyba);
	        Destroy(gameObject);
			return;	    
	    }
		
		Texture2D savedMaskTexture = LoadTexture();
		
		RenderTexture renderedMaskTexture = new RenderTexture(512, 256, 16, RenderTextureFormat.Default);
		renderedMaskTexture.useMipMap = false;
		renderedMaskTexture.Create();
		_RenderedDirt = renderedMaskTexture;
		
		camera.targetTexture = renderedMaskTexture;
		
		_DirtAquariumPlane.renderer.material.SetTexture("_MaskTex", renderedMaskTexture);
		
		if (savedMaskTexture)
		{
			_BaseDirt.renderer.material.mainTexture = savedMaskTexture;
		}
		else
		{
			_BaseDirt.SetActive(false);
		}
		
		
		// Minutes become fractional days, so 2160 minutes gives 1.5, plus _ExtraDaysSince. The
		// curve value is then truncated to a whole patch count.
		float dayFract = (SaveGame.MinutOdWlaczenia * 1.0f) / (24 * 60) + _ExtraDaysSince;
		
		int glonObjectCount = (int) _GlonGrowthCurve.Evaluate(dayFract);
		
		GameObject patchTempDaddy = new GameObject();
		
		patchTempDaddy.transform.parent = _PatchDaddy.transform;
		patchTempDaddy.transform.localPosition = Vector3.zero;
		
		for (int i = 0; i < glonObjectCount; i++)
		{
			Transform patch = Instantiate(_Patches[Random.Range(0, _Patches.Length)]) as Transform;
			patch.SendMessage("GenerateQuad", SendMessageOptions.DontRequireReceiver);
			
			patch.parent = patchTempDaddy.transform;
			
			patch.localPosition = new Vector3(Random.Range(-1.0f, 1.0f) * _PatchHalfSpread.x, Random.Range(-1.0f, 1.0f) * _PatchHalfSpread.y, Random.Range(-1.0f, 1.0f) * _PatchHalfSpread.z);
			// Random.Range with ints gives a spin of -90 to 89 degrees.
			patch.localEulerAngles = Vector3.forward * Random.Range(-90, 90);
		}
		
		// The patches and base dirt exist only for this render; they are hidden or destroyed right
		// after, so later renders do not redraw them.
		camera.Render();
		
		_BaseDirt.SetActive(false);
		
		Destroy(patchTempDaddy);
		
		
		m_nPreviousScreenWidth = Screen.width;
		
		Invoke("ForceRender", 0.01f);
	}
	
	// Update is called once per frame
	void Update() 
	{
		// This counts down the window in which the snapshot is blitted back. The screen-width and
		// pause handlers open it for one second.
		m_fForcedRenderTime -= Time.deltaTime;
		if (Input.GetMouseButtonUp(0))
			StoreDirt();
		else if (Input.GetMouseButton(0))
		{

			_Thumb.GetComponent<Renderer>().enabled = true;
			if (Input.GetKey(KeyCode.LeftControl))
				_Thumb.localScale = Vector3.one * 10;
			else
				_Thumb.localScale = Vector3.one;
			
			_DirtAquariumPlane.collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000);
			// Texture coordinates 0..1 become local x -10..10 and y -5..5, so the centre of the
			// plane maps to the thumb's origin.
			_Thumb.localPosition = new Vector3((hit.textureCoord.x - 0.5f) * 20.0f, (hit.textureCoord.y - 0.5f) * 10.0f , 1.0f);
			
			camera.Render();
		}
		else if (m_fForcedRenderTime > 0)
		{
			// While the window is open and no button is held, the snapshot is copied back into the
			// render texture and reassigned to the plane every frame.
			if (m_bRestoreDirt)
			{
				_DirtAquariumPlane.renderer.material.SetTexture("_MaskTex", _RenderedDirt);
				Graphics.Blit(m_TempDirtTexture, _RenderedDirt);
			}
		}
		else
		{
			m_bRestoreDirt = false;
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			_Thumb.GetComponent<Renderer>().enabled = false;
		}
		
		if (m_nPreviousScreenWidth != Screen.width)
		{
			m_nPreviousScreenWidth = Screen.width;
			// StoreDirt then refreshes this same texture object, so the plane shows the current
			// mask.
			_DirtAquariumPlane.renderer.material.SetTexture("_MaskTex", m_TempDirtTexture);
			m_bRestoreDirt = true;
			StoreDirt();
			m_fForcedRenderTime = 1.0f;
			
		}
	}
	
	void StoreDirt()
	{
		m_bRestoreDirt = true;
		// The texture is created once and reused. ReadPixels copies from the active render
		// texture, so _RenderedDirt is made active first and reset afterwards.
		if (!m_TempDirtTexture)
		{
			m_TempDirtTexture = new Texture2D(_RenderedDirt.width, _RenderedDirt.height, TextureFormat.ARGB32, false);
		}
		
		RenderTexture.active = _RenderedDirt;
		m_TempDirtTexture.ReadPixels( new Rect(0, 0, (float)_RenderedDirt.width, (float)_RenderedDirt.height), 0, 0);
		m_TempDirtTexture.Apply( );
		RenderTexture.active = null;
	}
	
	void OnApplicationPause(bool pause)
	{
		if (!pause)
			return;
		
		StoreDirt();
		m_bRestoreDirt = true;
		m_fForcedRenderTime = 1.0f;
		_DirtAquariumPlane.renderer.material.SetTexture("_MaskTex", m_TempDirtTexture);

		
		byte[] bytes = m_TempDirtTexture.EncodeToPNG();
		
		// FileMode.Create overwrites the previous save; LoadTexture reads the same file in the
		// next Start.
		System.IO.FileStream fs = new System.IO.FileStream(GetMasterPath() + "savedDirt.png", System.IO.FileMode.Create, System.IO.FileAccess.Write);
		fs.Write(bytes, 0, bytes.Length);
		fs.Close();

	}

	void OnApplicationQuit()
	{
		RenderTexture.active = _RenderedDirt;

		Texture2D temp = new Texture2D(_RenderedDirt.width, _RenderedDirt.height, TextureFormat.ARGB32, false);
		
		temp.ReadPixels( new Rect(0, 0, (float)_RenderedDirt.width, (float)_RenderedDirt.height),0,0);
		
		byte[] bytes = temp.EncodeToPNG();
		
		System.IO.FileStream fs = new System.IO.FileStream(GetMasterPath() + "savedDirt.png", System.IO.FileMode.Create, System.IO.FileAccess.Write);
		fs.Write(bytes, 0, bytes.Length);
		fs.Close();
		
		
		RenderTexture.active = null;
	}
	
	void ForceRender()
	{
		camera.Render();
	}
	
	public static string GetMasterPath()
	{
		// The returned path is persistentDataPath plus a slash; the dataPath-based value is
		// replaced before the return.
		string dataPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
		dataPath = dataPath.Substring(0, dataPath.LastIndexOf('/'));

		dataPath = Application.persistentDataPath+"/";
		
		return dataPath;
	}
	
	Texture2D LoadTexture()
	{
		Texture2D result = null;
		
		string filePath = GetMasterPath() + "savedDirt.png";

		// Returns null when no file exists, which makes Start deactivate _BaseDirt.
		if(System.IO.File.Exists(filePath))
		{
			result = new Texture2D(512, 256, TextureFormat.ARGB32, false);

			byte[] fileData = System.IO.File.ReadAllBytes(filePath);
			
			result.LoadImage(fileData);  
		}
		
		return result;
	}
	
	public static int getPerformanceLevel()
	{
	    // Fewer than 2 cores, under 512 MB of memory, or a device name equal to "nvidia tegra"
	    // ignoring case gives 10. Start destroys the dirt system for any value above 0.
	    if (SystemInfo.processorCount < 2 || SystemInfo.systemMemorySize < 512 || SystemInfo.graphicsDeviceName.ToLower().Equals("nvidia tegra"))
	    {
	       return 10;
	    }

	    
	    return 0;
	}
}
