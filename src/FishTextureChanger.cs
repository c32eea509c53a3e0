/*
 * Picks and shows a fish's skin texture from its saved colour, the current fish mood and the
 * selected theme, using two materials on the same renderer. Start applies the stored colour at
 * once through changeColor. A smoothTextureChange call switches both materials to the blend
 * shaders, loads the old texture as _MainTex and the new one as _MainTex2, and sets transition.
 * Update then raises the alpha of _Color a step per frame until it reaches 1, when the new texture
 * becomes Texture1 and the solid shaders return. The colour is saved in PlayerPrefs under a key
 * chosen by the fish ID, and an application-resume event reapplies it with no blend.
 */
using UnityEngine;

public enum eFishColour
{
	Orange,
	Blue,
	Citron
}

public class FishTextureChanger : MonoBehaviour
{
	public FishAI _FishAI;
	public Material material1;
	public Material material2;
	public Texture2D Orange_1;
	public Texture2D Orange_2;
	public Texture2D Orange_3;
	
	public Texture2D Blue_1;
	public Texture2D Blue_2;
	public Texture2D Blue_3;

	public Texture2D Citron_1;
	public Texture2D Citron_2;
	public Texture2D Citron_3;

	public Texture2D Zombie;
	public Texture2D Military;
	
	public Shader shaderSolid1;
	public Shader shaderSolid2;
	public Shader shaderTransparent1;
	public Shader shaderTransparent2;
	
	/// <summary>
	/// Texture1 is the texture currently shown, and Texture2 is the target of a running transition.
	/// </summary>
	public Texture2D Texture1;
	public Texture2D Texture2;
	/// <summary>
	/// Set by smoothTextureChange and cleared when the blend completes or on resume; while set,
	/// further change requests are ignored.
	/// </summary>
	bool transition;
	float texture_blend;

	void Awake()
	{
		MainLoop.EventOnApplicationResume += EvOnApplicationResume;
	}
	
	void OnDestroy()
	{
		MainLoop.EventOnApplicationResume -= EvOnApplicationResume;
	}

	// Use this for initialization
	void Start()
	{
		transition = false;
		changeColor();
	}

	// Update is called once per frame
	void Update()
	{
		if (transition)
		{
			// A step of 0.002 per frame takes about 500 frames to go from 0 to 1, so the blend
			// length depends on frame rate.
			if (texture_blend >= 1f)
			{
				// Promote the target texture and restore the non-blending shaders so the finished
				// look no longer depends on _MainTex2.
				Texture1 = Texture2;
				renderer.materials[0].shader = shaderSolid1;
				renderer.materials[1].shader = shaderTransparent1;
				texture_blend = 0;
				renderer.materials[0].SetTexture("_MainTex", Texture1);
				renderer.materials[1].SetTexture("_MainTex", Texture1);
				transition = false;
			} else
			{
				Color c = Color.white;
				// The blend amount reaches the materials through the alpha channel of _Color, with
				// RGB left white.
				c.a = texture_blend;
				renderer.materials[0].SetColor("_Color", c);
				renderer.materials[1].SetColor("_Color", c);
				texture_blend += 0.002f;
			}
		}
	}
	
