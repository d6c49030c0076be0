// Stand-in for the client's UnitAnimatorHandler: a plain class; its patched methods have plain bodies.
using Spine.Unity;

namespace Dalnoro.App.Unit
{
    public class UnitAnimatorHandler
    {
        // The name of the animation the unit plays.
        private string _animName;

        private void SetAnimName(string name)
        {
            _animName = name;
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
