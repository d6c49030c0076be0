// Stand-in for the client's AnimationUtil: tells whether a skeleton holds a named animation.
using Spine.Unity;

public static class AnimationUtil
{
    public static bool IsHasAnim(SkeletonAnimation animation, string name)
    {
        if (animation == null || animation.skeleton == null || animation.skeleton.Data == null)
        {
            return false;
        }
        return animation.skeleton.Data.FindAnimation(name) != null;
    }
}
