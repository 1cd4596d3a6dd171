// Stand-in for UnityEngine.AudioClip/AudioSource and UnityEngine.Audio.AudioMixer (Unity engine, not available here): silent; playback state, volumes and snapshots are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float time;
        public int playCount;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        private bool playing;

        public bool isPlaying { get { return playing; } }

        // Unity starts a playOnAwake source (with a clip) when it becomes enabled; Start covers clips assigned after AddComponent.
        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void Start() { if (playOnAwake && clip != null && !playing && playCount == 0) Play(); }
        private void OnDisable() { playing = false; }

        private void Update()
        {
            if (!playing) return;
            time += Time.deltaTime * System.Math.Abs(pitch);
            float len = clip != null ? clip.length : 0f;
            if (len > 0f && time >= len)
            {
                if (loop) time %= len;
                else { playing = false; time = 0f; }
            }
        }

        public void Play() { playing = true; time = 0f; playCount++; }
        public void Stop() { playing = false; time = 0f; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored and the clip is only recorded, unlike Unity, which plays it
        /// scaled over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();
        public string currentSnapshot;
        public readonly List<string> transitions = new List<string>();

        /// <summary>
        /// Any name is accepted and the result is always true; Unity returns false for a name that
        /// is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }

        /// <summary>
        /// A snapshot is created for any unknown name; Unity returns null when the mixer has none
        /// of that name.
        /// </summary>
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!snapshots.TryGetValue(name, out var s))
            {
                s = new AudioMixerSnapshot { name = name, audioMixer = this };
                snapshots[name] = s;
            }
            return s;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public float lastTransitionTime;

        public void TransitionTo(float timeToReach)
        {
            lastTransitionTime = timeToReach;
            if (audioMixer == null) return;
            audioMixer.currentSnapshot = name;
            audioMixer.transitions.Add(name);
        }
    }
}
