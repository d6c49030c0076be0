/*
 * Runs the AncientWars guide on top of CommonFuncGuide. IsCanPass lets the guide be skipped when
 * the base class allows it, when formation 58 exists, or when the player has signed in.
 * IsCheckCanStart waits for AncientWarsManager info to be loaded. The feature must also be open
 * with at least 180 seconds left before nextTime, no masking module may be on top, and the second
 * queued step's target must be active. On each advance, GuideInfoIsEnd reads the current step's
 * special marker and may end the whole guide instead of moving on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Fight;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.App.Guide
{
    //远古战场新手指引
    public class AncientWarsFuncGuide : CommonFuncGuide
    {
        public AncientWarsFuncGuide(uint id):base(id)
        {

        }

        public override void Start()
        {
            base.Start();
            UIManager.ShowModule(HotfixUIModuleName.GuideOpenPanel, 544u);
        }

        public override bool IsCanPass()
        {
            if (base.IsCanPass())
                return true;
            if (FightManager.formationHandler.HasFormation(58))
                return true;
            if (AncientWarsManager.signDay > 0)
                return true;

            return false;
        }

        public override bool IsCheckCanStart()
        {
            if (!AncientWarsManager.isGetInfo)
                return false;

            if (!AncientWarsManager.IsOpenTime())
                return false;

            DateTime dateTimeNow = TimeManager.GetServerLocalDateTime();
            // The cast to long truncates toward zero, so 179.9 seconds left becomes 179 and blocks
            // the start. A nextTime already in the past gives a negative value, which also blocks.
            if((long)(AncientWarsManager.nextTime - dateTimeNow).TotalSeconds < 180)
                return false;

            if (UIManager.GetTopMaskModule() != null)
                return false;

            bool isChangeOver = false;
            // Reads the controller's private step queue by reflection and looks at element 1, the
            // second step. A queue of one step or fewer never sets isChangeOver, so the guide
            // cannot start.
            List<GuideQueueInfo> _list = ClassPrivateTool.GetPrivateField(controller, "_list") as List<GuideQueueInfo>;
            if (_list.Count > 1)
            {
                GuideQueueInfo info = _list[1];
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
            // The start waits until that step's object, looked up by path with GameObject.Find, is
            // active in the hierarchy.
            if (!isChangeOver)
                return false;

            return base.IsCheckCanStart();
        }

        public override void GoToNextGuide()
        {
            // When the current step reports an end condition, the whole guide ends rather than
            // moving to the next step.
            if (GuideInfoIsEnd())
            {
                EndGuide();
                return;
            }

            base.GoToNextGuide();
        }

        /// <summary>
        /// Special 1 ends the guide when the step's target is missing or inactive. Special 2 ends
        /// it once the player has signed. Special 3 ends it when the player has not signed, when
        /// the target is missing or inactive, or when the first UIWidget under the target is not
        /// visible. Special 0, or any other value, never ends the guide.
        /// </summary>
        private bool GuideInfoIsEnd()
        {
            try
            {
                if (controller.guideInfo != null && controller.guideInfo.special != 0)
                {
                    if (controller.guideInfo.special == 1)
                    {
                        if (!string.IsNullOrEmpty(controller.guideInfo.pathInfo))
                        {
                            GameObject newObject = GameObject.Find(controller.guideInfo.pathInfo);
                            if (newObject == null || !newObject.activeInHierarchy)
                            {
                                return true;
                            }
                        }
                    }
                    else if (controller.guideInfo.special == 2)
                    {
                        if (AncientWarsManager.signDay > 0)//是否签到
                        {
                            return true;
                        }
                    }
                    else if (controller.guideInfo.special == 3)
                    {
                        if (AncientWarsManager.signDay <= 0)//是否签到
                        {
                            return true;
                        }
                        if (!string.IsNullOrEmpty(controller.guideInfo.pathInfo))
                        {
                            GameObject bt = GameObject.Find(controller.guideInfo.pathInfo);
                            if (bt == null || !bt.activeInHierarchy)
                            {
                                return true;
                            }
                            // GetComponentInChildren checks bt itself before its children and
                            // returns the first UIWidget it finds.
                            UIWidget sp = bt.GetComponentInChildren<UIWidget>();
                            if (sp == null || !sp.isVisible)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Any exception thrown during these checks counts as an end, so GoToNextGuide
                // calls EndGuide.
                return true;
            }
        }
    }
}
