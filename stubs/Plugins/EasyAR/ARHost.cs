// Stand-in of the EasyAR plug-in: the camera as a device the host points at an image file or a QR text, and ARBuilder.
using System.IO;
using System.Linq;
using UnityEngine;

namespace EasyAR
{
    public static class ARHost
    {
        static byte[] image;
        internal static string QRText { get; private set; }

        public static void ShowImage(string imageFilePath) { image = File.ReadAllBytes(imageFilePath); QRText = null; }
        public static void ShowQRText(string text) { QRText = text; image = null; }
        public static void ShowNothing() { image = null; QRText = null; }

        internal static bool Sees(byte[] bytes) { return image != null && bytes != null && image.SequenceEqual(bytes); }

        internal static bool Capturing()
        {
            foreach (var c in ARBuilder.Instance.CameraDeviceBehaviours)
                if (c.isActiveAndEnabled && c.IsCapturing) return true;
            return false;
        }
    }

    public class ARBuilder
    {
        public static ARBuilder Instance { get; } = new ARBuilder();

        public CameraDeviceBehaviour[] CameraDeviceBehaviours { get { return Object.FindObjectsOfType<CameraDeviceBehaviour>(); } }
        public ARCameraBehaviour[] ARCameraBehaviours { get { return Object.FindObjectsOfType<ARCameraBehaviour>(); } }
        public RecorderBehaviour RecorderBehaviour { get { return Object.FindObjectOfType<RecorderBehaviour>(); } }
    }

    public enum StorageType { Absolute }

    public class DeviceAbstractBehaviour : MonoBehaviour { }

    public class CameraDeviceBaseBehaviour : DeviceAbstractBehaviour
    {
        public enum FocusMode { Continousauto }
        public enum DeviceType { Default, Back, Front }

        public DeviceType CameraDeviceType { get; set; }
        public bool IsOpened { get; private set; } = true;
        public bool IsCapturing { get; private set; } = true;

        /// <summary>
        /// The mode is ignored and true is returned; the plug-in sets the camera's focus.
        /// </summary>
        public bool SetFocusMode(FocusMode mode) { return true; }
        public bool StartCapture() { IsCapturing = IsOpened; return IsCapturing; }
        public bool StopCapture() { IsCapturing = false; return true; }
        public bool OpenAndStart() { IsOpened = IsCapturing = true; return true; }
        public void Close() { IsOpened = IsCapturing = false; }
    }

    public class CameraDeviceBehaviour : CameraDeviceBaseBehaviour { }

    public class ARCameraBaseBehaviour : MonoBehaviour
    {
        public event System.Action<ARCameraBaseBehaviour, string> TextMessage;
        internal void OnText(string text) { if (TextMessage != null) TextMessage(this, text); }
    }

    public class ARCameraBehaviour : ARCameraBaseBehaviour { }

    // Each frame while scanning, enabled and a camera captures, passes the shown QR text to every AR camera.
    public class QRCodeScannerBehaviour : MonoBehaviour
    {
        public bool IsScanning { get; private set; } = true;
        public bool StartScan() { IsScanning = true; return true; }
        public bool StopScan() { IsScanning = false; return true; }

        protected void Update()
        {
            string text = ARHost.QRText;
            if (!IsScanning || text == null || !ARHost.Capturing()) return;
            foreach (var cam in ARBuilder.Instance.ARCameraBehaviours) cam.OnText(text);
        }
    }

    public class ARSceneTrackerBehaviour : MonoBehaviour
    {
        public CameraDeviceBaseBehaviour Device { get; private set; }
        public bool IsTracking { get; private set; }
        /// <summary>
        /// Binding only stores the device and tracking only sets a flag; no scene is tracked,
        /// unlike the plug-in's scene tracker.
        /// </summary>
        public bool Bind(CameraDeviceBaseBehaviour device) { Device = device; return true; }
        public bool StartTrack() { IsTracking = true; return true; }
        public bool StopTrack() { IsTracking = false; return true; }
    }
}
