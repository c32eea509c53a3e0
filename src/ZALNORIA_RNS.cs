/*
 * Builds a cubic Hermite spline through the positions of the object's child transforms and can
 * turn it into a flat strip mesh. Init reads the children in sibling order into nodes, adding each
 * segment's straight length to maxDistance. BuildSpline then sets the tangents, optionally
 * smoothed, and Init precomputes one coefficient matrix per segment. GetPosition maps a 0..1
 * fraction of the total length to a segment and evaluates that segment's cubic. OnDrawGizmos and
 * Generate both call Init first, so they always follow the current child positions.
 */
using UnityEngine;

/// <summary>
/// One spline node: its position, its tangent in velocity, the straight distance to the next node
/// (0 on the last node), and its segment's coefficient matrix.
/// </summary>
public class ZALNORIA_RNSData
{
	public Vector3 position;
	public Vector3 velocity;
	public float distance;
	public Matrix4x4 matrix;
};

// -------------------------------------------------------------------------------------------------------------

public class ZALNORIA_RNS : MonoBehaviour
{	
	/// <summary>
	/// Number of Smooth passes run after the tangents are built; 0 keeps the bisector tangents.
	/// </summary>
	[Range (0, 5)]
	public int _SmoothIterations = 0;

	public bool _DrawPath = true;
	public bool _DrawNodes = true;
	public Color m_drawColor = Color.green;
	public bool _GenerateMeshOnStart = false;
	
	/// <summary>
	/// Strip width and target segment length, which GenerateMesh passes to Generate along with the
	/// section UV settings.
	/// </summary>
	public float _MeshWidth = 0.1f;
	public float _MeshStep = 0.1f;
	public ZALNORIA_Enums.ERNSMapping _TextureMapping = ZALNORIA_Enums.ERNSMapping.CONTINUOUS;
	public Rect _Section1UV;
	public Rect _Section2UV;
	/// <summary>
	/// In SECTIONS mapping, each segment whose index is a multiple of this value uses _Section2UV
	/// and the others use _Section1UV; for example, 3 selects segments 0, 3 and 6, and 0 selects
	/// none.
	/// </summary>
	public int _Section2Interval = 0;
	
	private float m_fTestPosition;
	ZALNORIA_RNSData[] m_Nodes = new ZALNORIA_RNSData[0];
	/// <summary>
	/// Sum of the straight distances between consecutive nodes, not the curve's arc length;
	/// GetPosition treats its time argument as a fraction of this value.
	/// </summary>
	float maxDistance;
	int nodeCount;
	
	/// <summary>
	/// Hermite basis matrix; its rows turn [p0, p1, v0, v1] into the coefficients for t³, t², t and
	/// 1.
	/// </summary>
	Matrix4x4 hermite;
	
	private Mesh m_Mesh;
	
	public float MaxDistance
	{
		get { return maxDistance; }
	}
	
	void Awake()
	{
		Init();
		
		if( _GenerateMeshOnStart )
			GenerateMesh();
	}
		
	// helper, not optimized
	Vector3 GetPositionOnCubic( Vector3 startPos, Vector3 startVel, Vector3 endPos, Vector3 endVel, float time )
	{	
		// Evaluates the curve from scratch by stacking p0, p1, v0 and v1 as rows and multiplying
		// them by the basis to get coefficient rows.
		Matrix4x4 den = new Matrix4x4();
		den.SetRow( 0, startPos );
		den.SetRow( 1, endPos );
		den.SetRow( 2, startVel );
		den.SetRow( 3, endVel );
		den = hermite * den;
		
		Vector4 timeVec = new Vector4( time*time*time, time*time, time, 1 );
		return den.transpose * timeVec;
	}
	
	// optimized
	Vector3 GetPositionOnCubic( ZALNORIA_RNSData node, float time )
	{
		// Uses the matrix cached by CalcMatrixNode, whose columns already hold the coefficients,
		// so one product gives the point; it is only valid after Init.
		Vector4 timeVec = new Vector4( time*time*time, time*time, time, 1 );
		return node.matrix * timeVec;
	}
		
	void CalcMatrixNode( ZALNORIA_RNSData currNode, ZALNORIA_RNSData nextNode )
	{
		// Both tangents are scaled by this segment's length, so the derivative is expressed over
		// the segment's 0..1 parameter.
		Vector3 startVect = currNode.velocity * currNode.distance;
		Vector3 endVect = nextNode.velocity * currNode.distance;
		
		currNode.matrix = new Matrix4x4();
		currNode.matrix.SetRow( 0, currNode.position );
		currNode.matrix.SetRow( 1, nextNode.position );
		currNode.matrix.SetRow( 2, startVect );
		currNode.matrix.SetRow( 3, endVect );
		// Transposed so the coefficients become columns, which the cached GetPositionOnCubic
		// multiplies by (t³, t², t, 1).
		currNode.matrix = ( hermite * currNode.matrix ).transpose;
	}
	
