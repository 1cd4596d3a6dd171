// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine, not available here): a timeline clock that runs with game time up to duration.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public double time;
        public double duration;
        private bool playing;

        public PlayState state { get { return playing ? PlayState.Playing : PlayState.Paused; } }

        public void Play() { time = 0.0; playing = true; }
        public void Stop() { playing = false; }

        private void Update()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time >= duration) { time = duration; playing = false; }
        }
    }
}
