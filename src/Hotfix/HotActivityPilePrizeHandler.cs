/*
 * Takes over two ActivityPilePrizeHandler methods. GetListById returns an activity's pile-prize
 * entries, building them through handler.Initialize on first request for an open activity, and
 * keeps only those matching the current reward sequence. SetTargetPro sends Fostering and
 * Challenge progress to their hotfix handlers and drops Grain-related progress the grain handler
 * rejects. All other progress goes to the hooked method.
 */
using wxb;
using Dalnoro.App.Activity;
using System.Collections.Generic;
using Dalnoro.App.Util;
using Qingame.Utils;
using Dalnoro.Enums;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPilePrizeHandler))]
    class HotActivityPilePrizeHandler
    {
        private static wxb.Hotfix __Hotfix_SetTargetPro;

        [ReplaceFunction]
        private static List<PilePrizeInfo> GetListById(ActivityPilePrizeHandler handler, ActivityInfo activityInfo)
        {
            List<PilePrizeInfo> list = new List<PilePrizeInfo>();
            if (activityInfo == null)
            {
                return list;
            }

            // TryGetValue sets list to null on a miss, so an activity missing from the dictionary
            // and not in the Normal state falls through to the new empty list at the end.
            if (! handler.pilePrizeDict.TryGetValue(activityInfo.id, out list) && ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.Normal)
            {
                handler.Initialize(activityInfo);
                handler.pilePrizeDict.TryGetValue(activityInfo.id, out list);
            }

            if(list != null && list.Count > 0)
            {
                string sequence = ActivityRewardShowUtil.GetSequence(activityInfo).ToString();
                // FindAll builds a new list, so the cached list in pilePrizeDict keeps all its
                // entries.
                list = list.FindAll((PilePrizeInfo x) => ActivityRewardShowUtil.IsEqualSequce(sequence, x.Definition.passHotData));
            }

            return list != null ? list : new List<PilePrizeInfo>();
        }


        [ReplaceFunction]
        public static void SetTargetPro(ActivityPilePrizeHandler handler, uint id, uint subId, long pro)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(id);
            if (info == null)
            {
                return;
            }

            if (info.definition.type == HotfixActivityType.Fostering)
            {
                // Exceptions from these handlers are swallowed, and for these types the hooked
                // method is never reached.
                try
                {
                    HotfixActivityManager.activityFosteringHandler.SetTargetPro(id, subId, pro);
                }
                catch
                {
                }
                return;
            }

            if (info.definition.type == HotfixActivityType.Challenge)
            {
                try
                {
                    HotfixActivityManager.activityChallengeHandler.SetTargetPro(id, subId, pro);
                }
                catch
                {
                }
                return;
            }

            if (info.relationInfo != null)
            {
                ActivityInfo realInfo = info.relationInfo;
                if (realInfo.definition.type == HotfixActivityType.Grain)
                {
                    if (!HotfixActivityManager.activityGrainHandler.IsHotfixAddStep(realInfo))
                    {
                        return;
                    }
                }
            }

            HotActivityPilePrizeHandler.__Hotfix_SetTargetPro.Invoke(handler, id, subId, pro);

        }
    }
}
