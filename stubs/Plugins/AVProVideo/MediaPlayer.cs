// Stand-in of the AVPro Video plug-in: MediaPlayer opens a file or URL, reads size and duration from its MP4 header and raises the open events; no decoding.
using System;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayerEvent
    {
        /// <summary>
        /// Only these two event types exist here; the plug-in's EventType has more, such as
        /// ReadyToPlay and FinishedPlaying, which this stub never raises.
        /// </summary>
        public enum EventType { FirstFrameReady, Error }
        Action<MediaPlayer, EventType, ErrorCode> listeners;
        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> call) { listeners += call; }
        public void Invoke(MediaPlayer mp, EventType et, ErrorCode code) { if (listeners != null) listeners(mp, et, code); }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL }

        public string m_VideoPath;
        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();
        public IMediaInfo Info { get { return info; } }
        [NonSerialized] MediaInfo info = new MediaInfo();
        [NonSerialized] WWW www;
        [NonSerialized] string file;

        // The file is read, or the URL fetched, and the events raised in a later Update.
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            // The location and autoPlay arguments are ignored: the path is used as given and
            // nothing starts playing, whereas the plug-in resolves the path by its location and
            // begins playback when autoPlay is true.
            m_VideoPath = path;
            info = new MediaInfo();
            www = null; file = null;
            if (string.IsNullOrEmpty(path)) return false;
            if (path.StartsWith("file://")) file = path.Substring(7);
            else if (path.Contains("://")) www = new WWW(path);
            else file = path;
            return true;
        }

        protected void Update()
        {
            byte[] bytes;
            if (file != null) { bytes = File.Exists(file) ? File.ReadAllBytes(file) : null; file = null; }
            else if (www != null && www.isDone) { bytes = string.IsNullOrEmpty(www.error) ? www.bytes : null; www = null; }
            else return;
            if (bytes == null || !Mp4Header.Read(bytes, out info.width, out info.height, out info.durationMs))
            {
                info = new MediaInfo();
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return;
            }
            Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
        }
    }

    class MediaInfo : IMediaInfo
    {
        internal int width, height;
        internal float durationMs;
        public float GetDurationMs() { return durationMs; }
        public int GetVideoWidth() { return width; }
        public int GetVideoHeight() { return height; }
        /// <summary>
        /// Frame rates are always 0 here, where the plug-in reports the video track's rate.
        /// </summary>
        public float GetVideoFrameRate() { return 0; }
        public float GetVideoDisplayRate() { return 0; }
        public bool HasVideo() { return width > 0; }
        /// <summary>
        /// No audio is ever reported, even for a file that has an audio track, unlike the plug-in.
        /// </summary>
        public bool HasAudio() { return false; }
        public int GetAudioTrackCount() { return 0; }
        public string GetCurrentAudioTrackId() { return string.Empty; }
        public int GetCurrentAudioTrackBitrate() { return 0; }
        public int GetVideoTrackCount() { return width > 0 ? 1 : 0; }
        public string GetCurrentVideoTrackId() { return string.Empty; }
        public int GetCurrentVideoTrackBitrate() { return 0; }
        public string GetPlayerDescription() { return "stand-in"; }
        public bool PlayerSupportsLinearColorSpace() { return false; }
        public bool IsPlaybackStalled() { return false; }
        public float[] GetTextureTransform() { return new float[] { 1, 0, 0, 1, 0, 0 }; }
    }

    // Reads the movie duration from 'moov/mvhd' and the first video track's size from 'moov/trak/tkhd'.
    static class Mp4Header
    {
        internal static bool Read(byte[] b, out int width, out int height, out float durationMs)
        {
            width = height = 0; durationMs = 0;
            return Walk(b, 0, b.Length, ref width, ref height, ref durationMs) && width > 0;
        }

        static ulong U(byte[] b, int p, int n) { ulong v = 0; for (int i = 0; i < n; i++) v = (v << 8) | b[p + i]; return v; }

        static bool Walk(byte[] b, int start, int end, ref int w, ref int h, ref float d)
        {
            bool any = false;
            for (int p = start; p + 8 <= end;)
            {
                long size = (long)U(b, p, 4); int hdr = 8;
                if (size == 1 && p + 16 <= end) { size = (long)U(b, p + 8, 8); hdr = 16; }
                else if (size == 0) size = end - p;
                if (size < hdr || p + size > end) break;
                string type = System.Text.Encoding.ASCII.GetString(b, p + 4, 4);
                int c = p + hdr, e = (int)(p + size), v = c < e ? b[c] : 0;
                if (type == "moov" || type == "trak") any |= Walk(b, c, e, ref w, ref h, ref d);
                else if (type == "mvhd" && e - c >= 32)
                {
                    ulong scale = U(b, c + (v == 1 ? 20 : 12), 4), dur = U(b, c + (v == 1 ? 24 : 16), v == 1 ? 8 : 4);
                    if (scale > 0) d = dur * 1000f / scale;
                    any = true;
                }
                else if (type == "tkhd" && w == 0 && e - c >= (v == 1 ? 96 : 84))
                {
                    int o = c + (v == 1 ? 88 : 76);
                    w = (int)(U(b, o, 4) >> 16); h = (int)(U(b, o + 4, 4) >> 16);
                }
                p = e;
            }
            return any;
        }
    }
}
