// Stand-in for Unity's Camera: real projection maths for orthographic and perspective cameras
// (the camera looks down its transform's +z, screen origin bottom-left, pixels of the screen or
// of its target texture); Render draws nothing.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private bool m_Orthographic;
        private float m_OrthographicSize = 5.0f;
        private float m_FieldOfView = 60.0f;
        private float m_NearClipPlane = 0.3f;
        private float m_FarClipPlane = 1000.0f;
        private float m_Depth;
        private Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        private Rect m_Rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        private RenderTexture m_TargetTexture;
        // Set when the aspect was given; otherwise it follows the pixel rectangle.
        private bool m_AspectSet;
        private float m_Aspect;

        // The first enabled camera tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (Object found in Object.FindObjectsOfType(typeof(Camera)))
                {
                    Camera camera = found as Camera;
                    if (camera != null && camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        // Half the view's height in world units, for an orthographic camera.
        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        // The vertical field of view in degrees, for a perspective camera.
        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        // Width over height; follows the pixel rectangle until it is set (ResetAspect undoes that).
        public float aspect
        {
            get
            {
                if (m_AspectSet)
                {
                    return m_Aspect;
                }
                Rect pixels = pixelRect;
                return pixels.height > 0.0f ? pixels.width / pixels.height : 1.0f;
            }
            set
            {
                m_Aspect = value;
                m_AspectSet = true;
            }
        }

        // The part of the screen (or target texture) the camera draws into, in pixels.
        public Rect pixelRect
        {
            get
            {
                float width = TargetWidth();
                float height = TargetHeight();
                return new Rect(m_Rect.x * width, m_Rect.y * height, m_Rect.width * width, m_Rect.height * height);
            }
            set
            {
                float width = TargetWidth();
                float height = TargetHeight();
                if (width > 0.0f && height > 0.0f)
                {
                    m_Rect = new Rect(value.x / width, value.y / height, value.width / width, value.height / height);
                }
            }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        // Where the camera draws instead of the screen; null for the screen.
        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        // Draws nothing: there is no picture to make.
        public void Render()
        {
        }

        // The aspect follows the screen (or target texture) again.
        public void ResetAspect()
        {
            m_AspectSet = false;
        }

        // The ray from the near plane through the screen point (x, y in pixels; z ignored).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 viewport = ScreenToViewport(position);
            Vector3 nearPoint = ViewportToWorld(viewport.x, viewport.y, m_NearClipPlane);
            Vector3 direction;
            if (m_Orthographic)
            {
                direction = transform.rotation * Vector3.forward;
            }
            else
            {
                direction = nearPoint - transform.position;
            }
            return new Ray(nearPoint, direction.normalized);
        }

        // The world point at the screen point (x, y in pixels), position.z world units in front of
        // the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 viewport = ScreenToViewport(position);
            return ViewportToWorld(viewport.x, viewport.y, position.z);
        }

        // The screen point (pixels) of a world point; z is its distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewport(position);
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
        }

        private float TargetWidth()
        {
            return m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        }

        private float TargetHeight()
        {
            return m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
        }

        private Vector3 ScreenToViewport(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = pixels.width != 0.0f ? (position.x - pixels.x) / pixels.width : 0.0f;
            float y = pixels.height != 0.0f ? (position.y - pixels.y) / pixels.height : 0.0f;
            return new Vector3(x, y, position.z);
        }

        // Half the view's width and height at the given distance in front of the camera.
        private void HalfExtents(float distance, out float halfWidth, out float halfHeight)
        {
            if (m_Orthographic)
            {
                halfHeight = m_OrthographicSize;
            }
            else
            {
                halfHeight = distance * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            }
            halfWidth = halfHeight * aspect;
        }

        private Vector3 ViewportToWorld(float x, float y, float distance)
        {
            float halfWidth;
            float halfHeight;
            HalfExtents(distance, out halfWidth, out halfHeight);
            Vector3 local = new Vector3((x * 2.0f - 1.0f) * halfWidth, (y * 2.0f - 1.0f) * halfHeight, distance);
            return transform.position + transform.rotation * local;
        }

        private Vector3 WorldToViewport(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float distance = local.z;
            float halfWidth;
            float halfHeight;
            if (m_Orthographic)
            {
                HalfExtents(distance, out halfWidth, out halfHeight);
            }
            else
            {
                // A point on the camera plane has no screen position; keep the maths finite.
                HalfExtents(distance != 0.0f ? distance : 1e-6f, out halfWidth, out halfHeight);
            }
            float x = halfWidth != 0.0f ? (local.x / halfWidth + 1.0f) * 0.5f : 0.5f;
            float y = halfHeight != 0.0f ? (local.y / halfHeight + 1.0f) * 0.5f : 0.5f;
            return new Vector3(x, y, distance);
        }
    }
}
