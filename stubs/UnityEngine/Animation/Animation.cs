// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip (Unity engine, legacy
// animation): named clips play by the game clock and stop, rewound, at their end unless they loop.
// A prefab gives the clips as `Animation clips=["Idle:1:loop", "Attack:0.5"]` (name:seconds[:loop]).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Animation : Behaviour, IFrameClocked
    {
        [SerializeField] private string[] clips;
        private Dictionary<string, AnimationState> m_states;

        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = State(name);
            return state == null ? null : state.clip;
        }

        /// <summary>Plays the clip and stops the others; a clip already playing goes on.</summary>
        public bool Play(string animation)
        {
            AnimationState state = State(animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in m_states.Values)
            {
                if (other != state)
                {
                    other.Rewind();
                }
            }
            state.enabled = true;
            MediaClock.Track(this);
            return true;
        }

        public void Stop()
        {
            if (m_states != null)
            {
                foreach (AnimationState state in m_states.Values)
                {
                    state.Rewind();
                }
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = State(name);
            return state != null && state.enabled;
        }

        void IFrameClocked.Advance(float deltaTime)
        {
            foreach (AnimationState state in m_states.Values)
            {
                if (state.enabled)
                {
                    state.time += deltaTime;
                    if (!state.clip.loop && state.time >= state.clip.length)
                    {
                        state.Rewind();
                    }
                }
            }
        }

        private AnimationState State(string name)
        {
            if (m_states == null)
            {
                m_states = new Dictionary<string, AnimationState>();
                foreach (string spec in clips ?? new string[0])
                {
                    AnimationClip clip = AnimationClip.Parse(spec);
                    m_states[clip.name] = new AnimationState { clip = clip };
                }
            }
            AnimationState state;
            m_states.TryGetValue(name, out state);
            return state;
        }
    }

    /// <summary>
    /// Unlike Unity's AnimationState, where scripts can set enabled and time, these fields are
    /// internal here, and normalizedTime can only be read.
    /// </summary>
    public class AnimationState
    {
        internal AnimationClip clip;
        internal bool enabled;
        internal float time;

        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 0f; }
        }

        internal void Rewind()
        {
            enabled = false;
            time = 0f;
        }
    }

    public class AnimationClip : Object
    {
        internal bool loop;

        public float length { get; private set; }

        /// <summary>Reads `name:seconds` or `name:seconds:loop`, the form prefabs give clips and states in.</summary>
        internal static AnimationClip Parse(string spec)
        {
            string[] parts = spec.Split(':');
            if (parts.Length < 2 || parts.Length > 3 || (parts.Length == 3 && parts[2].Trim() != "loop"))
            {
                throw new System.FormatException("Clip must read name:seconds[:loop]: " + spec);
            }
            return new AnimationClip
            {
                name = parts[0].Trim(),
                length = float.Parse(parts[1], CultureInfo.InvariantCulture),
                loop = parts.Length == 3
            };
        }
    }
}
