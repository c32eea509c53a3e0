using UnityEngine;

[AddComponentMenu("Scripts/GUI/BorderedGUI")]
[RequireComponent( typeof( MeshRenderer ) )]
[RequireComponent( typeof( MeshFilter ) )]
public class BorderedGUI : MonoBehaviour
{
    public enum eZaczepienie
    {
        LewyGorny,
        PrawyGorny,
        LewyDolny,
        PrawyDolny,
        Center
    }
    
    public Vector2 UvStart = new Vector2();
    public Vector2 UvWidth = new Vector2();
    public Vector2 BorderWidth;
    public Vector2 BorderWidthUV;
    
    [HideInInspector]
    public Vector2 Pozycja = new Vector2();
    public Vector2 Wymiary = new Vector2();
    public eZaczepienie Zaczepienie;
    
    Vector3[] newVertices = null;
    Vector3[] newNormals = null;
    int[] newTriangles = null;
    Vector2[] newUVs = null;
    
    Mesh mesh = null;
    
    float org_pos;
    
    void Awake()
    {
        Build();
    }
    
    public void Build()
    {
        newVertices = new Vector3[ 16 ];
        newNormals = new Vector3[ 16 ];
        newUVs = new Vector2[ 16 ];
        newTriangles = new int[ 6*9 ];
        
        int triangle = 0;
        for( int i = 0; i != 3; i++ )
        {
            newTriangles[ triangle++ ] = 0 + 4*i;
            newTriangles[ triangle++ ] = 5 + 4*i;
            newTriangles[ triangle++ ] = 1 + 4*i;
            
            newTriangles[ triangle++ ] = 0 + 4*i;
            newTriangles[ triangle++ ] = 4 + 4*i;
            newTriangles[ triangle++ ] = 5 + 4*i;
            
            newTriangles[ triangle++ ] = 1 + 4*i;
            newTriangles[ triangle++ ] = 6 + 4*i;
            newTriangles[ triangle++ ] = 2 + 4*i;
            
            newTriangles[ triangle++ ] = 1 + 4*i;
            newTriangles[ triangle++ ] = 5 + 4*i;
            newTriangles[ triangle++ ] = 6 + 4*i;
            
            newTriangles[ triangle++ ] = 2 + 4*i;
            newTriangles[ triangle++ ] = 7 + 4*i;
            newTriangles[ triangle++ ] = 3 + 4*i;
            
            newTriangles[ triangle++ ] = 2 + 4*i;
            newTriangles[ triangle++ ] = 6 + 4*i;
            newTriangles[ triangle++ ] = 7 + 4*i;
         }
         
         if ( !mesh ) 
         {
             mesh = new Mesh();
             ( GetComponent( typeof( MeshFilter ) ) as MeshFilter ).mesh = mesh;
         }
         
         mesh.Clear();
         
         mesh.vertices = newVertices;
         mesh.normals = newNormals;
            
         UpdateSize();
         UpdateUVs();

         mesh.subMeshCount = 1;
         mesh.SetTriangles(newTriangles, 0);

         Color[] colors = new Color[mesh.vertexCount];
         for (int i = 0; i < mesh.vertexCount; i++)
            colors[i] = Color.white;
         mesh.colors = colors;

         mesh.RecalculateBounds();
    }
    
