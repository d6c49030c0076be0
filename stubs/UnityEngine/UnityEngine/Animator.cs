// Stand-in for UnityEngine.Animator: has no clips to play; keeps its speed, the state it was told to play and its triggers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private string m_StateName;

        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_StateName = stateName;
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        // No clips are here, so a played state is at its end at once (length 0, normalized time 1).
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_StateName, m_StateName == null ? 0f : 1f, 0f);
        }
    }
}
