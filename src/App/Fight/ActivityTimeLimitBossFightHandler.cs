/*
 * Handles the end of a time-limited boss activity fight, using state that
 * HotfixActivityManager.activityTimeLimitBossHandler keeps between calls. ReqSettle shows the
 * stored battleResultInfoTemp on the result panel, or returns to the main scene when nothing is
 * stored. ChangeSceneJump uses lastFightActivityId to reopen a panel for that activity: the boss
 * main panel, the cycle panel of a CycleMain activity that lists it in relationIds, or the general
 * ActivityPanel. The remaining overrides have empty bodies and don't call base, so none of the
 * base-class code runs for them.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    /// <summary>
    /// 限时BOSS战斗处理
    /// </summary>
    public class ActivityTimeLimitBossFightHandler : FightHotfixHandler
    {
        /// <summary>
        /// A null battleResultInfoTemp means there is no result to show, so the player goes
        /// straight to the main scene instead of the result panel.
        /// </summary>
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (HotfixActivityManager.activityTimeLimitBossHandler.battleResultInfoTemp != null)
            {
                UIManager.ShowModule("AdventureResultPanel", HotfixActivityManager.activityTimeLimitBossHandler.battleResultInfoTemp, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            // An id of zero opens nothing, and so does an id that ActivityManager.GetActivityInfo
            // can't resolve to an info.
            if (HotfixActivityManager.activityTimeLimitBossHandler.lastFightActivityId != 0)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(HotfixActivityManager.activityTimeLimitBossHandler.lastFightActivityId);
                if (info != null)
                {
                    // When unInShowPanel is set, the activity's own panelName decides where to
                    // return; when it isn't, the activity is shown inside ActivityPanel.
                    if (info.definition.unInShowPanel)
                    {
                        if (info.definition.panelName == HotfixUIModuleName.ActivityTimeLimitBossMainPanel)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.ActivityTimeLimitBossMainPanel, info);
                        }
                        else
                        {
                            // Any other panel name is searched for under the CycleMain activities.
                            // The first cycle whose relationIds contains this id opens
                            // ActivityCyclePanel with both infos, and the return ends the search.
                            // If no cycle matches, nothing opens.
                            var cycleList = ActivityManager.GetActivityListByType(HotfixActivityType.CycleMain);
                            if (cycleList != null)
                            {
                                foreach (var cycleInfo in cycleList)
                                {
                                    if (cycleInfo.definition.relationIds != null)
                                    {
                                        for (int i = 0; i < cycleInfo.definition.relationIds.Length; i++)
                                        {
                                            if (cycleInfo.definition.relationIds[i] == info.id)
                                            {
                                                UIManager.ShowModule(HotfixUIModuleName.ActivityCyclePanel, new object[] { cycleInfo, info });
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        UIManager.ShowModule("ActivityPanel", info);
                    }
                }
            }
        }

        /// <summary>
        /// This and the following empty overrides replace the base implementations with no-ops for
        /// this fight.
        /// </summary>
        public override void OnFightSkip()
        {

        }

        public override void ShowSettlementUI(object obj)
        {

        }

        public override void SettlementHandler()
        {
        }

        public override void FightStart(FightLogInfo fightLogInfo)
        {
        }

        public override void OnOver(bool isFinish)
        {
        }
    }
}
