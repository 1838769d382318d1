// Stand-in of the Unity engine: Camera (perspective projection from fieldOfView, the view size and the transform; looks down its +Z).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f;
        public RenderTexture targetTexture;

        public static Camera main => Array.Find(allCameras, c => c.gameObject.tag == "MainCamera");
        public static Camera[] allCameras => Array.FindAll(FindObjectsOfType<Camera>(), c => c != null && c.isActiveAndEnabled);
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // camera-space direction through a screen point, with z = 1
        Vector3 Dir(Vector3 p)
        {
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((p.x / pixelWidth * 2 - 1) * t * aspect, (p.y / pixelHeight * 2 - 1) * t, 1);
        }
        /// <summary>
        /// Projection is perspective only, since this stub has no orthographic mode; Unity's Camera
        /// also supports orthographic projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Transform tr = transform; Vector3 d = tr.rotation * Dir(pos);
            return new Ray(tr.position + d * nearClipPlane, d);
        }
        public Vector3 ScreenToWorldPoint(Vector3 pos) => transform.position + transform.rotation * (Dir(pos) * pos.z);
        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), z = l.z == 0 ? 1e-6f : l.z;
            return new Vector3((l.x / (z * t * aspect) + 1) / 2 * pixelWidth, (l.y / (z * t) + 1) / 2 * pixelHeight, l.z);
        }
    }
}
