// Stand-in for UnityEngine (Unity is not rebuilt): ParticleSystem and ParticleSystemRenderer. No particle is ever
// emitted or drawn; the system keeps its play state and module settings (the module structs write through to the
// system, as Unity's do).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, Circle = 10, Edge = 12, Rectangle = 18 }

    public sealed class ParticleSystem : Component
    {
        [System.Serializable]
        private sealed class Settings
        {
            public float duration = 5f;
            public bool loop = true;
            public float simulationSpeed = 1f;
            public MinMaxCurve startDelay;
            public MinMaxCurve startLifetime = 5f;
            public float startSpeed = 5f;
            public float startSize = 1f;
            public Color startColor = Color.white;
            public bool playOnAwake = true;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public Vector3 box = Vector3.one;
            public float radius = 1f;
            public float angle = 25f;
            public bool shapeEnabled = true;
            public Vector3 shapePosition;
            public Vector3 shapeRotation;
            public Vector3 shapeScale = Vector3.one;
            public bool emissionEnabled = true;
            public float rateOverTime = 10f;
        }

        private readonly Settings _s = new Settings();

        public uint randomSeed { get; set; }
        private bool _playing;
        private bool _paused;

        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _paused;
        public bool isStopped => !_playing && !_paused;
        public bool isEmitting => _playing && !_paused;
        /// <summary>
        /// Always 0, because no particle is ever emitted here. Unity counts the live particles.
        /// </summary>
        public int particleCount => 0;
        /// <summary>
        /// Here time changes only through Simulate, Stop with StopEmittingAndClear, or a direct
        /// set. In Unity it also moves on each frame while the system plays.
        /// </summary>
        public float time { get; set; }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) { ps._playing = true; ps._paused = false; }
        }

        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps._playing = false;
                ps._paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.time = 0f;
            }
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) if (ps._playing) ps._paused = true;
        }

        public void Clear() => Clear(true);
        /// <summary>
        /// Empty body here, since there are no particles to remove. Unity's Clear removes the live
        /// particles of the system and, with withChildren, of its children.
        /// </summary>
        public void Clear(bool withChildren) { }

        public bool IsAlive() => IsAlive(true);
        /// <summary>
        /// Always false here, so even a playing, looping system never reads as alive. Unity answers
        /// true while the system is emitting or still has live particles.
        /// </summary>
        public bool IsAlive(bool withChildren) => false;

        /// <summary>
        /// Empty body here. Unity emits count particles at once, even when the system is stopped.
        /// </summary>
        public void Emit(int count) { }

        public void Simulate(float t) => Simulate(t, true, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true, true);
        public void Simulate(float t, bool withChildren, bool restart) => Simulate(t, withChildren, restart, true);

        /// <summary>Moves the system's time on and leaves it paused, as Unity does.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            // fixedTimeStep is ignored, so time moves on by t in one step. In Unity, true makes
            // the simulation step in fixed increments.
            foreach (var ps in Systems(withChildren))
            {
                ps.time = (restart ? 0f : ps.time) + t;
                ps._playing = true;
                ps._paused = true;
            }
        }

        private ParticleSystem[] Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        /// <summary>A module's value that Unity lets be a curve; the stand-in keeps its constant.</summary>
        public struct MinMaxCurve
        {
            public float constantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constantMax = constant };
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }

            public float duration { get => _ps._s.duration; set => _ps._s.duration = value; }
            public bool loop { get => _ps._s.loop; set => _ps._s.loop = value; }
            public float simulationSpeed { get => _ps._s.simulationSpeed; set => _ps._s.simulationSpeed = value; }
            public MinMaxCurve startDelay { get => _ps._s.startDelay; set => _ps._s.startDelay = value; }
            public MinMaxCurve startLifetime { get => _ps._s.startLifetime; set => _ps._s.startLifetime = value; }
            public float startSpeed { get => _ps._s.startSpeed; set => _ps._s.startSpeed = value; }
            public float startSize { get => _ps._s.startSize; set => _ps._s.startSize = value; }
            public Color startColor { get => _ps._s.startColor; set => _ps._s.startColor = value; }
            public bool playOnAwake { get => _ps._s.playOnAwake; set => _ps._s.playOnAwake = value; }
            public int maxParticles { get => _ps._s.maxParticles; set => _ps._s.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _ps._s.simulationSpace; set => _ps._s.simulationSpace = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;
            internal ShapeModule(ParticleSystem ps) { _ps = ps; }

            public bool enabled { get => _ps._s.shapeEnabled; set => _ps._s.shapeEnabled = value; }
            public ParticleSystemShapeType shapeType { get => _ps._s.shapeType; set => _ps._s.shapeType = value; }
            public Vector3 box { get => _ps._s.box; set => _ps._s.box = value; }
            public float radius { get => _ps._s.radius; set => _ps._s.radius = value; }
            public float angle { get => _ps._s.angle; set => _ps._s.angle = value; }
            public Vector3 position { get => _ps._s.shapePosition; set => _ps._s.shapePosition = value; }
            public Vector3 rotation { get => _ps._s.shapeRotation; set => _ps._s.shapeRotation = value; }
            public Vector3 scale { get => _ps._s.shapeScale; set => _ps._s.shapeScale = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;
            internal EmissionModule(ParticleSystem ps) { _ps = ps; }

            public bool enabled { get => _ps._s.emissionEnabled; set => _ps._s.emissionEnabled = value; }
            public float rateOverTime { get => _ps._s.rateOverTime; set => _ps._s.rateOverTime = value; }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
