// Stand-in for the Unity engine (UnityEngine.Random): seeded xorshift128 generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s_x;
        private static uint s_y;
        private static uint s_z;
        private static uint s_w;
        private static int s_seed;
        private static readonly object s_lock = new object();

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static int seed
        {
            get { return s_seed; }
            set { InitState(value); }
        }

        /// <summary>
        /// This is private here, while Unity's Random.InitState is public. In this stub, setting
        /// seed is the only way to reseed the generator.
        /// </summary>
        private static void InitState(int seed)
        {
            lock (s_lock)
            {
                s_seed = seed;
                s_x = (uint)seed;
                s_y = s_x * 1812433253u + 1u;
                s_z = s_y * 1812433253u + 1u;
                s_w = s_z * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            lock (s_lock)
            {
                uint t = s_x ^ (s_x << 11);
                s_x = s_y;
                s_y = s_z;
                s_z = s_w;
                s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
                return s_w;
            }
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (Next() & 0x7FFFFFu) / 8388607f; }
        }

        // Float range: max included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // Int range: max excluded (min when max <= min).
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() % (uint)(max - min));
        }

    }
}
