// Stand-in part of the Unity engine's player loop: advances the Animation and Animator clocks by
// the frame's game time while their component is enabled and their object active in the scene.
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IFrameClocked
    {
        void Advance(float deltaTime);
    }

    internal static class MediaClock
    {
        private static readonly List<Behaviour> s_tracked = new List<Behaviour>();

        static MediaClock()
        {
            EngineLoop.BeforeFrame += Tick;
        }

        internal static void Track(Behaviour behaviour)
        {
            if (!s_tracked.Contains(behaviour))
            {
                s_tracked.Add(behaviour);
            }
        }

        private static void Tick()
        {
            for (int i = s_tracked.Count - 1; i >= 0; i--)
            {
                Behaviour behaviour = s_tracked[i];
                if (behaviour == null)
                {
                    s_tracked.RemoveAt(i);
                }
                else if (behaviour.isActiveAndEnabled && !behaviour.gameObject.isAsset)
                {
                    ((IFrameClocked)behaviour).Advance(Time.deltaTime);
                }
            }
        }
    }
}
