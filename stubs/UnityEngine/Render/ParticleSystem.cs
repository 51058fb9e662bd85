// Stand-in for the Unity engine (UnityEngine.ParticleSystem, Terrain): settings and particles are kept; nothing is simulated or drawn.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Color32 color;
            public float size;
        }

        // A view onto the system's texture-sheet settings: a copy still writes to the system, as in Unity.
        public struct TextureSheetAnimationModule
        {
            internal ParticleSystem m_system;

            public int rowIndex
            {
                get { return m_system.m_sheetRowIndex; }
                set { m_system.m_sheetRowIndex = value; }
            }
        }

        internal int m_sheetRowIndex;
        private Particle[] m_particles = new Particle[0];

        public float duration = 5f;
        public float startDelay;
        public bool enableEmission = true;

        public int particleCount { get { return m_particles.Length; } }

        public TextureSheetAnimationModule textureSheetAnimation
        {
            get
            {
                TextureSheetAnimationModule module = new TextureSheetAnimationModule();
                module.m_system = this;
                return module;
            }
        }

        public void SetParticles(Particle[] particles, int size)
        {
            int count = Mathf.Clamp(size, 0, particles != null ? particles.Length : 0);
            m_particles = new Particle[count];
            if (count > 0) Array.Copy(particles, m_particles, count);
        }
    }

    public class Terrain : Behaviour
    {
        // Height data is art we lack: the terrain is flat at its object's height.
        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
