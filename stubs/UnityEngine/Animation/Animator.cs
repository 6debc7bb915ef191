// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity engine, Mecanim): one layer of
// named states that runs by the game clock while the component is enabled and active. A prefab
// gives the states as `Animator states=["Show:1.5", "DownUp:0.6"]` (name:seconds); the first is the
// default state. Parameters are kept; there is no controller, so they move no transition.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour, IFrameClocked
    {
        [SerializeField] private string[] states;
        private Dictionary<string, AnimationClip> m_states;
        private AnimationClip m_current;
        private float m_time;
        private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

        public Animator()
        {
            MediaClock.Track(this);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip state;
            if (!States().TryGetValue(stateName, out state))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
                return;
            }
            m_current = state;
            m_time = normalizedTime * state.length;
        }

        public void SetInteger(string name, int value)
        {
            m_parameters[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            States();
            float length = m_current == null ? 0f : m_current.length;
            return new AnimatorStateInfo(length > 0f ? m_time / length : 0f);
        }

        void IFrameClocked.Advance(float deltaTime)
        {
            States();
            m_time += deltaTime;
        }

        private Dictionary<string, AnimationClip> States()
        {
            if (m_states == null)
            {
                m_states = new Dictionary<string, AnimationClip>();
                foreach (string spec in states ?? new string[0])
                {
                    AnimationClip state = AnimationClip.Parse(spec);
                    m_states[state.name] = state;
                    if (m_current == null)
                    {
                        m_current = state;
                    }
                }
            }
            return m_states;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly float m_normalizedTime;

        internal AnimatorStateInfo(float normalizedTime)
        {
            m_normalizedTime = normalizedTime;
        }

        /// <summary>Time in the state over its length; it passes 1 once the clip has played through.</summary>
        public float normalizedTime
        {
            get { return m_normalizedTime; }
        }
    }
}
