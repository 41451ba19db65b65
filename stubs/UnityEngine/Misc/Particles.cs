// Stand-in for the engine's particle system: plain values and play state, no particles.
namespace UnityEngine
{
    public struct MinMaxCurve
    {
        public float constant;
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
    }

    public struct MinMaxGradient
    {
        public Color color;
        public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
    }

    public class ParticleSystem : Component
    {
        // The modules are views on the system, as in the engine: setting through a copy changes the system.
        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }

        [SerializeField] private MinMaxGradient startColor = Color.white;
        [SerializeField] private int maxParticles = 1000;
        [SerializeField] private bool emissionEnabled = true;
        [SerializeField] private MinMaxCurve rateOverTime = 10f;
        private bool playing;

        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public bool isPlaying => playing;
        public void Play() => playing = true;
    }
}