	public void Init()
	{
		// Coefficient rows match h00 = 2t³-3t²+1, h01 = -2t³+3t², h10 = t³-2t²+t and h11 = t³-t².
		hermite.SetRow( 0, new Vector4( 2.0f, -2.0f, 1.0f, 1.0f ) );
		hermite.SetRow( 1, new Vector4( -3.0f, 3.0f, -2.0f, -1.0f ) );
		hermite.SetRow( 2, new Vector4( 0.0f, 0.0f, 1.0f, 0.0f ) );
		hermite.SetRow( 3, new Vector4( 1.0f, 0.0f, 0.0f, 0.0f ) );
		
		// Sized to the current child count, so the array is rebuilt on every Init.
		m_Nodes = new ZALNORIA_RNSData[ transform.childCount ];
		nodeCount = 0;
		
		for( int i = 0; i < transform.childCount; ++i )
		{
			Transform coTT = transform.GetChild ( i );
			AddNode ( coTT.position );
		}
		
		// With zero or one child there is no segment, so the tangents and matrices are left unset.
		if ( nodeCount <= 1 ) return;
		
		BuildSpline ();

		// Every node except the last gets its segment matrix, which needs its own tangent and the
		// next node's, so this loop must follow BuildSpline.
		for ( int i = 0; i < m_Nodes.Length - 1; ++i )
		{
			CalcMatrixNode ( m_Nodes [ i ], m_Nodes [ i + 1 ] );
		}
	}
	
	// Add RNSnode at the end of list
	private void AddNode( Vector3 pos )
	{
		ZALNORIA_RNSData node = new ZALNORIA_RNSData();
		if (nodeCount == 0)
		{
			maxDistance = 0;
		}
		else
		{
			// A node's distance is set only when the next point arrives, so the last node keeps 0.
			// For example, points at 0, 3 and 7 on a line give distances 3, 4 and 0, and
			// maxDistance 7.
			m_Nodes[nodeCount - 1].distance = (m_Nodes[nodeCount - 1].position - pos).magnitude;
			maxDistance += m_Nodes[nodeCount - 1].distance;
		}
		
		node.position = pos;
		
		m_Nodes[nodeCount] = node;
		++nodeCount;
	}
	
	private void BuildSpline()
	{
		Vector3 currVelocity, prevVelocity;
		for ( int i = 1; i < nodeCount-1; ++i )
		{
			// An interior tangent is the unit vector toward the next node minus the unit vector
			// toward the previous one. For example, neighbours at +x and -x give (1,0,0) -
			// (-1,0,0) = (2,0,0), which normalizes to the direction of travel.
			currVelocity = m_Nodes[ i + 1 ].position - m_Nodes[ i ].position;
			prevVelocity = m_Nodes[ i - 1 ].position - m_Nodes[ i ].position;
			currVelocity.Normalize();
			prevVelocity.Normalize();
			m_Nodes[i].velocity = currVelocity - prevVelocity;
			m_Nodes[i].velocity.Normalize();
		}

		// GetStartVelocity reads node 1's tangent and GetEndVelocity reads node nodeCount-2's, so
		// the end tangents must come after the loop; with only two nodes, node 1's tangent is
		// still zero when the start tangent is computed.
		m_Nodes[0].velocity = GetStartVelocity( 0 );
		m_Nodes[nodeCount - 1].velocity = GetEndVelocity( nodeCount-1 );
		
		for ( int i = 0; i < _SmoothIterations; i++ )
			Smooth();
	}
	
	/// <summary>
	/// Each write is delayed by one node: node i-1 is set only after node i's estimate is formed,
	/// so every estimate in a pass reads tangents from before that pass.
	/// </summary>
	private void Smooth()
	{
		Vector3 velocity;
		Vector3 lastValue = GetStartVelocity( 0 );
		
		for ( int i = 1; i < nodeCount-1; ++i )
		{
			// Cross-weighted average: the estimate from the incoming segment is weighted by the
			// outgoing segment's length and vice versa, then divided by the sum of both lengths.
			velocity = ( GetEndVelocity( i ) * m_Nodes[i].distance
				+ GetStartVelocity( i ) * m_Nodes[i - 1].distance );
			velocity /= m_Nodes[i - 1].distance + m_Nodes[i].distance;
			
			m_Nodes[i - 1].velocity = lastValue;
			
			lastValue = velocity;
		}
		
		m_Nodes[nodeCount - 1].velocity = GetEndVelocity( nodeCount-1 );
		m_Nodes[nodeCount - 2].velocity = lastValue;
	}
	
