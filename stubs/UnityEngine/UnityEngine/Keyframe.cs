// Stand-in for UnityEngine.Keyframe: one key of an AnimationCurve.
namespace UnityEngine
{
    /// <summary>
    /// A time and a value with in and out tangents, zero unless given.
    /// </summary>
    public struct Keyframe
    {
        public float time;
        private float m_Value;
        public float inTangent;
        public float outTangent;

        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public Keyframe(float time, float value)
        {
            this.time = time;
            m_Value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            m_Value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }
}
