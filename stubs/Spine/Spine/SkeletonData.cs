// Stand-in for Spine.SkeletonData: the animations and skins a skeleton can use.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();

        public List<Skin> Skins { get; } = new List<Skin>();

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }

        public Skin FindSkin(string skinName)
        {
            return Skins.Find(s => s.Name == skinName);
        }
    }
}
