// Stand-in for Unity's Transform: local position/rotation/scale under a parent, children in order,
// and the world values and point/direction conversions worked out with Quaternion and Matrix4x4.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        // ---- Hierarchy ----

        // Setting it keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if ((object)value == (object)m_Parent)
                {
                    return;
                }
                if (gameObject.m_IsAsset || ((object)value != null && value.gameObject.m_IsAsset))
                {
                    Debug.LogError("Setting the parent of a transform which resides in a prefab is disabled to prevent data corruption.");
                    return;
                }
                if ((object)value != null && value.IsChildOf(this))
                {
                    Debug.LogError("Cannot make " + name + " a child of its own child " + value.name);
                    return;
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                bool wasActive = gameObject.activeInHierarchy;
                AttachTo(value);
                position = worldPosition;
                rotation = worldRotation;
                if ((object)value != null)
                {
                    Vector3 p = value.lossyScale;
                    worldScale = new Vector3(Divide(worldScale.x, p.x), Divide(worldScale.y, p.y), Divide(worldScale.z, p.z));
                }
                m_LocalScale = worldScale;
                Engine.ActivationChanged(gameObject, wasActive);
            }
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // Moves this transform to the end of parent's children; local values stay as they are.
        internal void AttachTo(Transform parent)
        {
            if ((object)m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if ((object)parent != null)
            {
                parent.m_Children.Add(this);
            }
        }

        public Transform root
        {
            get { return (object)m_Parent == null ? this : m_Parent.root; }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index outside 0 to childCount - 1 throws the list's ArgumentOutOfRangeException
            // in this stub, where Unity throws a UnityException.
            return m_Children[index];
        }

        // A child by name, or a descendant by path ("Child/Grandchild"); inactive ones too.
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        // True when parent is this transform or one of its ancestors.
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t.m_Parent)
            {
                if ((object)t == (object)parent)
                {
                    return true;
                }
            }
            return false;
        }

        // ---- Local values ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        // ---- World values ----

        public Vector3 position
        {
            get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        // The world scale, taken axis by axis down the parents (as approximate as Unity's).
        public Vector3 lossyScale
        {
            get
            {
                if ((object)m_Parent == null)
                {
                    return m_LocalScale;
                }
                // Rotations play no part here, only the scales are multiplied: a child turned 90
                // degrees about z with local scale (1, 1, 1) under a parent scaled (2, 1, 1) gets
                // (2, 1, 1), whereas Unity, which reads the scale back from the world matrix,
                // gives about (1, 2, 1); the parent setter's kept local scale comes from this
                // value.
                Vector3 p = m_Parent.lossyScale;
                return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            return localToWorldMatrix.MultiplyPoint3x4(position);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(position);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        // ---- Moves ----

        // Along the transform's own axes (Space.Self).
        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }
    }
}
