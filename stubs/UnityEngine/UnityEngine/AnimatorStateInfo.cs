// Stand-in for UnityEngine.AnimatorStateInfo: what an Animator reports of the state it is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            m_Name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; }

        public float length { get; }

        public bool IsName(string name)
        {
            return m_Name != null && m_Name == name;
        }
    }
}
