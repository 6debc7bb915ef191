// Stand-in for UnityEngine.Camera (Unity engine): projects between screen, viewport and world like a
// Unity camera over the full 1280x720 screen (looking along its transform's +z); it draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", else null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>Camera-space point for a viewport point (0..1) at camera-space depth z.</summary>
        private Vector3 FromViewport(Vector3 v, float z)
        {
            float h = z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((2f * v.x - 1f) * h * aspect, (2f * v.y - 1f) * h, z);
        }

        /// <summary>Ray from the near plane through a viewport point (0..1).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = FromViewport(position, nearClipPlane);
            return new Ray(transform.position + transform.rotation * near, transform.rotation * near);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
        }

        /// <summary>Pixel position of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((p.x / (h * aspect) + 1f) * 0.5f * Screen.width, (p.y / h + 1f) * 0.5f * Screen.height, p.z);
        }
    }
}