	public Vector3 GetPosition( float time )
	{
		// Times at or beyond either end return the end nodes directly, without using the segment
		// matrices.
		if ( time >= 1.0f )
			return m_Nodes[ m_Nodes.Length - 1 ].position;
		
		if ( time <= 0.0f )
			return m_Nodes[ 0 ].position;
		
		// For example, distances 3 and 4 with time 0.5 give pos 3.5, which the loop places in
		// segment 1 with local parameter (3.5 - 3) / 4 = 0.125.
		float pos = time * maxDistance;
		
		float prevLen = 0, currentLen = m_Nodes[0].distance;
		int currentNode = 0;
		
		// Go for first node that is farther or equal to time
		while (currentLen < pos && currentNode < m_Nodes.Length)
		{
			prevLen = currentLen;
			currentLen += m_Nodes[currentNode + 1].distance;
			++currentNode;
		}		
		// Because we compare to node that is farther we can get
		// index out of array and that's why we have following checking
		
		if (currentNode >= m_Nodes.Length - 1)
			currentNode = m_Nodes.Length - 2;
		
		float realTime = pos - prevLen;
		realTime /= m_Nodes[currentNode].distance;
		
		return GetPositionOnCubic( m_Nodes[currentNode], realTime );
	}
	
	Vector3 GetStartVelocity(int index)
	{
		// Start tangent: half of (3 × chord / length − the next node's tangent); it needs a
		// following node.
		Vector3 velocity = 3 * ( (m_Nodes[index + 1].position
		                          - m_Nodes[index].position) / m_Nodes[index ].distance );
		
		return (velocity - m_Nodes[index + 1].velocity) * 0.5f;
	}
	
	Vector3 GetEndVelocity( int index )
	{
		// Mirror of GetStartVelocity, using the chord from the previous node and that node's
		// tangent.
		Vector3 velocity = 3 * ( (m_Nodes[index ].position - m_Nodes[index - 1].position)
		                         / m_Nodes[index - 1].distance );
		
		return ( velocity - m_Nodes[index - 1].velocity ) * 0.5f;
	}
		
	private void OnDrawGizmos()
	{
		// Init runs on every gizmo draw so the preview follows moved children in the editor.
		Init();
		
		Gizmos.color = m_drawColor;
		
		if ( _DrawPath )
		{
			Vector3 prevPos, currPos;
			float time = 0;
			
			if (nodeCount > 1)
			{
				prevPos = GetPosition( time );
				// Sampling starts just past 0 and steps by 0.01 of the total length, and a final
				// line closes the path to the exact end node.
				time += 0.0001f;
				while (time < 1.0f)
				{
					currPos = GetPosition( time );
					
					Gizmos.DrawLine( prevPos, currPos );
					
					time += 0.01f;
					prevPos = currPos;
				}
				
				currPos = GetPosition( 1.0f );
				Gizmos.DrawLine( prevPos, currPos );
			}
		}
		
		if( _DrawNodes && nodeCount > 1 )
		{
			Transform coTT = transform.GetChild ( 0 );
			for ( int i = 0; i < transform.childCount; i++ )
			{
				coTT = transform.GetChild ( i );
				Gizmos.DrawSphere ( coTT.position, 0.25f );
			}
		}
	}
	
