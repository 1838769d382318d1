// Stand-in of the EasyAR plug-in: screen recorder and video player, plain state holders (no encoding, no decoding).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EasyAR
{
    public class RecorderBaseBehaviour : MonoBehaviour
    {
        public enum Status { Started, Stopped }
        public event Action<RecorderBaseBehaviour, Status, string> StatusUpdate;
        public bool IsRecording { get; private set; }
        public int FrameCount { get; private set; }
        [NonSerialized] readonly Queue<KeyValuePair<Status, string>> pending = new Queue<KeyValuePair<Status, string>>();

        // Status changes reach StatusUpdate in the next Update.
        public void StartRecord() { IsRecording = true; FrameCount = 0; pending.Enqueue(new KeyValuePair<Status, string>(Status.Started, "started")); }
        public void StopRecord() { IsRecording = false; pending.Enqueue(new KeyValuePair<Status, string>(Status.Stopped, "stopped after " + FrameCount + " frames")); }
        public void RecordFrame(RenderTexture frame) { if (IsRecording && frame != null) FrameCount++; }

        protected void Update()
        {
            while (pending.Count > 0)
            {
                var s = pending.Dequeue();
                if (StatusUpdate != null) StatusUpdate(this, s.Key, s.Value);
            }
        }
    }

    public class RecorderBehaviour : RecorderBaseBehaviour { }

    // Positions and duration in milliseconds; the duration comes from the MP4 header of a local file, 0 for a stream.
    public class VideoPlayerBaseBehaviour : MonoBehaviour
    {
        public enum ScaleMode { ScaleAspectFill }
        public string Path { get; set; }
        /// <summary>
        /// The scale mode is stored but never read, so it has no effect here; in the plug-in it
        /// decides how the video fills its surface.
        /// </summary>
        public ScaleMode VideoScaleMode { get; set; }
        public event EventHandler VideoReadyEvent;
        public bool IsOpened { get; private set; }
        public bool IsPlaying { get; private set; }
        int duration;
        float position;

        protected virtual void Start() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        protected virtual void Update()
        {
            if (!IsPlaying) return;
            position += Time.deltaTime * 1000f;
            if (duration > 0 && position >= duration) { position = duration; IsPlaying = false; }
        }

        public bool Open()
        {
            if (string.IsNullOrEmpty(Path)) return false;
            string file = Path.StartsWith("file://") ? Path.Substring(7) : Path;
            int w, h; float ms;
            duration = File.Exists(file) && RenderHeads.Media.AVProVideo.Mp4Header.Read(File.ReadAllBytes(file), out w, out h, out ms) ? (int)ms : 0;
            IsOpened = true; position = 0;
            if (VideoReadyEvent != null) VideoReadyEvent(this, EventArgs.Empty);
            return true;
        }

        public bool Play() { IsPlaying = IsOpened; return IsPlaying; }
        public bool Pause() { IsPlaying = false; return true; }
        public bool Stop() { IsPlaying = false; position = 0; return true; }
        public void Close() { Stop(); IsOpened = false; duration = 0; }
        public bool Seek(int pos) { position = Math.Max(0, duration > 0 ? Math.Min(pos, duration) : pos); return IsOpened; }
        public int Duration() { return duration; }
        public int CurPosition() { return (int)position; }
    }
}
