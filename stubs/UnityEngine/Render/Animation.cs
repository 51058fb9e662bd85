// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState): the legacy animation component; the clips are art we lack, so it holds none.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        internal AnimationClip m_clip;
        internal string m_name;

        public AnimationClip clip { get { return m_clip; } }
        public string name { get { return m_name; } }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();

        public AnimationClip clip;

        public AnimationClip GetClip(string name)
        {
            AnimationState state = Find(name);
            return state != null ? state.clip : null;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            return Find(animation) != null;
        }

        // Clips have no frames, so the queue is empty at once: a queued clip starts now.
        public AnimationState PlayQueued(string animation)
        {
            return Find(animation);
        }

        public IEnumerator GetEnumerator()
        {
            return m_states.ToArray().GetEnumerator();
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState state in m_states)
            {
                if (state.m_name == name) return state;
            }
            return null;
        }
    }
}
