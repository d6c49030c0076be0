// Stand-in for Spine.Unity.SkeletonAnimation: a skeleton with an AnimationState that each frame advances.
namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        public bool loop;

        private AnimationState m_State;

        public AnimationState state
        {
            get
            {
                if (m_State == null)
                {
                    m_State = new AnimationState(Skeleton.Data);
                }
                return m_State;
            }
        }

        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        protected virtual void Update()
        {
            Update(UnityEngine.Time.deltaTime);
        }

        /// <summary>
        /// This only advances the state's time, whereas spine-unity's Update also applies the
        /// animation to the skeleton's bones.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_State != null)
            {
                m_State.Update(deltaTime * timeScale);
            }
        }
    }
}
