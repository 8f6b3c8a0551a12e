// Stand-in for UnityEngine's Animator, Animation (+ AnimationState, QueueMode) and ParticleSystem:
// they keep the state names and times the game asks for and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The state last asked for with Play, per layer.</summary>
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public void Play(string stateName, int layer, float normalizedTime)
        {
            states[layer < 0 ? 0 : layer] = stateName;
        }
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 4,
    }

    public class AnimationState
    {
        public string name;
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> queue = new List<AnimationState>();

        /// <summary>Records the clip as queued and hands back its state; nothing plays.</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            var state = new AnimationState { name = animation };
            if (queue == QueueMode.PlayNow) this.queue.Clear();
            this.queue.Add(state);
            return state;
        }
    }

    public class ParticleSystem : Component
    {
        float simulatedTime;

        /// <summary>Advances the system's clock; nothing is emitted or drawn.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            simulatedTime = restart ? t : simulatedTime + t;
        }
    }
}
