/*
 * Swaps the icon of a sibling ZALNORIA_MeshQuad: when IconID changes, its IconsStartUV entry is
 * copied into _UVs and GenerateQuad is called.
 */
using UnityEngine;

public class GUIIconSwitcherForIDTQ : MonoBehaviour
{
    public Vector2[] IconsStartUV;

    private ZALNORIA_MeshQuad m_MeshQuad;
    public int IconID = 0;

    private int selected_id;

    // Use this for initialization
    void Start()
    {
        m_MeshQuad = this.GetComponent<ZALNORIA_MeshQuad>();
        // -1 matches no index, so the first valid IconID gets applied; an out-of-range IconID is
        // checked again every frame.
        selected_id = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (selected_id != IconID)
        {
            if (m_MeshQuad != null)
            {
                if ((IconID >= 0) && (IconID < IconsStartUV.Length))
                {
                    m_MeshQuad._UVs.x = IconsStartUV[IconID].x;
                    m_MeshQuad._UVs.y = IconsStartUV[IconID].y;
                    m_MeshQuad.GenerateQuad();
                    selected_id = IconID;
                }
            }
        }
    }
}
