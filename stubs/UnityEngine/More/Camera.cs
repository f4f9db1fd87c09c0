// Stand-in for UnityEngine (Unity is not rebuilt): Camera. Nothing is drawn; the conversions between world, viewport
// and screen are computed for real from the camera's transform (position, rotation), its projection (orthographic by
// default here, as the game's camera is, or perspective) and the Screen size.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera" (null if there is none).</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in LiveCameras())
                    if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        /// <summary>
        /// Always null here; Unity gives the camera that is rendering during render callbacks.
        /// </summary>
        public static Camera current => null;

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (var c in LiveCameras())
                    if (c.isActiveAndEnabled) list.Add(c);
                return list.ToArray();
            }
        }

        public static int allCamerasCount => allCameras.Length;

        /// <summary>Cameras of active objects, in scene order.</summary>
        private static Camera[] LiveCameras() => FindObjectsOfType<Camera>();

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public Shader replacementShader { get; private set; }
        public string replacementTag { get; private set; }

        private float? _aspect;
        public float aspect
        {
            get => _aspect ?? (pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1f);
            set => _aspect = value;
        }

        public void ResetAspect() => _aspect = null;

        public int pixelWidth => Mathf.Max(1, Mathf.RoundToInt(Screen.width * rect.width));
        public int pixelHeight => Mathf.Max(1, Mathf.RoundToInt(Screen.height * rect.height));
        public Rect pixelRect => new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight);

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            replacementShader = shader;
            this.replacementTag = replacementTag;
        }

        public void ResetReplacementShader()
        {
            replacementShader = null;
            replacementTag = null;
        }

        /// <summary>
        /// Does nothing here; Unity renders the camera into its target when this is called.
        /// </summary>
        public void Render() { }

        // ---- conversions. Camera space here: x right, y up, z forward (distance in front of the camera). ----

        private Vector3 WorldToCamera(Vector3 world)
        {
            var t = transform;
            return Quaternion.Inverse(t.rotation) * (world - t.position);
        }

        private Vector3 CameraToWorld(Vector3 local)
        {
            var t = transform;
            return t.position + t.rotation * local;
        }

        /// <summary>Half the size of the view at distance z (x: half width, y: half height).</summary>
        private Vector2 HalfExtents(float z)
        {
            float halfHeight = orthographic
                ? orthographicSize
                : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = WorldToCamera(position);
            var h = HalfExtents(c.z);
            float vx = h.x != 0f ? c.x / h.x * 0.5f + 0.5f : 0.5f;
            float vy = h.y != 0f ? c.y / h.y * 0.5f + 0.5f : 0.5f;
            return new Vector3(vx, vy, c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var h = HalfExtents(position.z);
            return CameraToWorld(new Vector3((position.x - 0.5f) * 2f * h.x, (position.y - 0.5f) * 2f * h.y, position.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var pr = pixelRect;
            return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var pr = pixelRect;
            return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, transform.rotation * Vector3.forward);
            }
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
