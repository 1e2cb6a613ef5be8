// Stand-in for UnityEngine.ParticleSystem (Unity engine): play state and module settings are recorded; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool playing;
        private int mainMaxParticles = 1000;
        private MinMaxGradient mainStartColor = new MinMaxGradient(Color.white);
        private MinMaxCurve mainStartLifetime = 5f;
        private MinMaxCurve mainStartSpeed = 5f;
        private MinMaxCurve emissionRateOverTime = 10f;
        private float shapeArc = 360f;
        private Vector3 shapeRotation;
        private MinMaxGradient trailsColorOverTrail = new MinMaxGradient(Color.white);
        private bool velocityOverLifetimeEnabled;

        public bool isPlaying => playing;
        public bool isEmitting => playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;

        /// <summary>
        /// This always reports zero particles and leaves the array untouched, and SetParticles
        /// ignores its input, because no particles are ever made; Unity copies the live particles
        /// out and back in.
        /// </summary>
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public TrailModule trails => new TrailModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public int maxParticles { get => ps.mainMaxParticles; set => ps.mainMaxParticles = value; }
            public MinMaxGradient startColor { get => ps.mainStartColor; set => ps.mainStartColor = value; }
            public MinMaxCurve startLifetime { get => ps.mainStartLifetime; set => ps.mainStartLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.mainStartSpeed; set => ps.mainStartSpeed = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get => ps.emissionRateOverTime; set => ps.emissionRateOverTime = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float arc { get => ps.shapeArc; set => ps.shapeArc = value; }
            public Vector3 rotation { get => ps.shapeRotation; set => ps.shapeRotation = value; }
        }

        public struct TrailModule
        {
            private readonly ParticleSystem ps;
            internal TrailModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient colorOverTrail { get => ps.trailsColorOverTrail; set => ps.trailsColorOverTrail = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.velocityOverLifetimeEnabled; set => ps.velocityOverLifetimeEnabled = value; }
        }

        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            /// <summary>
            /// Both limits are set to the constant here, whereas Unity's single-value constructor
            /// sets only constantMax and leaves constantMin at zero.
            /// </summary>
            public MinMaxCurve(float constant) { constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }

            public MinMaxGradient(Color color) { colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
        }
    }
}
