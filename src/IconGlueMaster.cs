/*
 * Sizes the orthographic GUI camera from the screen's physical diagonal, then has every child
 * IconGlue, including inactive ones, reposition itself against that camera. It runs when UpdateMe
 * or ConstantUpdate is set.
 */
using UnityEngine;

public class IconGlueMaster : MonoBehaviour 
{
	public Camera GUICamera;
	public bool UpdateMe;
	public bool ConstantUpdate;
	public float LandscapeSize = 10.0f;
	public float PortraitSize = 10.0f;

	private void Start()
	{
		// Clears any UpdateMe left set in the Inspector, so in play only ConstantUpdate or a
		// direct UpdatePositions call triggers layout.
		UpdateMe = false;
	}

	void Update()
	{
		if(Application.isEditor && !Application.isPlaying && UpdateMe)
		{
			GUICamera.transform.position = gameObject.transform.position - Vector3.forward;
		}

		if(UpdateMe || ConstantUpdate)
		{
			UpdatePositions();
		}
	}

	public void UpdatePositions()
	{ 
		float fDPI = Screen.dpi;
		// Pixel diagonal divided by DPI gives inches, with DPI held at 11 or more to avoid
		// dividing by zero or tiny values.
		float diagonalDPI = Mathf.Sqrt(Mathf.Pow((float)Screen.width, 2) + Mathf.Pow((float)Screen.height, 2))/Mathf.Max(11.0f, fDPI); // Ukłąd współżędnych dpi

		// Diagonals of 5 inches or less add 0 and 10 or more add 3.5; e.g. 2048×1536 at 264 dpi
		// gives 2560 / 264 ≈ 9.7 inches and adds about 3.29.
		float clampedDPI = Mathf.Lerp(0.0f, 3.5f, Mathf.InverseLerp(5.0f, 10.0f, diagonalDPI));

		if(Screen.width > Screen.height)
		{
			GUICamera.orthographicSize = LandscapeSize + clampedDPI;
		}
		else
		{
			GUICamera.orthographicSize = PortraitSize + clampedDPI;
		} 

		IconGlue [] IconGlues = gameObject.GetComponentsInChildren<IconGlue>(true);
		for(int i = 0; i != IconGlues.Length; ++i)
		{
			// Each child's UpdateLepy also repositions its parent chain first, so a parent may be
			// updated once per child.
			IconGlues[i].UpdateLepy(GUICamera);
		}
	}
}
