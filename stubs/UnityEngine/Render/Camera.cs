// Stand-in for UnityEngine.Camera (Unity engine): draws nothing; holds its state and does the screen/viewport/world maths (orthographic and perspective).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        /// <summary>
        /// When no active camera is tagged MainCamera, this stub returns the first active, enabled
        /// camera; Unity returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                for (int i = all.Count - 1; i >= 0; i--) if (!all[i]) all.RemoveAt(i);
                foreach (var c in all)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    first ??= c;
                }
                return first;
            }
        }

        /// <summary>
        /// Defaults to orthographic here; a Unity camera added as a component starts in
        /// perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        float? aspect_set;
        public float aspect { get => aspect_set ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspect_set = value; }

        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
            set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }
        public int pixelWidth => (int)Math.Round(pixelRect.width);
        public int pixelHeight => (int)Math.Round(pixelRect.height);

        /// <summary>
        /// Draws nothing here; Unity renders the camera at once.
        /// </summary>
        public void Render() { }

        // Camera space: x right, y up, z forward (the transform's position and rotation, no scale).
        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;
        Vector3 ToLocal(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        float HalfHeightAt(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * z;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeightAt(v.z), hw = hh * aspect;
            return ToWorld(new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z));
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 l = ToLocal(w);
            float hh = HalfHeightAt(l.z), hw = hh * aspect;
            if (hh == 0f || hw == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (2f * hw) + 0.5f, l.y / (2f * hh) + 0.5f, l.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect p = pixelRect; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (s.x - p.x) / p.width : 0f, p.height != 0f ? (s.y - p.y) / p.height : 0f, s.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.rotation * Vector3.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            // The perspective ray starts at the camera's position here; Unity's ray starts on the
            // near clip plane.
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
}
