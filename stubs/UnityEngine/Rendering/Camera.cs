// Stand-in for UnityEngine.Camera: projection and screen/viewport/world conversions from its transform and Screen size.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float? aspectSet;
        Matrix4x4? projectionSet;
        Rect viewport = new Rect(0f, 0f, 1f, 1f);

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Normalised viewport rectangle (0..1 of the screen).</summary>
        public Rect rect { get { return viewport; } set { viewport = value; } }

        public Rect pixelRect
        {
            get { return new Rect(viewport.x * Screen.width, viewport.y * Screen.height, viewport.width * Screen.width, viewport.height * Screen.height); }
            set { viewport = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public float aspect
        {
            get
            {
                if (aspectSet.HasValue) return aspectSet.Value;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            // Once set, the aspect stays fixed in this stub; Unity also has ResetAspect, which
            // returns it to the ratio computed from the pixel rectangle, and nothing here clears
            // aspectSet.
            set { aspectSet = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projectionSet.HasValue) return projectionSet.Value;
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float h = orthographicSize, w = h * aspect;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
            // A set matrix stays in place from then on; Unity has ResetProjectionMatrix to go back
            // to the one computed from the field of view or orthographic size, and nothing here
            // clears projectionSet.
            set { projectionSet = value; }
        }

        /// <summary>World to camera space; camera space looks down -z, as in OpenGL.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            // This stub has only a getter, so the matrix always follows the transform; in Unity it
            // can also be set, and a set value overrides the transform until
            // ResetWorldToCameraMatrix is called.
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        // ---- conversions ----

        /// <summary>A camera-space point on the line through normalised device coordinates (nx, ny) at ndc depth nz.</summary>
        Vector3 Unproject(float nx, float ny, float nz)
        {
            Vector4 v = projectionMatrix.inverse * new Vector4(nx, ny, nz, 1f);
            return new Vector3(v.x / v.w, v.y / v.w, v.z / v.w);
        }

        Vector3 ViewportToNdc(Vector3 v) { return new Vector3(v.x * 2f - 1f, v.y * 2f - 1f, v.z); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        /// <summary>z is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 n = ViewportToNdc(position);
            Vector3 a = Unproject(n.x, n.y, -1f), b = Unproject(n.x, n.y, 1f);
            float t = (-position.z - a.z) / (b.z - a.z);
            return cameraToWorldMatrix.MultiplyPoint(a + (b - a) * t);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = worldToCameraMatrix.MultiplyPoint(position);
            Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
            return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        /// <summary>A ray from the near plane through the point (its z is ignored).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 n = ViewportToNdc(position);
            Matrix4x4 toWorld = cameraToWorldMatrix;
            Vector3 near = toWorld.MultiplyPoint(Unproject(n.x, n.y, -1f));
            Vector3 far = toWorld.MultiplyPoint(Unproject(n.x, n.y, 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // ---- statics ----

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>The camera being drawn; nothing is drawn here, so none.</summary>
        public static Camera current { get { return null; } }
    }
}
