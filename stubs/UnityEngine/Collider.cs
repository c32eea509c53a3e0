// Stand-in for Unity's Collider and BoxCollider: a box in the object's local space that rays and
// spheres are tested against (through the transform's matrices, so rotated and scaled boxes hit
// right). No rigid bodies, no contacts.
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Casts the ray against this collider alone (layers do not matter); a ray that starts
        // inside the collider does not hit it, as in Unity.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            if (!IsLive())
            {
                return false;
            }
            return CastRay(ray, distance, out hitInfo);
        }

        // Enabled, on a GameObject that is active with all its parents.
        internal bool IsLive()
        {
            if (!m_Enabled)
            {
                return false;
            }
            Transform current = transform;
            while (current != null)
            {
                if (!current.gameObject.activeSelf)
                {
                    return false;
                }
                current = current.parent;
            }
            return true;
        }

        // The collider's box in its local space; false when it has no shape.
        internal virtual bool GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
            return false;
        }

        internal bool CastRay(Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 center;
            Vector3 size;
            if (!GetLocalBox(out center, out size))
            {
                return false;
            }

            Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
            Vector3 worldDirection = ray.direction.normalized;
            // The map is affine, so a ray parameter means the same point in both spaces and,
            // with a unit world direction, it is the world distance.
            Vector3 origin = worldToLocal.MultiplyPoint3x4(ray.origin);
            Vector3 direction = worldToLocal.MultiplyVector(worldDirection);
            Vector3 half = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
            Vector3 min = center - half;
            Vector3 max = center + half;

            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0.0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis];
                float d = direction[axis];
                if (Mathf.Abs(d) < 1e-12f)
                {
                    if (o < min[axis] || o > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - o) / d;
                float t2 = (max[axis] - o) / d;
                float near = Mathf.Min(t1, t2);
                float far = Mathf.Max(t1, t2);
                if (near > enter)
                {
                    enter = near;
                    enterAxis = axis;
                    enterSign = d > 0.0f ? -1.0f : 1.0f;
                }
                if (far < exit)
                {
                    exit = far;
                }
                if (enter > exit)
                {
                    return false;
                }
            }
            // Starting inside (or on no face at all) is not a hit; nor is a box behind the ray or
            // beyond the distance.
            if (enterAxis < 0 || enter < 0.0f || enter > maxDistance)
            {
                return false;
            }

            Vector3 localPoint = origin + direction * enter;
            Vector3 worldNormal = new Vector3(
                worldToLocal[enterAxis, 0], worldToLocal[enterAxis, 1], worldToLocal[enterAxis, 2]) * enterSign;

            // The face's UV: z faces run u along x and v along y, x faces u along z and v along
            // y, y faces u along x and v along z; 0 at the box's min corner, 1 at its max.
            int uAxis = enterAxis == 0 ? 2 : 0;
            int vAxis = enterAxis == 1 ? 2 : 1;
            Vector2 uv = new Vector2(
                FaceCoordinate(localPoint[uAxis], min[uAxis], max[uAxis]),
                FaceCoordinate(localPoint[vAxis], min[vAxis], max[vAxis]));

            hitInfo = new RaycastHit(this, ray.origin + worldDirection * enter, worldNormal.normalized, enter, uv);
            return true;
        }

        // Whether any part of the collider lies within radius of the world point.
        internal bool OverlapsSphere(Vector3 position, float radius)
        {
            Vector3 center;
            Vector3 size;
            if (!GetLocalBox(out center, out size))
            {
                return false;
            }
            Matrix4x4 localToWorld = transform.localToWorldMatrix;
            Vector3 worldCenter = localToWorld.MultiplyPoint3x4(center);
            Vector3 offset = position - worldCenter;
            Vector3 closest = worldCenter;
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 unitLocal = Vector3.zero;
                unitLocal[axis] = 1.0f;
                Vector3 worldAxis = localToWorld.MultiplyVector(unitLocal);
                float length = worldAxis.magnitude;
                if (length < 1e-12f)
                {
                    continue;
                }
                Vector3 unit = worldAxis / length;
                float halfLength = length * Mathf.Abs(size[axis]) * 0.5f;
                float along = Mathf.Clamp(Vector3.Dot(offset, unit), -halfLength, halfLength);
                closest = closest + unit * along;
            }
            return (closest - position).sqrMagnitude <= radius * radius;
        }

        private static float FaceCoordinate(float value, float min, float max)
        {
            float extent = max - min;
            if (extent <= 0.0f)
            {
                return 0.5f;
            }
            return Mathf.Clamp01((value - min) / extent);
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        // The box's size in the object's local space.
        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = m_Center;
            size = m_Size;
            return true;
        }
    }
}
