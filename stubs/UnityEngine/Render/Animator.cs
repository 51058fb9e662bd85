// Stand-in for the Unity engine (UnityEngine.Animator and its controller types): parameters and the current state are kept; clips have no frames, so a state is at its end as soon as it is entered; as a non-looping state's, its normalizedTime then keeps growing past 1 with the time played (a blank clip counts one second); a view may name exit-time transitions.
// A view may give the controller's clips with a length and events (see ResourceFiles): a state plays the clip of its name, the
// first clip is the default state (entered when the animator is enabled), normalizedTime counts the clip's length, and each
// event is sent (as SendMessage) to the object's components once the state has played past its time. Here the Animator is
// a MonoBehaviour, so that the player loop runs it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_fullPathHash;
        internal int m_shortNameHash;
        internal float m_normalizedTime;

        public int shortNameHash { get { return m_shortNameHash; } }
        public float normalizedTime { get { return m_normalizedTime; } }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_fullPathHash || hash == m_shortNameHash;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> m_clips = new List<AnimationClip>();

        public virtual AnimationClip[] animationClips
        {
            get { return m_clips.ToArray(); }
        }
    }

    // Clips are looked up by the name of the controller's original clip; one we lack is a blank placeholder of that name.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                if (m_overrides.TryGetValue(name, out clip)) return clip;
                clip = OriginalClip(name);
                if (clip == null)
                {
                    clip = new AnimationClip();
                    clip.name = name;
                    m_clips.Add(clip);
                }
                return clip;
            }
            set
            {
                if (OriginalClip(name) == null)
                {
                    AnimationClip original = new AnimationClip();
                    original.name = name;
                    m_clips.Add(original);
                }
                m_overrides[name] = value;
            }
        }

        public override AnimationClip[] animationClips
        {
            get
            {
                List<AnimationClip> clips = new List<AnimationClip>();
                foreach (AnimationClip clip in m_clips)
                {
                    AnimationClip over;
                    clips.Add(m_overrides.TryGetValue(clip.name, out over) && over != null ? over : clip);
                }
                return clips.ToArray();
            }
        }

        private AnimationClip OriginalClip(string name)
        {
            foreach (AnimationClip clip in m_clips)
            {
                if (clip.name == name) return clip;
            }
            return null;
        }
    }

    public class AnimationClip : Object
    {
        private AnimationEvent[] m_events = new AnimationEvent[0];
        internal float m_length;
        // curves on children's active flag: the child is on while the clip is between the two times
        private readonly List<KeyValuePair<string, Vector2>> m_activeCurves = new List<KeyValuePair<string, Vector2>>();

        // Clips are blank placeholders: no frames; a length only where a view gives it.
        public float length { get { return m_length; } }
        public bool legacy { get; set; }

        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])m_events.Clone(); }
            set { m_events = value != null ? (AnimationEvent[])value.Clone() : new AnimationEvent[0]; }
        }

        // "name [length] [Function@time ...]", as a view gives a clip
        internal static AnimationClip Parse(string text)
        {
            string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            AnimationClip clip = new AnimationClip();
            // a name may hold spaces ("Accolade Notifcation"): it runs up to the length or the first event
            int first = 1;
            while (first < words.Length && words[first].IndexOf('@') < 0 && !char.IsDigit(words[first][0]))
            {
                first++;
            }
            clip.name = string.Join(" ", words, 0, first);
            List<AnimationEvent> events = new List<AnimationEvent>();
            for (int i = first; i < words.Length; i++)
            {
                string[] call = words[i].Split('@');
                if (call[0].StartsWith("+"))
                {
                    string[] times = call[1].Split('-');
                    clip.m_activeCurves.Add(new KeyValuePair<string, Vector2>(call[0].Substring(1), new Vector2(float.Parse(times[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(times[1], System.Globalization.CultureInfo.InvariantCulture))));
                    continue;
                }
                float time = float.Parse(call[call.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
                if (call.Length == 1)
                {
                    clip.m_length = time;
                    continue;
                }
                AnimationEvent e = new AnimationEvent();
                e.functionName = call[0];
                e.time = time;
                events.Add(e);
            }
            clip.m_events = events.ToArray();
            return clip;
        }

        // Sets the children whose active flag the clip animates as they are at `time` (seconds played).
        internal void SampleActiveCurves(GameObject go, float time)
        {
            foreach (KeyValuePair<string, Vector2> curve in m_activeCurves)
            {
                Transform child = go.transform.Find(curve.Key);
                if (child != null)
                {
                    child.gameObject.SetActive(time >= curve.Value.x && time < curve.Value.y);
                }
            }
        }

        // Sends the events from after `from` up to `to` (seconds played) to the components of the object, as Unity does.
        internal void SendEvents(GameObject go, float from, float to)
        {
            foreach (AnimationEvent e in m_events)
            {
                if (e.time <= from || e.time > to)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    System.Reflection.MethodInfo m = mb.GetType().GetMethod(e.functionName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    if (m == null || m.GetParameters().Length > 1)
                    {
                        continue;
                    }
                    try
                    {
                        m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { e });
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        Debug.LogException(ex.InnerException ?? ex);
                    }
                }
            }
        }
    }

    public class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public Object objectReferenceParameter;
    }

    public class Animator : MonoBehaviour
    {
        private class LayerState
        {
            public int m_shortNameHash;
            public int m_fullPathHash;
            public float m_enterTime = Time.time;
            public AnimationClip m_clip;
            public float m_played = -1f;
        }

        private readonly Dictionary<int, int> m_ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_triggers = new HashSet<int>();
        private readonly Dictionary<int, LayerState> m_layers = new Dictionary<int, LayerState>();
        private readonly HashSet<int> m_playedStates = new HashSet<int>();

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        public float humanScale { get { return 1f; } }

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public void SetInteger(string name, int value) { m_ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_ints[id] = value; }
        public int GetInteger(int id) { int v; return m_ints.TryGetValue(id, out v) ? v : 0; }

        public void SetBool(string name, bool value) { m_bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public bool GetBool(int id) { bool v; return m_bools.TryGetValue(id, out v) && v; }

        public void SetTrigger(string name) { m_triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_triggers.Add(id); }
        public void ResetTrigger(string name) { m_triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_triggers.Remove(id); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }

        // A name may carry its layer ("Base.Execute"); the short name is its last part.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string shortName = stateName.Substring(stateName.LastIndexOf('.') + 1);
            string fullPath = shortName.Length == stateName.Length ? "Base Layer." + stateName : stateName;
            Enter(layer, StringToHash(shortName), StringToHash(fullPath));
            // a state played from a later time (1 = its end) starts there
            LayerState state = Layer(layer < 0 ? 0 : layer);
            if (normalizedTime > 0f && state.m_clip != null)
            {
                state.m_played = normalizedTime * state.m_clip.length;
            }
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Enter(layer, stateNameHash, stateNameHash);
        }

        public void StopPlayback()
        {
        }

        // The controller's states, as a view names them (the controller asset is not shipped).
        public string[] m_stateNames = new string[0];

        // A state of the controller (by the view's names), or one played on this animator.
        public bool HasState(int layerIndex, int stateID)
        {
            foreach (string name in m_stateNames)
            {
                if (StringToHash(name) == stateID)
                {
                    return true;
                }
            }
            return m_playedStates.Contains(stateID);
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        // The controller's exit-time transitions, as a view names them ("open>idle"): a state at its end leaves by them
        // once a frame has gone by.
        public string[] m_exitTransitions = new string[0];

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state = Layer(layerIndex);
            foreach (string transition in m_exitTransitions)
            {
                string[] ends = transition.Split('>');
                if (Time.time > state.m_enterTime && StringToHash(ends[0].Trim()) == state.m_shortNameHash)
                {
                    Play(ends[1].Trim(), layerIndex, 0f);
                    state = Layer(layerIndex);
                    break;
                }
            }
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_shortNameHash = state.m_shortNameHash;
            info.m_fullPathHash = state.m_fullPathHash;
            info.m_normalizedTime = state.m_clip != null && state.m_clip.length > 0f ? Mathf.Max(0f, state.m_played) / state.m_clip.length : 1f + Mathf.Max(0f, Time.time - state.m_enterTime) * speed;
            return info;
        }

        // Unity enters the default state when the animator is enabled.
        private void OnEnable()
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
            {
                Play(runtimeAnimatorController.animationClips[0].name, 0, 0f);
            }
        }

        // The states play their clips: the events they pass are sent.
        private void Update()
        {
            foreach (LayerState state in new List<LayerState>(m_layers.Values))
            {
                float from = state.m_played;
                state.m_played = Mathf.Max(0f, from) + Time.deltaTime * speed;
                if (state.m_clip != null)
                {
                    state.m_clip.SendEvents(gameObject, from, state.m_played);
                    state.m_clip.SampleActiveCurves(gameObject, state.m_played);
                }
            }
        }

        public int GetLayerIndex(string layerName)
        {
            return layerName == "Base Layer" ? 0 : -1;
        }

        // Layers are not blended here.
        public void SetLayerWeight(int layerIndex, float weight)
        {
        }

        private void Enter(int layer, int shortNameHash, int fullPathHash)
        {
            LayerState state = Layer(layer < 0 ? 0 : layer);
            state.m_shortNameHash = shortNameHash;
            state.m_fullPathHash = fullPathHash;
            state.m_enterTime = Time.time;
            state.m_played = -1f;
            state.m_clip = null;
            foreach (AnimationClip clip in runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0])
            {
                if (StringToHash(clip.name) == shortNameHash)
                {
                    state.m_clip = clip;
                }
            }
            m_playedStates.Add(shortNameHash);
            m_playedStates.Add(fullPathHash);
        }

        private LayerState Layer(int layer)
        {
            LayerState state;
            if (!m_layers.TryGetValue(layer, out state))
            {
                state = new LayerState();
                m_layers[layer] = state;
            }
            return state;
        }
    }
}
