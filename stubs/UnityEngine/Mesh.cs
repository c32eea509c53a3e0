// Stand-in for Unity's Mesh and MeshFilter: a mesh keeps its vertex arrays, sub-mesh triangles and
// local bounds (with real RecalculateBounds/RecalculateNormals); it is never drawn. Arrays are
// copied in and out, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds = new Bounds(Vector3.zero, Vector3.zero);

        public Mesh()
        {
            name = "";
        }

        // A copy of every array of the source, named as Unity names an instance.
        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
            m_Uv2 = (Vector2[])source.m_Uv2.Clone();
            m_Colors = (Color[])source.m_Colors.Clone();
            m_SubMeshes = new List<int[]>();
            foreach (int[] triangles in source.m_SubMeshes)
            {
                m_SubMeshes.Add((int[])triangles.Clone());
            }
            m_Bounds = source.m_Bounds;
        }

        // Object.Instantiate of a mesh: a copy with its own arrays.
        internal override Object CloneAsset()
        {
            Mesh copy = (Mesh)base.CloneAsset();
            copy.m_SubMeshes = new List<int[]>();
            foreach (int[] triangles in m_SubMeshes)
            {
                copy.m_SubMeshes.Add((int[])triangles.Clone());
            }
            return copy;
        }

        // Setting the vertices does not move the bounds (RecalculateBounds or triangles do).
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = Copy(value); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = Copy(value); }
        }

        public Vector2[] uv2
        {
            get { return (Vector2[])m_Uv2.Clone(); }
            set { m_Uv2 = Copy(value); }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = Copy(value); }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        // All sub-meshes' triangles one after the other; setting them makes one sub-mesh and
        // recalculates the bounds, as Unity does.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] subMesh in m_SubMeshes)
                {
                    all.AddRange(subMesh);
                }
                return all.ToArray();
            }
            set
            {
                m_SubMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                int count = value < 1 ? 1 : value;
                while (m_SubMeshes.Count < count)
                {
                    m_SubMeshes.Add(new int[0]);
                }
                if (m_SubMeshes.Count > count)
                {
                    m_SubMeshes.RemoveRange(count, m_SubMeshes.Count - count);
                }
            }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Mesh.SetTriangles: sub-mesh " + submesh + " is out of range (" + m_SubMeshes.Count + " sub-meshes).");
                return;
            }
            m_SubMeshes[submesh] = Copy(triangles);
            RecalculateBounds();
        }

        // The box around the vertices, in the mesh's own space.
        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            for (int i = 1; i < m_Vertices.Length; i++)
            {
                min = Vector3.Min(min, m_Vertices[i]);
                max = Vector3.Max(max, m_Vertices[i]);
            }
            Bounds result = new Bounds(Vector3.zero, Vector3.zero);
            result.SetMinMax(min, max);
            m_Bounds = result;
        }

        // Each vertex gets the normalized sum of the (area-weighted) normals of its triangles.
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[m_Vertices.Length];
            foreach (int[] subMesh in m_SubMeshes)
            {
                for (int i = 0; i + 2 < subMesh.Length; i += 3)
                {
                    int a = subMesh[i];
                    int b = subMesh[i + 1];
                    int c = subMesh[i + 2];
                    if (a < 0 || b < 0 || c < 0 || a >= sums.Length || b >= sums.Length || c >= sums.Length)
                    {
                        continue;
                    }
                    Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    sums[a] = sums[a] + face;
                    sums[b] = sums[b] + face;
                    sums[c] = sums[c] + face;
                }
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            m_Normals = sums;
        }

        // Reorders the data for the graphics card in Unity; nothing to do here.
        public void Optimize()
        {
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Uv2 = new Vector2[0];
            m_Colors = new Color[0];
            for (int i = 0; i < m_SubMeshes.Count; i++)
            {
                m_SubMeshes[i] = new int[0];
            }
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        private static T[] Copy<T>(T[] source)
        {
            return source == null ? new T[0] : (T[])source.Clone();
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_SharedMesh;
        // Set once `mesh` has made (or been given) this filter's own mesh.
        private bool m_OwnsMesh;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set
            {
                m_SharedMesh = value;
                m_OwnsMesh = false;
            }
        }

        // The first read makes this filter's own copy of the shared mesh (a new mesh when there is
        // none), as Unity does; a mesh assigned here is used as it is.
        public Mesh mesh
        {
            get
            {
                if (!m_OwnsMesh || m_SharedMesh == null)
                {
                    m_SharedMesh = m_SharedMesh == null ? new Mesh() : new Mesh(m_SharedMesh);
                    m_OwnsMesh = true;
                }
                return m_SharedMesh;
            }
            set
            {
                m_SharedMesh = value;
                m_OwnsMesh = true;
            }
        }

        // A clone shares the mesh until its own `mesh` is read, which then copies it.
        internal override void CopyFrom(Component source, System.Func<Object, Object> remap)
        {
            m_OwnsMesh = false;
        }
    }
}
