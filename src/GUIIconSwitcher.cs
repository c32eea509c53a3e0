using UnityEngine;


/// <summary>
/// Podmienia ikonki dla quada za pomoc¹ FastGUITextureC.SetStartUV
/// </summary>
public class GUIIconSwitcher : MonoBehaviour
{
    private FastGUITextureC GUI = null;
    public Vector2[] IconsStartUV;
    public int IconID = 0;    

    private int selected_id;

    // Use this for initialization
    void Start()
    {   
        // Stays null without a FastGUITextureC, and then Update does nothing.
        GUI = (FastGUITextureC)this.GetComponent( typeof( FastGUITextureC ) );
        // -1 never equals a valid IconID, so the first valid Update always applies the icon.
        selected_id = -1;       
    }

    // Update is called once per frame
    void Update()
    {
        if( selected_id != IconID )
        {
            if( GUI != null )
            {
                // An out-of-range IconID is ignored and selected_id is left unchanged, so the
                // check repeats every frame until IconID becomes valid.
                if( IconID >= 0 && IconID < IconsStartUV.Length )
                {
                    GUI.SetStartUV( IconsStartUV[IconID] );
                    selected_id = IconID;
                } 
            }
       }
    }
}
