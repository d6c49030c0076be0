/*
 * Extends FightSkillShowState.Invoke. It runs the original, reaches the private _owner unit and
 * its _animatorHandler through ClassPrivateTool, and plays a non-looping "preskill" animation.
 * AnimatorPlay does nothing unless the handler, its Spine animator and the named animation all
 * exist.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Unit;
using Dalnoro.App.Utils;
using Spine.Unity;
using Spine;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Guild;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Arena;
using Dalnoro.App.Pet;
using Dalnoro.Hotfix;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightSkillShowState))]
    class HotFightSkillShowState
    {
        private static wxb.Hotfix __Hotfix_Invoke;

        [ReplaceFunction]
        public static void Invoke(FightSkillShowState state, FightBaseStateInfo info)
        {
            __Hotfix_Invoke.Invoke(state, info);
            FightUnitMobile _owner = ClassPrivateTool.GetPrivateField(state, "_owner") as FightUnitMobile;
            // The declaring type is passed because _animatorHandler is looked up as a field of
            // FightUnitMobile.
            UnitAnimatorHandler _animatorHandler = ClassPrivateTool.GetPrivateField(_owner, "_animatorHandler", typeof(FightUnitMobile)) as UnitAnimatorHandler;
            AnimatorPlay(_animatorHandler, "preskill");
        }

        public static void AnimatorPlay(UnitAnimatorHandler animatorHandler, string name, bool loop = false)
        {
            if (animatorHandler != null && animatorHandler.animator != null && AnimationUtil.IsHasAnim(animatorHandler.animator, name))
            {
                // Resetting timeScale to 1 plays the clip at normal speed even if the animator was
                // slowed or paused. SetAnimName is called so the handler's record of the current
                // animation matches what track 0 is about to play.
                animatorHandler.animator.timeScale = 1;
                ClassPrivateTool.CallPrivateMethod(animatorHandler, "SetAnimName", new object[] { name });
                animatorHandler.animator.state.SetAnimation(0, name, loop);
            }
        }
    }
}
