/*
 * Replaces the step count of a collection quest that follows wish-pool draws. Each award event for
 * the pool type the quest tracks adds one step per drawn entry flagged achieve. An entry carrying
 * an activity boost marker adds the boost factor instead, and the total is added to the quest's
 * current step.
 */
using wxb;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using System.Collections.Generic;

using Dalnoro.Enums;
using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix
{
    /// <summary>
    ///     收藏＊＊＊任务进度
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(TreviFountainsFlagQuestProcess))]
    public class HotTreviFountainsFlagQuestProcess
    {
        [ReplaceFunction]
        private static void OnGetAwardGridCompelete(TreviFountainsFlagQuestProcess process, TreviFountainType type, uint timse, List<TreviGroupDefinition> list)
        {
            var _type = (TreviFountainType)process.GetPrivateField("_type");

            // Events for other pool types, or with no list, leave the quest unchanged.
            if (list is object && _type == type)
            {
                int currentStep = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    TreviGroupDefinition info=list[i];
                    if (info.achieve)
                    {
                        int upadd = 1;

                        if (info.passHotData.ContainsKey("ActivityId"))
                        {
                            ActivityTreviFountainUpDefinition upInfo = HotfixActivityManager.activityTreviFountainUpHandler.GetDefinition(type, info.grid);
                            if (upInfo is object)
                            {
                                // The boost factor is cast to int, which drops any fraction.
                                // Example: three achieve entries, one boosted with add 2.0, give 1
                                // + 1 + 2 = 4 steps.
                                upadd =(int)upInfo.add;
                            }
                        }

                        currentStep += upadd;
                    }
                }

                // The quest is updated only when at least one step was earned.
                if (currentStep != 0)
                {
                    process.SetProcessComplete(process.Info.CurrentStep + currentStep);
                }
            }
        }
    }
}
