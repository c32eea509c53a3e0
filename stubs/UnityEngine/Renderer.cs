// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer: they keep their materials
// (reading `material`/`materials` makes this renderer's own copies, as Unity does) and answer world
// bounds from the mesh or the TextMesh on the object. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        // The copies this renderer made (or was given through material/materials).
        private HashSet<Material> m_Owned = new HashSet<Material>();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Nothing is drawn, so "seen by a camera" is: enabled and active in the hierarchy.
        public bool isVisible
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The first read makes a copy of the shared material for this renderer only (named
        // "... (Instance)"), so changing it leaves other renderers alone. Null without a material.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null)
                {
                    return null;
                }
                return Own(0);
            }
            set
            {
                SetFirst(value);
                if (value != null)
                {
                    m_Owned.Add(value);
                }
            }
        }

        // Every slot becomes this renderer's own copy, as `material` does for the first.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] != null)
                    {
                        Own(i);
                    }
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (Material given in m_Materials)
                {
                    if (given != null)
                    {
                        m_Owned.Add(given);
                    }
                }
            }
        }

        // The world box: a TextMesh's text box (see TextMesh), else the mesh's bounds, through the
        // transform. An object inactive in the hierarchy, or one with neither, answers a zero box
        // at its position.
        public Bounds bounds
        {
            get
            {
                Vector3 min;
                Vector3 max;
                if (!gameObject.activeInHierarchy || !LocalBox(out min, out max))
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Matrix4x4 localToWorld = transform.localToWorldMatrix;
                Vector3 worldMin = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
                Vector3 worldMax = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 local = new Vector3(
                        (corner & 1) != 0 ? max.x : min.x,
                        (corner & 2) != 0 ? max.y : min.y,
                        (corner & 4) != 0 ? max.z : min.z);
                    Vector3 world = localToWorld.MultiplyPoint3x4(local);
                    worldMin = Vector3.Min(worldMin, world);
                    worldMax = Vector3.Max(worldMax, world);
                }
                Bounds result = new Bounds(Vector3.zero, Vector3.zero);
                result.SetMinMax(worldMin, worldMax);
                return result;
            }
        }

        // The box in the object's own space, false when there is nothing to measure.
        internal virtual bool LocalBox(out Vector3 min, out Vector3 max)
        {
            TextMesh text = GetComponent<TextMesh>();
            if (text != null)
            {
                return text.LocalBox(out min, out max);
            }
            MeshFilter filter = GetComponent<MeshFilter>();
            return MeshBox(filter != null ? filter.sharedMesh : null, out min, out max);
        }

        internal static bool MeshBox(Mesh mesh, out Vector3 min, out Vector3 max)
        {
            if (mesh == null)
            {
                min = Vector3.zero;
                max = Vector3.zero;
                return false;
            }
            Bounds local = mesh.bounds;
            min = local.min;
            max = local.max;
            return true;
        }

        // A clone shares the materials until it reads `material`/`materials`, which then copy.
        internal override void CopyFrom(Component source, System.Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            m_Materials = (Material[])m_Materials.Clone();
            m_Owned = new HashSet<Material>();
        }

        private Material Own(int index)
        {
            Material current = m_Materials[index];
            if (!m_Owned.Contains(current))
            {
                Material copy = new Material(current);
                copy.name = current.name + " (Instance)";
                m_Materials[index] = copy;
                m_Owned.Add(copy);
                current = copy;
            }
            return current;
        }

        private void SetFirst(Material value)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[] { value };
            }
            else
            {
                m_Materials[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Mesh m_SharedMesh;

        // The skinned mesh's bounds (no bones move here).
        internal override bool LocalBox(out Vector3 min, out Vector3 max)
        {
            return MeshBox(m_SharedMesh, out min, out max);
        }
    }
}
