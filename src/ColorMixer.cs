/*
 * Tints the first one or two renderer materials with SaveGame.instance.Mixed_Color every frame.
 * When SelectedTheme is 0, Start disables the component, so Update never runs and the materials
 * keep their own colours.
 */
using UnityEngine;

public class ColorMixer : MonoBehaviour {
	
	Material koloryzowany_material;
	Material koloryzowany_material2;
	
	// Use this for initialization
	void Start () {
        
        if (renderer)
        {		
    		if (renderer.materials.Length > 0)
    		{
                koloryzowany_material = renderer.materials[0];
            }
    		if (renderer.materials.Length > 1)
    		{
                koloryzowany_material2 = renderer.materials[1];
            }
		}
        
        if (SaveGame.SelectedTheme == 0) enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        
        if (koloryzowany_material)
        {
		    koloryzowany_material.SetColor("_Color", SaveGame.instance.Mixed_Color);
		}
	
        if (koloryzowany_material2)
        {
		    koloryzowany_material2.SetColor("_Color", SaveGame.instance.Mixed_Color);
		}
    }
}
