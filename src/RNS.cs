/*
 * Builds a smooth path through this object's children, in child order, as cubic Hermite segments,
 * and samples it by fraction of total chord length. Init gathers child positions through AddNode,
 * which stores each segment length and the running total, then BuildSpline assigns tangents. Init
 * runs on Awake and again at the start of OnDrawGizmos and Generate, so those see the current
 * children. GetPosition picks a segment and local parameter and hands them to GetPositionOnCubic.
 * Generate turns evenly spaced samples into a flat quad-strip mesh.
 */
using UnityEngine;

[AddComponentMenu("Util/RNS")]
public class RNS : MonoBehaviour {
	public enum DrawColor {
		WHITE, BLACK, RED, GREEN, BLUE, CYAN, MAGENTA, YELLOW, GOLD
	}

	public float	_PathSpeed = 5f;
	private float	m_fTestPosition;

	RNSData[] m_Nodes = new RNSData[0];
	public int	pathID;
	float maxDistance;
	int nodeCount;
	
	/// <summary>
	/// Cubic Hermite basis matrix, set row by row in Init before any curve is evaluated.
	/// </summary>
	Matrix4x4 hermite ;
	public DrawColor m_drawColor = DrawColor.WHITE;

	public float MaxDistance {
		get {
			return maxDistance;
		}
	}


	void Awake()
	{
		Init ();
	}
	
	/// <summary>
	/// Stacks the two points and two tangents into a geometry matrix, multiplies by the basis and
	/// dots with (t³, t², t, 1). At t 0 the basis picks row 0 (startPos) and at t 1 row 1 (endPos),
	/// so segments join exactly at the nodes.
	/// </summary>
	Vector3 GetPositionOnCubic(Vector3 startPos, Vector3 startVel, Vector3 endPos, Vector3 endVel, float time)
	{
		Matrix4x4 PG_H = new Matrix4x4();
		PG_H.SetRow(0, startPos);
		PG_H.SetRow(1, endPos);
		PG_H.SetRow(2, startVel);
		PG_H.SetRow(3, endVel);
		PG_H = hermite * PG_H;
		
		Vector4 timeVector = new Vector4(time*time*time, time*time, time, 1);
		return (PG_H.transpose * timeVector);
	}
	
	void Init()
	{
		hermite.SetRow(0, new Vector4(2, -2,  1,  1));
		hermite.SetRow(1, new Vector4(-3,  3, -2, -1));
		hermite.SetRow(2, new Vector4(0,  0,  1,  0));
		hermite.SetRow(3, new Vector4(1,  0,  0,  0));
		
		// The array is sized to the child count, so m_Nodes.Length equals nodeCount once the loop
		// ends.
		m_Nodes = new RNSData[transform.childCount];	
		nodeCount = 0; 
		
		for (int i=0; i<transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			AddNode(child.position);
		}
		
		// Tangents need at least one neighbour, so fewer than two nodes skip them.
		if( nodeCount > 1 ) 
			BuildSpline();
	}

	/// <summary>
	/// A node's distance is the length of the segment leaving it, written when the next node
	/// arrives; the last node's is never written. Example: children at (0,0,0), (3,0,0), (3,4,0)
	/// give distances 3 and 4 and maxDistance 7.
	/// </summary>
	void AddNode(Vector3 pos) {
		RNSData data = new RNSData();
		if (nodeCount == 0) {
			maxDistance = 0f;
		} else {
			m_Nodes[nodeCount - 1].distance = (m_Nodes[nodeCount - 1].position - pos).magnitude;
			maxDistance += m_Nodes[nodeCount - 1].distance;
		}
		data.position = pos;
		m_Nodes[nodeCount] = data;
		nodeCount++;
	}
	
	void BuildSpline()
	{
		{
			Vector3 v1, v2;

			// Each interior tangent is the unit direction toward the next node minus the unit
			// direction toward the previous one, normalized, so it bisects the turn at that node.
			for (int i = 1; i < nodeCount - 1; i++)
			{
				v1 = m_Nodes[i + 1].position - m_Nodes[i].position;
				v2 = m_Nodes[i - 1].position - m_Nodes[i].position;
				v1.Normalize();
				v2.Normalize();
				
				m_Nodes[i].velocity = v1 - v2;
				m_Nodes[i].velocity.Normalize();
			}
		}
		
		// Ends are set after the interior because they read their neighbour's tangent; with only
		// two nodes, the end tangent reads the start tangent set on the line before.
		m_Nodes[0].velocity = GetStartVelocity(0);
		m_Nodes[nodeCount - 1].velocity = GetEndVelocity(nodeCount - 1);
	}
	
