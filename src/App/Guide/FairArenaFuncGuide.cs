/*
 * Runs the FairArena guide through CommonFuncGuide. The guide counts as passed once the player has
 * any formation or a score above zero. It may start only while the arena is open with at least 180
 * seconds before endTime, heroes are listed, and the first queued step's target is active. Before
 * each advance, GuideInfoIsSkip reads the current step's special marker. When it returns true, the
 * current condition is completed directly, sometimes after the controller's private _index has
 * been moved by reflection past a run of steps with the same marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.App.TimeDate;
using Dalnoro.Module;

namespace Dalnoro.App.Guide
{
    //公平对决新手指引
    public class FairArenaFuncGuide : CommonFuncGuide
    {
        public FairArenaFuncGuide(uint id):base(id)
        {

        }

        public override bool IsCanPass()
        {
            if (FairArenaManager.formations.Count > 0)
                return true;
            if (FairArenaManager.score > 0)
                return true;
            
            return base.IsCanPass();
        }

        public override bool IsCheckCanStart()
        {
            if (!FairArenaManager.IsOpen(false))
                return false;

            DateTime dateTimeNow = TimeManager.GetServerLocalDateTime();
            // The cast truncates toward zero, so a negative remainder or one under 180 seconds
            // blocks the start.
            if((long)(FairArenaManager.endTime - dateTimeNow).TotalSeconds < 180)
                return false;

            if (FairArenaManager.heroList.Count <= 0)
                return false;

            bool isChangeOver = false;
            List<GuideQueueInfo> _list = ClassPrivateTool.GetPrivateField(controller, "_list") as List<GuideQueueInfo>;
            // This guide checks element 0, the first queued step, so any non-empty queue can
            // qualify.
            if (_list.Count > 0)
            {
                GuideQueueInfo info = _list[0];
                if (info != null)
                {
                    if (!string.IsNullOrEmpty(info.pathInfo))
                    {
                        GameObject newObject = GameObject.Find(info.pathInfo);
                        if (newObject != null && newObject.activeInHierarchy)
                        {
                            isChangeOver = true;
                        }
                    }
                }
            }
            if (!isChangeOver)
                return false;

            return base.IsCheckCanStart();
        }

        public override void GoToNextGuide()
        {
            // When a skip applies, OnConditionComplete is called in place of base.GoToNextGuide.
            if (GuideInfoIsSkip())
            {
                OnConditionComplete();
                return;
            }

            base.GoToNextGuide();
        }

        /// <summary>
        /// Only steps with a non-zero special are examined. Any exception counts as a skip and
        /// returns true.
        /// </summary>
        private bool GuideInfoIsSkip()
        {
            try
            {
                if (controller.guideInfo != null && controller.guideInfo.special != 0)
                {
                    GameObject bt = GameObject.Find(controller.guideInfo.pathInfo);
                    // activeSelf reads only the object's own flag and ignores its parents, unlike
                    // the activeInHierarchy test used when starting.
                    if (bt != null && bt.activeSelf)
                    {
                        FightSettingHeroListItem heroSel = bt.GetComponent<FightSettingHeroListItem>();
                        if (heroSel != null && heroSel.isSelect)
                        {
                            return true;
                        }
                    }
                    else if (controller.guideInfo.special == 2)
                    {
                        // Scans from the current index onward. The first step whose special is not
                        // 2 sets _index to that step's indexId minus 1; for example, indexId 7
                        // stores 6.
                        int index = controller.GetCurrentIndex();
                        List<GuideQueueInfo> _list = ClassPrivateTool.GetPrivateField(controller, "_list") as List<GuideQueueInfo>;
                        for (int i = index; i < _list.Count; i++)
                        {
                            GuideQueueInfo queueInfo = _list[i];
                            if (queueInfo.special != 2)
                            {
                                ClassPrivateTool.SetPrivateField(controller, "_index", queueInfo.indexId - 1);
                                break;
                            }
                        }
                        // Returns true even if every remaining step has special 2; in that case
                        // _index is left unchanged.
                        return true;
                    }

                    // Reached when the target is active but not selected, or when it is missing
                    // and special is not 2. With special 3 and a full arena, _index moves past the
                    // run of steps marked 3, in the same way as the branch above.
                    if (controller.guideInfo.special == 3 && FairArenaManager.isFull)
                    {
                        int index = controller.GetCurrentIndex();
                        List<GuideQueueInfo> _list = ClassPrivateTool.GetPrivateField(controller, "_list") as List<GuideQueueInfo>;
                        for (int i = index; i < _list.Count; i++)
                        {
                            GuideQueueInfo queueInfo = _list[i];
                            if (queueInfo.special != 3)
                            {
                                ClassPrivateTool.SetPrivateField(controller, "_index", queueInfo.indexId - 1);
                                break;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}
