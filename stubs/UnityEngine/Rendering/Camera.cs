// Stand-in for Unity's UnityEngine.Camera (the engine is not on this machine): it renders nothing, but maps
// points between the world, the viewport and the screen (Screen.width x Screen.height pixels) with a plain
// perspective or orthographic projection along the camera's forward axis, as Unity's cameras do.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // The first enabled camera tagged MainCamera, as Unity's.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        static Camera s_Current;
        static Camera() { UnityEngine.StandIn.Runtime.onReset += () => s_Current = null; }
        public static Camera current => s_Current;
        public static void SetupCurrent(Camera cur) => s_Current = cur;

        // Half the view's height and width at one unit in front of the camera (perspective),
        // or in world units (orthographic).
        Vector2 HalfExtent()
        {
            float halfHeight = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtent();
            float depth = m_Orthographic ? 1f : local.z;
            if (depth == 0f) depth = 1e-6f;
            return new Vector3(0.5f + local.x / (depth * half.x) * 0.5f, 0.5f + local.y / (depth * half.y) * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent();
            float depth = m_Orthographic ? 1f : position.z;
            var local = new Vector3((position.x - 0.5f) * 2f * half.x * depth, (position.y - 0.5f) * 2f * half.y * depth, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
            => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        // The ray starts on the near plane, as Unity's.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            Vector3 direction = m_Orthographic
                ? transform.rotation * Vector3.forward
                : ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
