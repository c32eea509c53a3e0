/*
 * Builds one four-vertex quad mesh on the attached MeshFilter so that a region of a texture can be
 * drawn as a GUI element. Build creates the mesh once and fills its vertices, colors, UVs and
 * triangles. UpdateSize, UpdateUVs and UpdateColors each rewrite only their own array and push it
 * back to the mesh, so they need Build to have run first; Awake does this. Position, size, anchor
 * corner and UV rectangle come from public fields, which are read on every update.
 */
using UnityEngine;

/// <summary>
/// Script driven quad texture renderer, specialized for GUI textures.
/// </summary>

#region Zaczepienie

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class FastGUITextureC : MonoBehaviour
{
    /// <summary>
    /// Selects which point of the quad Pozycja refers to; UpdateSize shifts the quad by the
    /// matching offset.
    /// </summary>
    public enum eZaczepienie
    {
        LewyGorny, PrawyGorny, LewyDolny, PrawyDolny, Center
    }
    public eZaczepienie Zaczepienie;
#endregion

    //--------------------
    //mesh data
    Vector3[] newVertices;
    Vector3[] newNormals;
    Color[] newColors;
    int[] newTriangles;
    Vector2[] newUVs;
    Mesh mesh;
    //--------------------
    
    float org_pos;
    /// <summary>
    /// Top-left corner of the texture region in UV units, with y measured down from the top edge of
    /// the texture; UpdateUVs flips it with 1 - y.
    /// </summary>
    public Vector2 UvStart = new Vector2();
    /// <summary>
    /// Width and height of the texture region in UV units.
    /// </summary>
    public Vector2 UvWidth = new Vector2();
    public Vector2 Pozycja = new Vector2();
    /// <summary>
    /// Quad width and height in local units: the quad grows right along +x and down along -y.
    /// </summary>
    public Vector2 Wymiary = new Vector2();
    
    // -----------------------------------
	
    void Awake()
    {
        Build();      
    }

    /// <summary>
    /// This function sets up the mesh data and default colors.
    /// </summary>
    public void Build()
    {
        //how many vertices?
        newVertices = new Vector3[4];
        newNormals = new Vector3[4];
        newUVs = new Vector2[4];

        newColors = new Color[4];
        newColors[0] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        newColors[1] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        newColors[2] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        newColors[3] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        
        newTriangles = new int[6];

        //define two triangles each with 3 vertex indexes
        newTriangles[0] = 0;
        // The vertices run top-left, top-right, bottom-right, bottom-left, so triangles (0,1,3)
        // and (1,2,3) cover the quad with clockwise winding when seen from a camera looking along
        // +z.
        newTriangles[1] = 1;
        newTriangles[2] = 3;
        
        newTriangles[3] = 1;
        newTriangles[4] = 2;
        newTriangles[5] = 3;


        //generate the mesh!
        if ((mesh == null))
        {
            mesh = new Mesh();
            MeshFilter m_MeshFilter = this.GetComponent(typeof(MeshFilter)) as MeshFilter;
            m_MeshFilter.mesh = mesh;
        }
        mesh.Clear();

        //don't forget to set the actual vertex array of the mesh!
        mesh.vertices = newVertices;
        mesh.normals = newNormals;

        
        // Colors and UVs must match the four-vertex count, so they are applied only after the
        // vertex array is set.
        UpdateColors(1.0f);
        UpdateSize();
        UpdateUVs();

        //triangle info must be set AFTER uv.
        mesh.subMeshCount = 1;
        mesh.SetTriangles(newTriangles, 0);

        mesh.RecalculateBounds();
    }

       
    /// <summary>
    /// Changes only the UV origin; UvWidth is kept as it is.
    /// </summary>
    public void SetStartUV(Vector2 startUV)
    {
        UvStart = startUV;
        UpdateUVs();
    }

    public void UpdateUVs()
    {
        // Example: UvStart (0.25, 0.5) with UvWidth (0.25, 0.25) gives UVs (0.25, 0.5), (0.5,
        // 0.5), (0.5, 0.25) and (0.25, 0.25) for the top-left, top-right, bottom-right and
        // bottom-left vertices.
        newUVs[0] = new Vector2(UvStart.x, 1 - UvStart.y);
        newUVs[1] = new Vector2(UvStart.x + UvWidth.x, 1 - UvStart.y);
        newUVs[2] = new Vector2(UvStart.x + UvWidth.x, 1 - UvStart.y - UvWidth.y);
        newUVs[3] = new Vector2(UvStart.x, 1 - UvStart.y - UvWidth.y);
        mesh.uv = newUVs;
       
    }

    /// <summary>
    /// Sets the same alpha on all four vertex colors; RGB stays white as set in Build.
    /// </summary>
    public void UpdateColors(float alpha)
    {
        newColors[0].a = alpha;
        newColors[1].a = alpha;
        newColors[2].a = alpha;
        newColors[3].a = alpha;
        mesh.colors = newColors;
    }

    public void UpdateSize()
    {
        // The vertices are first laid out with the top-left corner at the local origin, then
        // shifted by the anchor-adjusted position.
        newVertices[0] = new Vector3(0, 0, 0);
        newVertices[1] = new Vector3(Wymiary.x, 0, 0);
        newVertices[2] = new Vector3(Wymiary.x, -Wymiary.y, 0);
        newVertices[3] = new Vector3(0, -Wymiary.y, 0);
        
        Vector2 tmp_Pozycja = Pozycja;
        // The default case (LewyGorny) adds no offset, so Pozycja is the top-left corner. Example
        // for Center: Pozycja (100, 50) with Wymiary (40, 20) gives (80, 60), so x spans 80..120
        // and y spans 60..40, centred on (100, 50).
        switch (Zaczepienie)
        {
            case eZaczepienie.Center:
                tmp_Pozycja.x -= (Wymiary.x / 2.0f);
                tmp_Pozycja.y += (Wymiary.y / 2.0f);
                break;
            case eZaczepienie.PrawyGorny:
                tmp_Pozycja.x -= Wymiary.x;
                break;
            case eZaczepienie.LewyDolny:
                tmp_Pozycja.y += Wymiary.y;
                break;
            case eZaczepienie.PrawyDolny:
                tmp_Pozycja.x -= Wymiary.x;
                tmp_Pozycja.y += Wymiary.y;
                break;
        } 

        newVertices[0].x += tmp_Pozycja.x;
        newVertices[0].y += tmp_Pozycja.y;

        newVertices[1].x += tmp_Pozycja.x;
        newVertices[1].y += tmp_Pozycja.y;
        
        newVertices[2].x += tmp_Pozycja.x;
        newVertices[2].y += tmp_Pozycja.y;
        
        newVertices[3].x += tmp_Pozycja.x;
        newVertices[3].y += tmp_Pozycja.y;

        mesh.vertices = newVertices;
    }

    /// <summary>
    /// Rebuilds the whole mesh whenever the editor draws gizmos for the selected object, so
    /// inspector edits to size, anchor or UVs show at once.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Build();
    }
}
