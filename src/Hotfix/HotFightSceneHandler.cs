/*
 * Hooks into fight scene playback. StartInfoList tears down hero faerie state once after the
 * hooked start, guarded by the HotFightHeroMobile.isFaeries flag. CreatePaly intercepts skills
 * with no melee entries: when one removes a resurrection buff, it plays a hit and effect on the
 * unit and holds the skill in the wait-start state through the static skillInfo. It also stretches
 * the scene delay to fit the hit animation. The hold is released one frame later by
 * CoroutineInvoke, or earlier by the next CreatePaly call. Skills with melee entries go unchanged
 * to the hook.
 */
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using System.Collections.Generic;
using Dalnoro.App.Scene;
using System.Collections;
using Qingame.Utils;
using Dalnoro.App.Effect;
using Qingame;
using Spine;
using Spine.Unity;

namespace Dalnoro.Hotfix 
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightSceneHandler))]
    class HotFightSceneHandler
    {
        /// <summary>
        /// Hook invoked before the faerie cleanup in StartInfoList.
        /// </summary>
        static wxb.Hotfix __Hotfix_StartInfoList;

        /// <summary>
        /// Hook that receives every skill whose meleeList is non-empty.
        /// </summary>
        static wxb.Hotfix __Hotfix_CreatePaly;

        /// <summary>
        /// Skill currently held with isWaitStart set; shared by CreatePaly and CoroutineInvoke, and
        /// null when nothing is held.
        /// </summary>
        public static FightSkillInfo skillInfo;

        [wxb.ReplaceFunction]
        static void StartInfoList(Dalnoro.App.Scene.FightSceneHandler handler)
        {
            // The hook runs first, so the cleanup below acts on the unit list as it stands
            // afterwards.
            __Hotfix_StartInfoList.Invoke(handler);

            if (HotFightHeroMobile.isFaeries)
            {
                List<FightUnitMobile> units = FightUnitManager.list;
                if (units != null)
                {
                    for (int i = 0; i < units.Count; i++)
                    {
                        FightUnitMobile unit = units[i];
                        // Non-hero units and heroes whose gameObject is gone are skipped.
                        if (unit is FightHeroMobile && unit.gameObject != null)
                        {
                            HotFightHeroMobile.ClearFaeries((unit as FightHeroMobile));
                        }
                    }
                }
                // Clearing the flag after the loop makes the cleanup run once per time the flag is
                // set.
                HotFightHeroMobile.isFaeries = false;

                handler.reviveInterval = 0.5f;
            }         
        }

        [wxb.ReplaceFunction]
         static void CreatePaly(FightSceneHandler handler, FightSkillInfo info)
         {
            // Any skill still held from an earlier resurrection is released before the new one is
            // handled, so at most one skill is held at a time.
            if(skillInfo != null)
            {
                skillInfo.isWaitStart = false;
                skillInfo = null;
            }
            // meleeList must be non-null; a single melee entry sends the whole skill to the hook.
            if(info.meleeList.Count == 0)
            {
                bool isResurrection = false;
                if(info.subList != null)
                {
                    // The scan stops at the first removal whose buff, looked up by uid on the
                    // target's buff handler, has definition type 49; failed casts, unknown uids
                    // and other types are skipped.
                    for (int i = 0; i < info.subList.Count; ++i) 
                    {
                        BaseFightInfo skillItemInfo = info.subList[i];
                        if(skillItemInfo.infoType == 22)
                        {
                            //移除buff
                            FightRemoveBuff removeBuff = skillItemInfo as FightRemoveBuff;
                            if(removeBuff != null && removeBuff.unit != null)
                            {
                                BuffFightEffect effect = removeBuff.unit.buffHandler.GetByUid(removeBuff.uid);
                                if(effect != null && effect.buffInfo != null && effect.buffInfo.buffDef != null)
                                {
                                    if(effect.buffInfo.buffDef.type == 49)
                                    {
                                        //移除的buff是复活
                                        isResurrection = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if(isResurrection == true)
                {
                    //只有1个unit
                    info.unit.Hit(false, null);
                    FightEffectManager.PlayNormalEffect(info.unit, 122300, 2/*脚底*/);
                    info.isWaitStart = true;   
                    skillInfo = info;
                    SkeletonAnimation skeletonAnimation = info.unit.animator;
                    Spine.Animation anim = IsHasAnim(skeletonAnimation, "hit");
                    if (anim != null)
                    {
                        // Delay is 80% of the hit animation's length, floored below at 1.5: a 2.5
                        // s hit gives 2.0, and a 1.0 s hit gives 0.8, raised to 1.5.
                        handler.delayInterval = anim.Duration * 0.8f;
                    }
                    // Without a hit animation the previous delayInterval is kept, still subject to
                    // this floor.
                    if (handler.delayInterval < 1.5f)
                    {
                        handler.delayInterval = 1.5f;
                    }

                    // The hold set above lasts one frame unless another CreatePaly call releases
                    // it first.
                    Tick.StartCoroutineInvoke(CoroutineInvoke());
                }
                else
                {
                    // No resurrection and no melee: nothing is played and a fixed 0.5 delay is
                    // used.
                    handler.delayInterval = 0.5f;
                }
            }
            else
            {
                __Hotfix_CreatePaly.Invoke(handler, info);
            } 
        }

        /// <summary>
        /// After one frame it releases whatever skillInfo is held at that moment, which may be a
        /// skill stored after this coroutine started.
        /// </summary>
        static IEnumerator CoroutineInvoke()
        {
            yield return null;
            if(skillInfo != null)
            {
                skillInfo.isWaitStart = false;
                skillInfo = null;
            }
        }

        /// <summary>
        /// Linear search for an exact, case-sensitive name match; returns null when the component,
        /// skeleton or skeleton data is missing or no animation matches.
        /// </summary>
        public static Spine.Animation IsHasAnim(SkeletonAnimation animation, string name)
        {
            if (animation == null || animation.Skeleton == null || animation.Skeleton.Data == null)
            {
                return null;
            }

            foreach (Spine.Animation anim in animation.Skeleton.Data.Animations)
            {
                if(anim.Name == name)
                {
                    return anim;
                }
            }

            return null;
        }
    }
}