    public void UpdateUVs()
    {
        float v = 1.0f - UvStart.y;
        
        newUVs[ 0 ] = new Vector2( UvStart.x, v);
        newUVs[ 1 ] = new Vector2( UvStart.x + BorderWidthUV.x, v );
        newUVs[ 2 ] = new Vector2( UvStart.x + UvWidth.x - BorderWidthUV.x, v );
        newUVs[ 3 ] = new Vector2( UvStart.x + UvWidth.x, v );
        
        v = 1.0f - UvStart.y - BorderWidthUV.y;
        
        newUVs[ 4 ] = new Vector2( UvStart.x, v);
        newUVs[ 5 ] = new Vector2( UvStart.x + BorderWidthUV.x, v);
        newUVs[ 6 ] = new Vector2( UvStart.x + UvWidth.x - BorderWidthUV.x, v);
        newUVs[ 7 ] = new Vector2( UvStart.x + UvWidth.x, v);
        
        v = 1.0f - UvStart.y - UvWidth.y + BorderWidthUV.y;
        
        newUVs[ 8 ] = new Vector2( UvStart.x, v);
        newUVs[ 9 ] = new Vector2( UvStart.x + BorderWidthUV.x, v);
        newUVs[ 10 ] = new Vector2( UvStart.x + UvWidth.x - BorderWidthUV.x, v);
        newUVs[ 11 ] = new Vector2( UvStart.x + UvWidth.x, v);
        
        v = 1.0f - UvStart.y - UvWidth.y;
        
        newUVs[ 12 ] = new Vector2( UvStart.x, v);
        newUVs[ 13 ] = new Vector2( UvStart.x + BorderWidthUV.x, v);
        newUVs[ 14 ] = new Vector2( UvStart.x + UvWidth.x - BorderWidthUV.x, v);
        newUVs[ 15 ] = new Vector2( UvStart.x + UvWidth.x, v);
        
        mesh.uv = newUVs;
    }
    
    public void UpdateSize()
    {
        float v = 0.0f;
        
        newVertices[ 0 ] = new Vector3( 0, v, 0 );
        newVertices[ 1 ] = new Vector3( BorderWidth.x, v, 0 );
        newVertices[ 2 ] = new Vector3( Wymiary.x - BorderWidth.x, v, 0 );
        newVertices[ 3 ] = new Vector3( Wymiary.x, v, 0 );
        
        v = BorderWidth.y;
        
        newVertices[ 4 ] = new Vector3( 0, v, 0 );
        newVertices[ 5 ] = new Vector3( BorderWidth.x, v, 0 );
        newVertices[ 6 ] = new Vector3( Wymiary.x - BorderWidth.x, v, 0 );
        newVertices[ 7 ] = new Vector3( Wymiary.x, v, 0 );
        
        v = Wymiary.y - BorderWidth.y;
        
        newVertices[ 8 ] = new Vector3( 0, v, 0 );
        newVertices[ 9 ] = new Vector3( BorderWidth.x, v, 0 );
        newVertices[ 10 ] = new Vector3( Wymiary.x - BorderWidth.x, v, 0 );
        newVertices[ 11 ] = new Vector3( Wymiary.x, v, 0 );
        
        v = Wymiary.y;
        
        newVertices[ 12 ] = new Vector3( 0, v, 0 );
        newVertices[ 13 ] = new Vector3( BorderWidth.x, v, 0 );
        newVertices[ 14 ] = new Vector3( Wymiary.x - BorderWidth.x, v, 0 );
        newVertices[ 15 ] = new Vector3( Wymiary.x, v, 0 );
        
        Vector2 zaczepienie = Pozycja;
        
        switch( Zaczepienie )
        {
            case eZaczepienie.Center:
            zaczepienie.x -= Wymiary.x/2.0f;
            zaczepienie.y -= Wymiary.y/2.0f;
                
            break;
            
            case eZaczepienie.PrawyGorny:
            zaczepienie.x -= Wymiary.x;
                
            break;
                
            case eZaczepienie.LewyDolny:
            zaczepienie.y += Wymiary.y;
            break;
            
            case eZaczepienie.PrawyDolny:
            zaczepienie.x -= Wymiary.x;
            zaczepienie.y += Wymiary.y;
                
            break;
        }
        
        for( int z = 0; z != 16; z++ )
        {
            newVertices[ z ].x += zaczepienie.x;
            newVertices[ z ].y += zaczepienie.y;
        }
        
        mesh.vertices = newVertices;
    }
    
    #if UNITY_EDITOR
    void OnDrawGizmos()
    {
    }
#endif
};