	/// <summary>
	/// Builds numSegments quads along the spline, each with its own four vertices, in coordinates
	/// relative to this transform's position.
	/// </summary>
	public Mesh Generate( float fWidth, float fLenght, int nDotsAfter, Rect rLineUV, Rect rDotUV )
	{
		Init ();
		
		if ( m_Nodes.Length < 2 ) return null;

		// The segment count truncates length divided by step; for example, length 1.05 with step
		// 0.1 gives 10 segments and 40 vertices.
		int numSegments = ( int ) ( maxDistance / fLenght );
		int numV = numSegments * 4;
		int numTris = numV * 6;
		
		Vector3[] verts = new Vector3[numV];
		Vector2[] UVs = new Vector2[numV];
		int[] tris = new int[numTris];
		
		Vector3[] quad = new Vector3[2];
		
		// The cross-section lies along local x and is centred on the path; it is rotated only
		// about world up, so the strip stays flat.
		quad[0] = new Vector3( -fWidth / 2.0f, 0.0f, 0.0f );
		quad[1] = new Vector3( fWidth / 2.0f, 0.0f, 0.0f );
		
		Vector3 prevPos, currentPos, tangent, temp;
		Quaternion rotation;
		
		float t = 0;
		float invSeg = 1.0f / numSegments;
		
		int vertIndex = 0, triIndex = 0;
		
		// Positions are offset by transform.position but are not rotated or scaled.
		prevPos = GetPosition ( 0 ) - transform.position;
		t += invSeg;
		
		for (int i = 0; i < numSegments; i++)
		{
			if (t > 1.0f)
				t = 1.0f;
			
			currentPos = GetPosition ( t ) - transform.position;
			
			tangent = currentPos;
			tangent -= prevPos;
			
			// Vector3.Angle is unsigned, and the cross product's y equals -tangent.x, so a tangent
			// with negative x gets the negative angle that turns +z toward it.
			if (Vector3.Cross ( tangent, Vector3.forward ).y > 0.0f)
				rotation = Quaternion.AngleAxis( -Vector3.Angle ( tangent, Vector3.forward ), Vector3.up );
			else
				rotation = Quaternion.AngleAxis( Vector3.Angle ( tangent, Vector3.forward ), Vector3.up );
			
			// Fill vertices
			
			if ( i == 0 )
			{
				verts[0] = rotation * quad[0] + prevPos;
				verts[1] = rotation * quad[1] + prevPos;
			}
			else
			{
				// Later quads copy the previous quad's far edge as their near edge, so
				// neighbouring quads meet exactly even when their rotations differ.
				verts[vertIndex] = verts[vertIndex - 2];
				verts[vertIndex + 1] = verts[vertIndex - 1];
			}
			
			vertIndex += 2;
			
			for (int j = 0; j < quad.Length; j++)
			{
				temp = rotation * quad[j] + currentPos;
				
				verts[vertIndex] = temp;
				
				++vertIndex;
			}
			
			switch( _TextureMapping )
			{
			case ZALNORIA_Enums.ERNSMapping.CONTINUOUS :
				
				// V runs from 0 to 1 over the whole strip; for example, with 10 segments, quad 3
				// spans V 0.3 to 0.4.
				float fUV0 = ( 1.0f / numSegments ) * i;
				float fUV1 = ( 1.0f / numSegments ) * ( i + 1 );
				
				UVs[ vertIndex - 4 ] = new Vector2( 0.0f, fUV0 );
				UVs[ vertIndex - 3 ] = new Vector2( 1.0f, fUV0 );
				UVs[ vertIndex - 2 ] = new Vector2( 0.0f, fUV1 );
				UVs[ vertIndex - 1 ] = new Vector2( 1.0f, fUV1 );
				
				break;
			case ZALNORIA_Enums.ERNSMapping.SECTIONS :
				
				Vector2[] pVert0 = new Vector2[4];
				pVert0[0].x = rLineUV.xMin; pVert0[0].y = rLineUV.yMin;
				pVert0[1].x = rLineUV.xMax; pVert0[1].y = rLineUV.yMin;
				pVert0[2].x = rLineUV.xMin; pVert0[2].y = rLineUV.yMax;
				pVert0[3].x = rLineUV.xMax; pVert0[3].y = rLineUV.yMax;
				
				Vector2[] pVert1 = new Vector2[4];
				pVert1[0].x = rDotUV.xMin; pVert1[0].y = rDotUV.yMin;
				pVert1[1].x = rDotUV.xMax; pVert1[1].y = rDotUV.yMin;
				pVert1[2].x = rDotUV.xMin; pVert1[2].y = rDotUV.yMax;
				pVert1[3].x = rDotUV.xMax; pVert1[3].y = rDotUV.yMax;
				
				Vector2[] pArray = ( nDotsAfter != 0 && (i % nDotsAfter) == 0 ) ? pVert1 : pVert0;
				
				for( int j = 0; j < 4; j++ )
					UVs[ vertIndex - 4 + j ] = pArray[j];
				break;
			default:
				break;
			}
			
			// Create triangles
			
			tris[triIndex++] = vertIndex - 4;
			// Corners are near-left n-4, near-right n-3, far-left n-2 and far-right n-1.
			tris[triIndex++] = vertIndex - 1;
			tris[triIndex++] = vertIndex - 3;
			
			tris[triIndex++] = vertIndex - 2;
			tris[triIndex++] = vertIndex - 1;
			tris[triIndex++] = vertIndex - 4;
			
			prevPos = currentPos;
			t += invSeg;
		}
		
		if( !m_Mesh )
			m_Mesh = new Mesh();
		
		// Clearing first lets a reused mesh take arrays of a different size.
		m_Mesh.Clear();
		
		m_Mesh.vertices = verts;
		m_Mesh.uv = UVs;
		m_Mesh.subMeshCount = 1;
		m_Mesh.SetTriangles( tris, 0 );
		m_Mesh.Optimize();
		m_Mesh.name = "RNS Mesh";
		
		return m_Mesh;
	}
	
	[ContextMenu("Generate Mesh")]
	public void GenerateMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if( meshFilter )
		{
			// The mesh that Generate returns is reused across calls and is null when there are
			// fewer than two children.
			meshFilter.mesh = Generate( _MeshWidth, _MeshStep, _Section2Interval, _Section1UV, _Section2UV );
		}
		else
		{
			Debug.LogWarning ( "Add MeshFilter component" );
		}
	}
	
	void OnDestroy()
	{
		Destroy( m_Mesh );
	}
}
