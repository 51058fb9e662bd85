// Stand-in for the Unity engine (UnityEngine.Camera, RenderSettings, LightmapSettings): the camera's projection between world, viewport and screen; nothing is drawn.
namespace UnityEngine
{
    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1,
        SeparateDirectional = 2
    }

    public static class RenderSettings
    {
        public static float ambientIntensity = 1f;
    }

    public static class LightmapSettings
    {
        public static LightmapsMode lightmapsMode = LightmapsMode.NonDirectional;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in SceneRegistry.AllGameObjects())
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    foreach (Camera cam in go.GetComponents<Camera>())
                    {
                        if (cam.enabled) return cam;
                    }
                }
                return null;
            }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }

        /// <summary>
        /// This stub only derives aspect from the pixel rect and has no setter, whereas Unity's
        /// Camera.aspect can also be assigned to override that ratio.
        /// </summary>
        public float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        // Viewport (0..1 across the camera's rect, z = distance along the view axis) to world.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            Vector3 local = new Vector3(
                (position.x * 2f - 1f) * HalfWidth(z),
                (position.y * 2f - 1f) * HalfHeight(z),
                z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            float hw = HalfWidth(z);
            float hh = HalfHeight(z);
            return new Vector3(
                hw != 0f ? (local.x / hw + 1f) * 0.5f : 0.5f,
                hh != 0f ? (local.y / hh + 1f) * 0.5f : 0.5f,
                z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(
                r.width != 0f ? (position.x - r.x) / r.width : 0f,
                r.height != 0f ? (position.y - r.y) / r.height : 0f,
                position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // From the near plane through the point, away from the camera.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.rotation * Vector3.forward);
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        // Half the size of the view at distance z along the view axis.
        private float HalfHeight(float z)
        {
            if (orthographic) return orthographicSize;
            return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
        }

        private float HalfWidth(float z)
        {
            return HalfHeight(z) * aspect;
        }
    }
}
