// Stand-in for UnityEngine.WaitForSecondsRealtime: a coroutine wait in unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Seconds;
        /// <summary>
        /// Only keepWaiting clears this; unlike Unity, Reset does not restart the wait.
        /// </summary>
        private float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f)
                {
                    m_WaitUntil = Time.realtimeSinceStartup + m_Seconds;
                }
                if (Time.realtimeSinceStartup < m_WaitUntil)
                {
                    return true;
                }
                m_WaitUntil = -1f;
                return false;
            }
        }
    }
}
