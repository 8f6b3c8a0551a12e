// Stand-in for UnityEngine's Random: xorshift128 generator, Range(int,int) max exclusive, Range(float,float) max inclusive.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        static State s_State = Seeded(Environment.TickCount);

        static State Seeded(int seed)
        {
            // Unity seeds xorshift128 with a Mersenne-Twister-style initialisation.
            var st = new State();
            st.s0 = (uint)seed;
            st.s1 = st.s0 * 1812433253u + 1u;
            st.s2 = st.s1 * 1812433253u + 1u;
            st.s3 = st.s2 * 1812433253u + 1u;
            return st;
        }

        static uint NextUInt()
        {
            uint t = s_State.s0;
            t ^= t << 11;
            t ^= t >> 8;
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 ^= s_State.s3 >> 19;
            s_State.s3 ^= t;
            return s_State.s3;
        }

        /// <summary>Seeds the generator (also used by StandIn.Engine for repeatable runs).</summary>
        public static void InitState(int seed) { s_State = Seeded(seed); }
        public static State state { get => s_State; set => s_State = value; }

        /// <summary>A float in [0, 1], both ends inclusive, as Unity's.</summary>
        public static float value => (NextUInt() & 0x7FFFFFu) / 8388607f;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + NextUInt() % (uint)((long)max - min));
            if (min > max) return (int)(min - NextUInt() % (uint)((long)min - max));
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float ang = Range(0f, Mathf.PI * 2f);
                float r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(ang) * r, Mathf.Sin(ang) * r);
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float ang = Range(0f, Mathf.PI * 2f);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(ang) * r, Mathf.Sin(ang) * r, z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
