/*
 * Shows one digit by shifting the texture offset; digit 3 with width 0.099 gives an x offset of
 * 0.297.
 */
using UnityEngine;

public class Cyferka : MonoBehaviour {
    
    public int cyferka = 0;
    
    public float offset_y = 0.22f;
    public float width = 0.099f;
    
    void Update()
    {
        float x = cyferka * width;
        
        renderer.material.mainTextureOffset = new Vector2(x, offset_y);
    }
}
