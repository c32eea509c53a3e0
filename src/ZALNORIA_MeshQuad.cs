/*
 * Builds one four-vertex quad mesh for the object's MeshFilter, at Start or from the context menu.
 * GenerateQuad picks two in-plane directions from _Axis and shifts the quad so the chosen _Anchor
 * sits at the local origin. It then writes the vertices, UVs taken from _UVs, optional flat vertex
 * colours and two triangles into one Mesh. That Mesh is reused across calls and destroyed with the
 * component.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
public class ZALNORIA_MeshQuad : MonoBehaviour
{
	
	/// <summary>
	/// Each member maps to a horizontal and a vertical direction in GenerateQuad; a value outside
	/// the enum makes GenerateQuad return without touching the mesh.
	/// </summary>
	public ZALNORIA_Enums.EWorldAxes _Axis;
	public ZALNORIA_Enums.EMeshAnchor _Anchor = ZALNORIA_Enums.EMeshAnchor.CENTER;
	public Vector2 _QuadSize = new Vector2(1.0f, 1.0f);
	public Rect _UVs = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
	public bool _AssignVertexColors = false;
	public Color _VertexColor = Color.white;
	
	// PRIVATE
	
	private Vector3 m_vHorizontal;
	private Vector3 m_vVertical;
	
	/// <summary>
	/// Offset added to every corner, with x along m_vHorizontal and y along m_vVertical. For
	/// example, BOTTOM_LEFT with a 2x1 quad gives (1, 0.5), which puts the bottom-left corner at
	/// the origin.
	/// </summary>
	private Vector2 m_vAnchorOffset;
	/// <summary>
	/// Created on the first generation, reused by later calls, and destroyed in OnDestroy.
	/// </summary>
	private Mesh m_Mesh;
	
	void Start()
	{
		GenerateQuad();
	}
	
	[ContextMenu("Generate Quad")]
	public void GenerateQuad()
	{
		switch( _Axis )
		{
		case ZALNORIA_Enums.EWorldAxes.X_PLUS:
			m_vHorizontal = Vector3.forward;
			m_vVertical = Vector3.up;
			break;
		case ZALNORIA_Enums.EWorldAxes.X_MINUS:
			m_vHorizontal = Vector3.back;
			m_vVertical = Vector3.up;
			break;
		case ZALNORIA_Enums.EWorldAxes.Y_PLUS:
			m_vHorizontal = Vector3.right;
			m_vVertical = Vector3.forward;
			break;
		case ZALNORIA_Enums.EWorldAxes.Y_MINUS:
			m_vHorizontal = Vector3.right;
			m_vVertical = Vector3.back;
			break;
		case ZALNORIA_Enums.EWorldAxes.Z_PLUS:
			m_vHorizontal = Vector3.left;
			m_vVertical = Vector3.up;
			break;
		case ZALNORIA_Enums.EWorldAxes.Z_MINUS:
			m_vHorizontal = Vector3.right;
			m_vVertical = Vector3.up;
			break;
		default:
			return;
		}
		
		// Reset on each call; CENTER leaves both parts at zero, and MIDDLE_LEFT and MIDDLE_RIGHT
		// leave y at zero.
		m_vAnchorOffset = Vector2.zero;
		
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_MIDDLE ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT )
		{
			m_vAnchorOffset.y = _QuadSize.y / 2.0f;
		}
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_MIDDLE ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT )
		{
			m_vAnchorOffset.y = -_QuadSize.y / 2.0f;
		}
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_LEFT ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_LEFT ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_LEFT )
		{
			m_vAnchorOffset.x = _QuadSize.x / 2.0f;
		}
		if( _Anchor == ZALNORIA_Enums.EMeshAnchor.TOP_RIGHT ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.MIDDLE_RIGHT ||
			_Anchor == ZALNORIA_Enums.EMeshAnchor.BOTTOM_RIGHT )
		{
			m_vAnchorOffset.x = -_QuadSize.x / 2.0f;
		}
		
		// Corners are ordered +vertical/-horizontal, +vertical/+horizontal, -vertical/-horizontal,
		// -vertical/+horizontal, and the UV and index arrays rely on this order.
		Vector3[] vVertices = new Vector3[4];
		// UV corners follow the vertex order, so the rect's top edge (y + height) lands on the
		// +vertical edge.
		Vector2[] vUVs = new Vector2[4];
		
		// vertices
		
		vVertices[0] = m_vHorizontal * ( -_QuadSize.x / 2.0f + m_vAnchorOffset.x ) + m_vVertical * ( _QuadSize.y / 2.0f + m_vAnchorOffset.y );
		vVertices[1] = m_vHorizontal * (  _QuadSize.x / 2.0f + m_vAnchorOffset.x ) + m_vVertical * ( _QuadSize.y / 2.0f + m_vAnchorOffset.y );
		vVertices[2] = m_vHorizontal * ( -_QuadSize.x / 2.0f + m_vAnchorOffset.x ) + m_vVertical * ( -_QuadSize.y / 2.0f + m_vAnchorOffset.y );
		vVertices[3] = m_vHorizontal * (  _QuadSize.x / 2.0f + m_vAnchorOffset.x ) + m_vVertical * ( -_QuadSize.y / 2.0f + m_vAnchorOffset.y );
		
		// texture coordinates
		
		vUVs[0] = new Vector2( _UVs.x, _UVs.y + _UVs.height );
		vUVs[1] = new Vector2( _UVs.x + _UVs.width, _UVs.y + _UVs.height );
		vUVs[2] = new Vector2( _UVs.x, _UVs.y );
		vUVs[3] = new Vector2( _UVs.x + _UVs.width, _UVs.y );
		
		// indices
		
		int[] pIndices = new int[] {0,1,2,1,3,2};
		
		if( !m_Mesh )
		{
			m_Mesh = new Mesh();
		}
		
		m_Mesh.vertices = vVertices;
		
		// With colors off, colors set by an earlier run are cleared from the reused mesh.
		if( _AssignVertexColors )
		{
			Color[] pColors = new Color[ vVertices.Length ];
			
			for( int i = 0; i < pColors.Length; ++i )
				pColors[i] = _VertexColor;

			m_Mesh.colors = pColors;
		}
		else
			m_Mesh.colors = new Color[0];
		
		m_Mesh.uv = vUVs;
		// Triangles 0-1-2 and 1-3-2 share the diagonal between vertices 1 and 2.
		m_Mesh.triangles = pIndices;
		// Normals are derived from the triangles, so they must be computed after the triangles are
		// assigned.
		m_Mesh.RecalculateNormals();
		m_Mesh.RecalculateBounds();
		
		m_Mesh.name = "ZALNORIA_QuadMesh";
		GetComponent<MeshFilter>().mesh = m_Mesh;
	}
	
	void OnDestroy()
	{
		// The mesh was created in code, so it is destroyed here together with the component.
		Destroy( m_Mesh );
	}
}
