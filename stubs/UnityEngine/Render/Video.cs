// Stand-in for UnityEngine.Video.VideoClip/VideoPlayer (Unity engine, not available here): no picture; time runs with game time up to the clip length.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public RenderTexture targetTexture;
        public bool playOnAwake = true;
        public double time;
        private bool playing;

        public double length { get { return clip != null ? clip.length : 0.0; } }
        public bool isPlaying { get { return playing; } }

        // Clip and playOnAwake are usually set right after AddComponent, so auto-play waits for Start.
        private void Start() { if (playOnAwake && clip != null && !playing) Play(); }

        private void Update()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time >= length) { time = length; playing = false; }
        }

        public void Play() { playing = true; }
        public void Stop() { playing = false; time = 0.0; }
    }
}
