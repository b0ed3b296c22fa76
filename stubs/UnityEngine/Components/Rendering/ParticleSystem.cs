// Stand-in for UnityEngine's ParticleSystem (engine not available): play state and settings as plain state; no particles.
namespace UnityEngine
{
    /// <summary>Shape particles are emitted from.</summary>
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        ConeVolume = 8,
        Circle = 10,
        SingleSidedEdge = 12,
        MeshRenderer = 13,
        SkinnedMeshRenderer = 14,
        BoxShell = 15,
        BoxEdge = 16,
        Donut = 17,
        Rectangle = 18,
        Sprite = 19,
        SpriteRenderer = 20
    }

    /// <summary>A particle emitter: playing, paused or stopped, with a time that runs while playing.</summary>
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Paused;
        private bool m_EmissionEnabled = true;
        private MinMaxCurve m_Rate = 10f;
        private ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        private SkinnedMeshRenderer m_ShapeRenderer;

        public Color startColor { get; set; } = Color.white;

        public float startSize { get; set; } = 1f;

        public float duration { get; set; } = 5f;

        public bool loop { get; set; } = true;

        public float time { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public ShapeModule shape { get { return new ShapeModule(this); } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = true;
                system.m_Paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.m_Playing)
                {
                    system.m_Paused = true;
                }
            }
        }

        /// <summary>Moves the time on by t (from 0 when restart) and leaves the system paused.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.time = (restart ? 0f : system.time) + t;
                system.m_Playing = true;
                system.m_Paused = true;
            }
        }

        internal override void EngineUpdate()
        {
            if (!isPlaying)
            {
                return;
            }
            time += Time.deltaTime;
            if (time >= duration)
            {
                if (loop)
                {
                    time %= duration > 0f ? duration : 1f;
                }
                else
                {
                    // A non-looping system stops, and its time goes back to 0, as soon as its time
                    // reaches the duration; Unity keeps a system playing until its last particles
                    // have died, which this stub, having no particles, never waits for.
                    m_Playing = false;
                    time = 0f;
                }
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>A value that may vary over a particle's life; the stand-in keeps a constant.</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>Emission settings, written through to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return m_System.m_Rate; }
                set { m_System.m_Rate = value; }
            }
        }

        /// <summary>Emission shape settings, written through to the system.</summary>
        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public ParticleSystemShapeType shapeType
            {
                get { return m_System.m_ShapeType; }
                set { m_System.m_ShapeType = value; }
            }

            public SkinnedMeshRenderer skinnedMeshRenderer
            {
                get { return m_System.m_ShapeRenderer; }
                set { m_System.m_ShapeRenderer = value; }
            }
        }
    }
}
