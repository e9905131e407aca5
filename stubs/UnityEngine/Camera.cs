// Stands in for Unity's engine: Camera. Camera.main is the first enabled camera tagged "MainCamera". The conversions
// between screen, viewport and world are orthographic (from the transform, orthographicSize and the screen's aspect);
// nothing renders.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private bool m_Orthographic;
        private float m_OrthographicSize = 5f;
        private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        private int m_CullingMask = -1;
        private RenderTexture m_TargetTexture;

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                {
                    Camera cam = c as Camera;
                    if (cam != null && cam.enableCalled && cam.m_GameObject.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        // A holder: the conversions below are orthographic whatever it says.
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        /// <summary>
        /// These come from the whole target texture or screen; Unity scales them by the camera's
        /// viewport rect, which this stub leaves out, so every conversion below spans the full
        /// size.
        /// </summary>
        public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
        public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

        private float Aspect { get { return (float)pixelWidth / pixelHeight; } }

        // Viewport (0..1, 0..1, z = distance along the view) to world.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = m_OrthographicSize * 2f;
            Vector3 local = new Vector3((position.x - 0.5f) * h * Aspect, (position.y - 0.5f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float h = m_OrthographicSize * 2f;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (h * Aspect) + 0.5f, local.y / h + 0.5f, local.z);
        }

        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        private Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        // Its settings, and its place, become those of the other camera.
        public void CopyFrom(Camera other)
        {
            // Only these settings, the place and the layer are copied here; Unity's CopyFrom
            // copies every setting of the camera, such as its field of view, clear flags and
            // depth.
            m_Orthographic = other.m_Orthographic;
            m_OrthographicSize = other.m_OrthographicSize;
            m_BackgroundColor = other.m_BackgroundColor;
            m_CullingMask = other.m_CullingMask;
            m_TargetTexture = other.m_TargetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        // Nothing is drawn.
        public void Render() { }
    }
}
