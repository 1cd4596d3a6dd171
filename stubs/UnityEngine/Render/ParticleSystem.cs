// Stand-in for UnityEngine.ParticleSystem (Unity engine, not available here): emission settings and Emit counts are recorded; no particles exist.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Only the constant mode exists here; Unity's curve also has curve and random-range modes.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // A copy of the module still talks to its system, as in Unity.
        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
            public float rateOverDistanceMultiplier { get { return system.rateOverDistanceMultiplier; } set { system.rateOverDistanceMultiplier = value; } }
        }

        public bool emissionEnabled = true;
        public MinMaxCurve rateOverTime = new MinMaxCurve(10f);
        public float rateOverDistanceMultiplier;
        public int emittedCount;
        public bool playOnAwake = true;
        private bool playing;

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get { return playing; } }

        private void Awake() { if (playOnAwake) playing = true; }

        /// <summary>
        /// Only adds to emittedCount; Unity spawns that many particles.
        /// </summary>
        public void Emit(int count) { emittedCount += count; }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
