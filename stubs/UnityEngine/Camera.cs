// Stand-in for the Unity engine's Camera (UnityEngine): an orthographic camera looking along +z, with
// the screen/world mapping done from its position, orthographicSize and viewport rect (rotation is
// not taken into account).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> AllCameras = new List<Camera>();

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Camera()
        {
            AllCameras.Add(this);
        }

        // The first enabled camera tagged "MainCamera". The game's scene always holds one, so when
        // none exists it is made here, as the scene would have had it.
        public static Camera main
        {
            get
            {
                AllCameras.RemoveAll(c => c == null);
                foreach (Camera cam in AllCameras)
                {
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                // Unity's own Camera.main returns null when no such camera exists; here the caller
                // gets a newly created camera instead.
                var go = new GameObject("Main Camera");
                go.tag = "MainCamera";
                return go.AddComponent<Camera>();
            }
        }

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
            }
        }

        public float aspect
        {
            get
            {
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        /// <summary>
        /// The orthographic flag is ignored, so perspective cameras are mapped orthographically
        /// too, unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            Vector3 c = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            float sx = halfWidth != 0f ? p.x + p.width / 2f + (position.x - c.x) / halfWidth * (p.width / 2f) : p.x;
            float sy = halfHeight != 0f ? p.y + p.height / 2f + (position.y - c.y) / halfHeight * (p.height / 2f) : p.y;
            return new Vector3(sx, sy, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            Vector3 c = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            float wx = p.width > 0f ? c.x + (position.x - p.x - p.width / 2f) / (p.width / 2f) * halfWidth : c.x;
            float wy = p.height > 0f ? c.y + (position.y - p.y - p.height / 2f) / (p.height / 2f) * halfHeight : c.y;
            return new Vector3(wx, wy, c.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // Unity starts a perspective camera's ray at the camera and aims it through the point;
            // here every ray is parallel.
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
        }
    }
}
