/*
 * Copies the vertices and the first two UV sets of the assigned MeshFilter's shared mesh into
 * public arrays when Set is run from the context menu.
 */
using UnityEngine;

[AddComponentMenu("XNA/MeshInfo")]
public class MeshInfo : MonoBehaviour 
{
    public Vector3[] Vertices;
    public Vector2[] UV1;
    public Vector2[] UV2;

    public MeshFilter filter;

    [ContextMenu("Set")]
    public void Set()
    {
        Vertices = filter.sharedMesh.vertices;
        UV1 = filter.sharedMesh.uv;
        UV2 = filter.sharedMesh.uv2;
    }
}
