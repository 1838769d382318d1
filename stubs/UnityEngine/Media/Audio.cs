// Stand-in of the Unity engine: AudioSource, AudioClip, UnityEngine.Audio and UnityEngine.Video.VideoPlayer as state holders (no sound, no video).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { } // the scripts only name the namespace
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url { get; set; }
        public Camera targetCamera { get; set; }
        public bool isPlaying { get; private set; }
        public long frame { get; set; }
        public ulong frameCount { get { return 0; } } // unknown: nothing is decoded
        public void Prepare() { }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; frame = 0; }
    }
}
