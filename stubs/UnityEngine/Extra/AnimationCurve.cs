// Stand-in for UnityEngine's AnimationCurve and Keyframe: Evaluate is real, linear between keys and
// clamped outside them. Keys are public fields so the prefab loader fills them from
// { "keys": [ {"time":0,"value":1}, ... ] }.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        /// <summary>
        /// Unity shapes segments by each key's tangents and applies wrap modes beyond the ends;
        /// this stub has neither, and its Keyframe holds only time and value.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = keys;
            if (k == null || k.Length == 0) return 0f;
            if (k.Length > 1 && !IsSorted(k))
            {
                k = (Keyframe[])k.Clone();
                Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            }
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    if (span <= 0f) return k[i].value;
                    float t = (time - k[i - 1].time) / span;
                    return k[i - 1].value + (k[i].value - k[i - 1].value) * t;
                }
            }
            return k[k.Length - 1].value;
        }

        static bool IsSorted(Keyframe[] k)
        {
            for (int i = 1; i < k.Length; i++)
                if (k[i].time < k[i - 1].time) return false;
            return true;
        }
    }
}
