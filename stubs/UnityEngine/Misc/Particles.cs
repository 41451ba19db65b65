// Stand-in for the engine's particle system: plain values, no particles.
namespace UnityEngine
{
    public struct MinMaxCurve
    {
        public float constant;
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
    }

    public struct MinMaxGradient
    {
        public static implicit operator MinMaxGradient(Color color) => default;
    }

    // As in the engine, a particle system comes with its renderer.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        // Modules are views on the system: setting through a copy changes it.
        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { set { } }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { set { } }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }

        [SerializeField] private int maxParticles = 1000;
        [SerializeField] private MinMaxCurve rateOverTime = 10f;

        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public void Play() { }
    }

    public class ParticleSystemRenderer : Renderer { }
}
