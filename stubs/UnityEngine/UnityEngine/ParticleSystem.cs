// Stand-in for UnityEngine.ParticleSystem: an effect with nothing to emit, so a Play lasts until the next frame.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private int m_PlayFrame = -1;

        public bool isStopped
        {
            get { return m_PlayFrame < 0 || Time.frameCount > m_PlayFrame; }
        }

        public void Play()
        {
            m_PlayFrame = Time.frameCount;
        }

        public void Stop()
        {
            m_PlayFrame = -1;
        }
    }
}
