// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState): the legacy animation component; the clips are art we lack, so it holds none
// but the clip a view gives (with its length and events, see ResourceFiles), which plays when enabled or asked by name: its events
// are sent to the object's components as it plays past them. Here a MonoBehaviour, so that the player loop runs it.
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

    public class Animation : MonoBehaviour, IEnumerable
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();
        private AnimationClip m_playing;
        private float m_played;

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
            AnimationState state = Find(animation);
            AnimationClip played = state != null ? state.clip : clip != null && clip.name == animation ? clip : null;
            if (played != null)
            {
                m_playing = played;
                m_played = -1f;
            }
            return played != null;
        }

        private void OnEnable()
        {
            Play();
        }

        private void Update()
        {
            if (m_playing != null)
            {
                float from = m_played;
                m_played = Mathf.Max(0f, from) + Time.deltaTime;
                m_playing.SendEvents(gameObject, from, m_played);
            }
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
