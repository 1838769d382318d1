// Stand-in of the EasyAR plug-in: image tracker and image targets; a target is found when the camera shows an image file with the same bytes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EasyAR
{
    public class ImageTarget
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
    }

    public class TargetAbstractBehaviour : MonoBehaviour
    {
        public event Action<TargetAbstractBehaviour> TargetFound;
        public event Action<TargetAbstractBehaviour> TargetLost;
        [NonSerialized] internal bool found;
        [NonSerialized] internal int bindFrame = -1;

        protected virtual void Awake() { }
        protected virtual void Start() { }
        internal void SetFound(bool f)
        {
            found = f;
            var e = f ? TargetFound : TargetLost;
            if (e != null) e(this);
        }
    }

    public class ImageTargetBaseBehaviour : TargetAbstractBehaviour
    {
        static int lastId;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetLoad;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetUnload;
        public string Path { get; private set; }
        public Vector2 Size { get; set; }
        public ImageTarget Target { get; private set; }
        [NonSerialized] ImageTrackerBaseBehaviour tracker;
        [NonSerialized] byte[] bytes;

        public bool SetupWithImage(string path, StorageType storageType, string name)
        {
            Path = path; Size = Vector2.zero; bytes = null;
            Target = new ImageTarget { Id = ++lastId, Name = name };
            return true;
        }

        internal byte[] Bytes { get { if (bytes == null && File.Exists(Path)) bytes = File.ReadAllBytes(Path); return bytes; } }

        // Loads the target into the tracker; without a given size the width is 1 and the height follows the image.
        public bool Bind(ImageTrackerBaseBehaviour imageTracker)
        {
            if (tracker != null) tracker.targets.Remove(this);
            tracker = imageTracker;
            tracker.targets.Add(this);
            bindFrame = Time.frameCount;
            bool ok = Bytes != null;
            if (ok && Size.x == 0)
            {
                try { var info = StbImageSharp.ImageInfo.FromStream(new MemoryStream(bytes)); if (info != null && info.Value.Width > 0) Size = new Vector2(1, (float)info.Value.Height / info.Value.Width); } catch (Exception) { }
            }
            if (TargetLoad != null) TargetLoad(this, tracker, ok);
            return ok;
        }

        protected virtual void OnDestroy()
        {
            if (tracker == null) return;
            tracker.targets.Remove(this);
            if (TargetUnload != null) TargetUnload(this, tracker, true);
        }
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour { }

    // Each frame from the one after Bind, a bound target is found while the tracker tracks, is enabled, a camera captures and the shown image has the target's bytes; lost otherwise.
    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        internal readonly List<ImageTargetBaseBehaviour> targets = new List<ImageTargetBaseBehaviour>();
        public bool IsTracking { get; private set; } = true;
        public bool StartTrack() { IsTracking = true; return true; }
        public bool StopTrack() { IsTracking = false; return true; }

        protected void Update()
        {
            bool on = IsTracking && ARHost.Capturing();
            foreach (var t in targets.ToArray())
            {
                if (t == null) { targets.Remove(t); continue; }
                if (Time.frameCount <= t.bindFrame) continue;
                bool sees = on && ARHost.Sees(t.Bytes);
                if (sees != t.found) t.SetFound(sees);
            }
        }
    }

    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour { }
}
