// Stand-in for UnityEngine's Camera: Camera.main and the screen/viewport/world conversions as plain
// maths from the camera's transform (position and rotation; perspective or orthographic), against the
// stand-in Screen size. It renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        /// <summary>The first enabled camera, on an active object, tagged "MainCamera" (null if none).</summary>
        public static Camera main
        {
            get
            {
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                {
                    if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
                    if (cam.gameObject.tag != "MainCamera") continue;
                    return cam;
                }
                return null;
            }
        }

        float HalfHeightAt(float depth)
        {
            if (orthographic) return orthographicSize;
            return depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>Screen point (pixels, z = distance in front of the camera) to world space.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = Mathf.Max(1, Screen.width), h = Mathf.Max(1, Screen.height);
            return ViewportToWorld(position.x / w, position.y / h, position.z);
        }

        Vector3 ViewportToWorld(float vx, float vy, float z)
        {
            float halfH = HalfHeightAt(z), halfW = halfH * aspect;
            var local = new Vector3((vx * 2f - 1f) * halfW, (vy * 2f - 1f) * halfH, z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>World point to viewport (0..1 across the view, z = distance in front of the camera).</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            float halfH = orthographic ? orthographicSize : HalfHeightAt(System.Math.Abs(z) < 1e-6f ? 1e-6f : z);
            float halfW = halfH * aspect;
            return new Vector3(local.x / halfW * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        /// <summary>A ray from the near plane through the screen point (along the view for orthographic).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            Vector3 dir = orthographic
                ? transform.rotation * new Vector3(0f, 0f, 1f)
                : ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane + 1f)) - origin;
            return new Ray(origin, dir);
        }
    }
}