	private void setTexture(Texture2D new_texture)
	{
		renderer.materials[0].SetTexture("_MainTex", new_texture);
		renderer.materials[1].SetTexture("_MainTex", new_texture);
	}
	
	
	private Texture2D getNewTexture(eFishColour color)
	{
		eFishMood mood = SaveGame.instance.getFishMood();
		
		// Themes 5 and 9 override both colour and mood with a single texture each.
		if (SaveGame.SelectedTheme == 5)
		{
			return Zombie;
		}
		if (SaveGame.SelectedTheme == 9)
		{
			return Military;
		}
		if (color == eFishColour.Citron)
		{
			if (mood == eFishMood.Happy)
			{
				return Citron_1;
			}
			
			if (mood == eFishMood.Agressive)
			{
				return Citron_2;
			}
			
			if (mood == eFishMood.Depressed)
			{
				return Citron_3;
			}
		}
		
		if (color == eFishColour.Orange)
		{
			if (mood == eFishMood.Happy)
			{
				return Orange_1;
			}
			
			if (mood == eFishMood.Agressive)
			{
				return Orange_2;
			}
			
			if (mood == eFishMood.Depressed)
			{
				return Orange_3;
			}
		}
		
		if (color == eFishColour.Blue)
		{
			if (mood == eFishMood.Happy)
			{
				return Blue_1;
			}
			
			if (mood == eFishMood.Agressive)
			{
				return Blue_2;
			}
			
			if (mood == eFishMood.Depressed)
			{
				return Blue_3;
			}
		}
		
		// Reached when the mood is none of Happy, Agressive or Depressed, so any other mood falls
		// back to the orange happy texture.
		return Orange_1;
	}
	
	
	public void smoothTextureChange(eFishColour eFishColor)
	{
		// A change requested mid-blend is dropped, and the colour is not saved either.
		if (transition)
		{
			return;
		}
		
		Texture2 = getNewTexture(eFishColor);
		
		renderer.materials[0].shader = shaderSolid2;
		renderer.materials[1].shader = shaderTransparent2;
		
		texture_blend = 0;
		
		// The old texture stays in _MainTex while the new one goes into _MainTex2, so at alpha 0
		// the fish still shows the old skin.
		renderer.materials[0].SetTexture("_MainTex", Texture1);
		renderer.materials[0].SetTexture("_MainTex2", Texture2);
		renderer.materials[1].SetTexture("_MainTex", Texture1);
		renderer.materials[1].SetTexture("_MainTex2", Texture2);
		
		Color c = Color.white;
		c.a = texture_blend;
		renderer.materials[0].SetColor("_Color", c);
		renderer.materials[1].SetColor("_Color", c);
		
		transition = true;
		
		// Fish 0 uses "FishColour", fish 1 "FishColour2", and any other ID appends the number,
		// e.g. ID 3 gives "NewFishColour3".
		if (_FishAI._FishID == 0)
			PlayerPrefs.SetInt("FishColour", (int)eFishColor);
		else if (_FishAI._FishID == 1)
			PlayerPrefs.SetInt("FishColour2", (int)eFishColor);
		else
			PlayerPrefs.SetInt("NewFishColour"+_FishAI._FishID, (int)eFishColor);
	}
	
	
	public void smoothTextureChange()
	{
		// Reads the saved colour for this fish, with 0, i.e. Orange, when nothing is stored, and
		// re-blends to it, which picks up a changed mood or theme.
		eFishColour eFishColor = eFishColour.Orange;
		
		if (_FishAI._FishID == 0)
			eFishColor = (eFishColour)PlayerPrefs.GetInt("FishColour", 0);
		else if (_FishAI._FishID == 1)
			eFishColor = (eFishColour)PlayerPrefs.GetInt("FishColour2", 0);
		else
			eFishColor = (eFishColour)PlayerPrefs.GetInt("NewFishColour"+_FishAI._FishID, 0);
		
		if (transition)
		{
			return;
		}
		
		Texture2 = getNewTexture(eFishColor);
		
		renderer.materials[0].shader = shaderSolid2;
		renderer.materials[1].shader = shaderTransparent2;
		
		texture_blend = 0;
		
		renderer.materials[0].SetTexture("_MainTex", Texture1);
		renderer.materials[0].SetTexture("_MainTex2", Texture2);
		renderer.materials[1].SetTexture("_MainTex", Texture1);
		renderer.materials[1].SetTexture("_MainTex2", Texture2);
		
		Color c = Color.white;
		c.a = texture_blend;
		renderer.materials[0].SetColor("_Color", c);
		renderer.materials[1].SetColor("_Color", c);
		
		transition = true;
		
		if (_FishAI._FishID == 0)
			PlayerPrefs.SetInt("FishColour", (int)eFishColor);
		else if (_FishAI._FishID == 1)
			PlayerPrefs.SetInt("FishColour2", (int)eFishColor);
		else
			PlayerPrefs.SetInt("NewFishColour"+_FishAI._FishID, (int)eFishColor);
	}
	
	
	/// <summary>
	/// Applies the saved colour directly, with no shader switch and no blend, for the first frame.
	/// </summary>
	private void changeColor()
	{
		eFishColour eFishColor = eFishColour.Orange;
		
		if (_FishAI._FishID == 0)
			eFishColor = (eFishColour)PlayerPrefs.GetInt("FishColour", 0);
		else if (_FishAI._FishID == 1)
			eFishColor = (eFishColour)PlayerPrefs.GetInt("FishColour2", 0);
		else
			eFishColor = (eFishColour)PlayerPrefs.GetInt("NewFishColour"+_FishAI._FishID, 0);
		
		Texture1 = getNewTexture(eFishColor);
		setTexture(Texture1);
	}
	
	/// <summary>
	/// Cancels any running blend and snaps to the texture for the saved colour, restoring the solid
	/// shaders and an opaque white _Color.
	/// </summary>
	private void EvOnApplicationResume(eFishMood fishMoood)
	{
		transition = false;
		
		eFishColour eFishColor = eFishColour.Orange;
		
		if (_FishAI._FishID == 0)
			eFishColor = (eFishColour)PlayerPrefs.GetInt("FishColour", 0);
		else if (_FishAI._FishID == 1)
			eFishColor = (eFishColour)PlayerPrefs.GetInt("FishColour2", 0);
		else
			eFishColor = (eFishColour)PlayerPrefs.GetInt("NewFishColour"+_FishAI._FishID, 0);
		
		Texture1 = getNewTexture(eFishColor);
		texture_blend = 0;

		renderer.materials[0].SetTexture("_MainTex", Texture1);
		renderer.materials[1].SetTexture("_MainTex", Texture1);
		
		renderer.materials[0].shader = shaderSolid1;
		renderer.materials[1].shader = shaderTransparent1;
		
		renderer.materials[0].SetColor("_Color", Color.white);
		renderer.materials[1].SetColor("_Color", Color.white);
	}
}
