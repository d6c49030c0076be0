// Stand-in for the client's HeroGetUnit: holds the fields the hot-fix reads.
// Left empty: Idle, Skill (animation).
using Spine.Unity;
using UnityEngine;

namespace Dalnoro.App.Property
{
    public class HeroGetUnit : MonoBehaviour
    {
        public SkeletonAnimation animator;
        public void Idle()
        { }
        // Takes the hero model's skeleton under it.
        public void Initialize()
        {
            animator = GetComponentInChildren<SkeletonAnimation>();
        }
        public void Skill(object skillId, object skinId)
        { }
    }
}
