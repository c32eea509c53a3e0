// Stand-in for Unity's Physics queries and RaycastHit: rays and spheres tested against every
// enabled collider of an active GameObject in the scene, filtered by layer mask. No simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Vector2 m_TextureCoord;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance, Vector2 textureCoord)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_TextureCoord = textureCoord;
        }

        public Vector3 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        // The UV of the hit point on the face that was hit.
        public Vector2 textureCoord
        {
            get { return m_TextureCoord; }
        }

        public Transform transform
        {
            // Always the collider's own transform here, whereas Unity gives the transform of the
            // Rigidbody the collider is attached to, when there is one.
            get { return m_Collider != null ? m_Collider.transform : null; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in Candidates(layerMask))
            {
                RaycastHit hit;
                if (collider.CastRay(ray, distance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        // Every hit along the ray, in the scene's order of colliders (Unity does not sort them).
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Candidates(layerMask))
            {
                RaycastHit hit;
                if (collider.CastRay(ray, distance, out hit))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
        }

        // Whether any collider overlaps the sphere.
        public static bool CheckSphere(Vector3 position, float radius)
        {
            foreach (Collider collider in Candidates(DefaultRaycastLayers))
            {
                if (collider.OverlapsSphere(position, radius))
                {
                    return true;
                }
            }
            return false;
        }

        private static List<Collider> Candidates(int layerMask)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider collider = found as Collider;
                if (collider != null && collider.IsLive() && ((1 << collider.gameObject.layer) & layerMask) != 0)
                {
                    colliders.Add(collider);
                }
            }
            return colliders;
        }
    }
}
