// Stand-in for UnityEngine.Animation: legacy clip player (moves nothing); keeps the state of each clip it was told to play.
// Left empty: Sample (drawing: it poses the clip, and nothing moves here).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        private AnimationState m_Playing;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state))
                {
                    state = new AnimationState(name);
                    m_States[name] = state;
                }
                return state;
            }
        }

        // Plays the default clip: the one played last (there is no other default here).
        public bool Play()
        {
            if (m_Playing == null)
            {
                return false;
            }
            m_Playing.time = 0f;
            return true;
        }

        public bool Play(string animation)
        {
            if (string.IsNullOrEmpty(animation))
            {
                return false;
            }
            m_Playing = this[animation];
            m_Playing.time = 0f;
            return true;
        }

        public void Sample()
        {
        }
    }
}
