/*
 * Restarts the Spine SkeletonAnimation on the same GameObject each time the object is enabled. It
 * replays the configured animation name on track 0 with the component's own loop setting, or
 * clears track 0 when no name is set.
 */
using Spine.Unity;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AutoPlaySpineWhenEnable : Hotfix.IGameHotFixItemInterface
    {
        private SkeletonAnimation _animation;

        public override void Awake()
        {
            _animation = gameObject.GetComponent<SkeletonAnimation>();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
            // Skips everything when Awake found no SkeletonAnimation component.
            if(_animation)
            {
                var loop = _animation.loop;
                var currentAnimationName = _animation.AnimationName;
                if (!string.IsNullOrEmpty(currentAnimationName))
                {
                    _animation.state.SetAnimation(0, currentAnimationName, loop);
                }
                else
                {
                    _animation.state.ClearTrack(0);
                }
            }
        }

        public override void Start()
        {
        }
    }
}
