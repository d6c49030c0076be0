// Stand-in for the client's UnitAnimatorHandler: a plain class; its patched methods have plain bodies.
using Spine.Unity;

namespace Dalnoro.App.Unit
{
    public class UnitAnimatorHandler
    {
        private void SetAnimName()
        {
        }

        public SkeletonAnimation animator;

        public void AnimatorPlay(string name, bool loop = false)
        {
            if (animator != null && animator.state != null)
            {
                animator.state.SetAnimation(0, name, loop);
            }
        }
    }
}
