// Stand-in for Unity's UnityEngine.ParticleSystem: nothing is simulated or drawn. Play/Stop set isPlaying,
// Emit counts the particles emitted, the start values are plain data; the module structs (main, emission,
// shape) write through to their particle system, as Unity's do.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public float startSize = 1f;
        public float startSpeed = 5f;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private int m_ParticleCount;
        private bool m_EmissionEnabled = true;
        private Burst[] m_Bursts = new Burst[0];
        private Color m_StartColor = Color.white;
        private Vector3 m_ShapeBox = Vector3.one;

        public bool isPlaying => m_Playing;

        /// <summary>Particles emitted by Emit (nothing makes them die).</summary>
        public int particleCount => m_ParticleCount;

        /// <summary>
        /// Only this system's own flag changes. Unity's Play and Stop by default also play and stop
        /// the child particle systems.
        /// </summary>
        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;

        /// <summary>
        /// Every call adds exactly one particle and ignores all of its arguments. In Unity the live
        /// particle count never exceeds the system's maximum particle count.
        /// </summary>
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) => m_ParticleCount++;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public MinMaxGradient startColor
            {
                get => m_System.m_StartColor;
                set => m_System.m_StartColor = value.color;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled
            {
                get => m_System.m_EmissionEnabled;
                set => m_System.m_EmissionEnabled = value;
            }

            public int burstCount => m_System.m_Bursts.Length;

            public void SetBursts(Burst[] bursts) => m_System.m_Bursts = (Burst[])bursts.Clone();
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public Vector3 box
            {
                get => m_System.m_ShapeBox;
                set => m_System.m_ShapeBox = value;
            }
        }

        public struct Burst
        {
            public float time;
            public short minCount;
            public short maxCount;

            public Burst(float time, short minCount, short maxCount)
            {
                this.time = time;
                this.minCount = minCount;
                this.maxCount = maxCount;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