	/// <summary>
	/// time is a fraction of maxDistance; at or beyond 0 and 1 the first or last node is returned.
	/// The loop adds whole segment lengths until the next would pass the target, leaving i on the
	/// containing segment and percent as the fraction inside it. Example with segments 3 and 4:
	/// time 0.5 targets 3.5, skips segment 0 (sum 3), and gives percent 0.5 / 4 = 0.125 on segment
	/// 1.
	/// </summary>
	public Vector3 GetPosition(float time)
	{
		if (time >= 1f) {
			print(m_Nodes[m_Nodes.Length-1].position.ToString());
			return m_Nodes[m_Nodes.Length-1].position;
		}

		if (time <= 0f) {
			print(m_Nodes[0].position.ToString());
			return m_Nodes[0].position;
		}

		float constDist = time * maxDistance;
		float sum = 0f;
		int i;
		for (i=0; sum+m_Nodes[i].distance < constDist && i < m_Nodes.Length; i++) {
			sum += m_Nodes[i].distance;
		}
		// Keeps i on a real segment so i + 1 is a valid node when the target reaches the final
		// node.
		if (i >= m_Nodes.Length - 1) i= m_Nodes.Length- 2;
		float percent = constDist - sum;
		percent /= m_Nodes[i].distance;

		// Unit tangents are scaled by this segment's length for both ends, so the curve's speed
		// fits the segment size.
		Vector3 node1Vel = m_Nodes[i].velocity * m_Nodes[i].distance;
		Vector3 node2Vel = m_Nodes[i + 1].velocity * m_Nodes[i].distance;

		return GetPositionOnCubic(m_Nodes[i].position, node1Vel,
		                       m_Nodes[i + 1].position, node2Vel, percent);            
	}
	
	/// <summary>
	/// The chord divided by its own length is a unit vector; three times it, minus the neighbour's
	/// tangent, halved, gives the end tangent.
	/// </summary>
	Vector3 GetStartVelocity(int index)
	{
		Vector3 velocity =
			3 * (m_Nodes[index + 1].position - m_Nodes[index].position) / m_Nodes[index].distance;
		
		return 0.5f * (velocity - m_Nodes[index + 1].velocity);
	}
	
	Vector3 GetEndVelocity(int index)
	{
		Vector3 velocity =
			3 * (m_Nodes[index].position - m_Nodes[index - 1].position) / m_Nodes[index - 1].distance;
		
		return 0.5f * (velocity - m_Nodes[index - 1].velocity);
	}

	/// <summary>
	/// Rebuilds the nodes on every call so moved or added children show at once, then draws the
	/// path in time steps of 0.01 and a radius 3 sphere at the first node.
	/// </summary>
	void OnDrawGizmos()
	{
		Init ();
		switch( m_drawColor )
		{
		case DrawColor.WHITE :
			Gizmos.color = Color.white;
			break;
		case DrawColor.BLACK :
			Gizmos.color = Color.black;
			break;
		case DrawColor.RED :
			Gizmos.color = Color.red;
			break;
		case DrawColor.GREEN :
			Gizmos.color = Color.green;
			break;
		case DrawColor.BLUE :
			Gizmos.color = Color.blue;
			break;
		case DrawColor.CYAN :
			Gizmos.color = Color.cyan;
			break;
		case DrawColor.MAGENTA :
			Gizmos.color = Color.magenta;
			break;
		case DrawColor.YELLOW :
			Gizmos.color = Color.yellow;
			break;
		case DrawColor.GOLD:
			Gizmos.color = new Color( 1f, 0.84f, 0f );
			break;
		}
		Vector3 point1, point2;
		float time = 0f;

		if (nodeCount > 1)
		{
			point1 = GetPosition(time);
			time += 0.0001f;
			while (time < 1)
			{
				point2 = GetPosition(time);
				Gizmos.DrawLine(point1, point2);
				time += 0.01f;
				point1 = point2;
			}
			Gizmos.DrawWireSphere( m_Nodes[ 0 ].position, 3f );
		}
	}

	/// <summary>
	/// Builds a ribbon fWidth wide along the path, one quad per whole fLenght of total length,
	/// sampled at evenly spaced time fractions. Each quad reuses the previous quad's two far
	/// vertices and adds two new ones, yawed about the up axis toward the step direction. Returns
	/// null with fewer than two children; when maxDistance is below fLenght no quads are built.
	/// </summary>
	public Mesh Generate( float fWidth, float fLenght, int nDotsAfter, Rect rLineUV, Rect rDotUV )
	{
		Init();

		if( m_Nodes.Length < 2 )
			return null;

		// Example: maxDistance 7 and fLenght 2 give 3 quads and 12 vertices, each step advancing
		// time by 1/3.
		int nMaxInd = (int)(maxDistance / fLenght );

		int nTotalVerts = nMaxInd * 4;
		int nTotalInds = nTotalVerts * 6;

		Vector3[] verts = new Vector3[nTotalVerts];
		Vector2[] uvs = new Vector2[nTotalVerts];
		int[] triangles = new int[nTotalInds];

		Vector3[] vSrcPos = new Vector3[2];
		vSrcPos[0] = new Vector3( -fWidth / 2f, 0f, 0f );
		vSrcPos[1] = new Vector3( fWidth / 2f, 0f, 0f );
		

		Vector2[] aUVCoords = new Vector2[4];
		aUVCoords[ 0 ].x = rLineUV.xMin;
		aUVCoords[ 0 ].y = rLineUV.yMin;
		
		aUVCoords[ 1 ].x = rLineUV.xMax;
		aUVCoords[ 1 ].y = rLineUV.yMin;
		
		aUVCoords[ 2 ].x = rLineUV.xMin;
		aUVCoords[ 2 ].y = rLineUV.yMax;
		
		aUVCoords[ 3 ].x = rLineUV.xMax;
		aUVCoords[ 3 ].y = rLineUV.yMax;



		Vector2[] aDotUVCoords = new Vector2[4];
		aDotUVCoords[ 0 ].x = rDotUV.xMin;
		aDotUVCoords[ 0 ].y = rDotUV.yMin;
		
		aDotUVCoords[ 1 ].x = rDotUV.xMax;
		aDotUVCoords[ 1 ].y = rDotUV.yMin;
		
		aDotUVCoords[ 2 ].x = rDotUV.xMin;
		aDotUVCoords[ 2 ].y = rDotUV.yMax;
		
		aDotUVCoords[ 3 ].x = rDotUV.xMax;
		aDotUVCoords[ 3 ].y = rDotUV.yMax;

		Vector3 vOldPos, vNewPos, vMove, vNewSrcPos;
		Quaternion qRot;

		float dot = 0f;
		float dotPart = 1f / nMaxInd;
		
		int nTriInd = 0;
		int nIndInd = 0;

		// Samples are taken relative to transform.position so the mesh lines up when placed on
		// this object.
		vOldPos = GetPosition( 0f ) - transform.position;
		dot += dotPart;

		for( int i = 0; i < nMaxInd; i ++ )
		{
			// Caps accumulated float error so the last sample never asks past the path end.
			if( dot > 1f )
				dot = 1f;

			vNewPos = GetPosition( dot ) - transform.position;
			vMove = vNewPos;
			vMove = vMove - vOldPos;

			// Vector3.Angle has no sign, so the y of the cross product with forward decides which
			// way to yaw the x-aligned cross-section.
			if( Vector3.Cross( vMove, Vector3.forward ).y > 0 )
				qRot = Quaternion.AngleAxis( -Vector3.Angle( vMove, Vector3.forward ), Vector3.up );
			else
				qRot = Quaternion.AngleAxis( Vector3.Angle( vMove, Vector3.forward ), Vector3.up );

			// The first quad has no predecessor, so its near edge comes from the start sample
			// turned by this step's rotation.
			if( i == 0 )
			{
				verts[ 0 ] = qRot * vSrcPos[ 0 ] + vOldPos;
				verts[ 1 ] = qRot * vSrcPos[ 1 ] + vOldPos;
			}
			else
			{
				verts[ nTriInd ] = verts[ nTriInd - 2 ];
				verts[ nTriInd + 1 ] = verts[ nTriInd - 1 ];
			}

			nTriInd += 2;

			for( int j = 0; j < vSrcPos.Length; j ++ )
			{
				vNewSrcPos = qRot * vSrcPos[ j ] + vNewPos;
				verts[ nTriInd ] = vNewSrcPos;
				nTriInd ++;
			}

			// Every nDotsAfter-th quad counting from 0 uses the dot rectangle; 3 marks quads 0, 3,
			// 6. Zero turns dots off and avoids a modulo by zero.
			Vector2[] aCurrentUVCoords = ( nDotsAfter != 0 && i % nDotsAfter == 0 ) ? aDotUVCoords : aUVCoords;
			
			for( int j = 0; j < 4; j ++ )
			{
				// UV order follows vertex order: near-left, near-right, far-left, far-right take
				// min/min, max/min, min/max, max/max.
				uvs[ nTriInd - 4 + j ] = aCurrentUVCoords[ j ];
			}

			// Splits each quad along the diagonal from its near-left to its far-right vertex.
			triangles[ nIndInd ++ ] = nTriInd - 4;
			triangles[ nIndInd ++ ] = nTriInd - 1;
			triangles[ nIndInd ++ ] = nTriInd - 3;
			
			triangles[ nIndInd ++ ] = nTriInd - 2;
			triangles[ nIndInd ++ ] = nTriInd - 1;
			triangles[ nIndInd ++ ] = nTriInd - 4;

			vOldPos = vNewPos;
			dot += dotPart;
		}

		Mesh retMesh = new Mesh();

		retMesh.Clear();
		retMesh.vertices = verts;
		retMesh.uv = uvs;
		retMesh.subMeshCount = 1;
		retMesh.SetTriangles( triangles, 0 );
		retMesh.Optimize();

		return retMesh;
	}

	/// <summary>
	/// Line quads take the lower half of the texture (v 0 to 0.5) and dot quads the upper half (v
	/// 0.5 to 1).
	/// </summary>
	public Mesh Generate( float fWidth, float fLenght, int nDotsAfter )
	{
		Rect rLineUV = new Rect( 0f, 0f, 1f, 0.5f );
		Rect rDotUV = new Rect( 0f, 0.5f, 1f, 0.5f );

		return Generate( fWidth, fLenght, nDotsAfter, rLineUV, rDotUV );
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
	
	}
}
