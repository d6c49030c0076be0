/*
 * Returns 1 when a payPrize activity in the Normal open state has at least one child reward that
 * can be claimed now. It returns 0 otherwise, including for unknown ids and other activity types.
 * Single rewards are judged by HotActivityPayPrizeHandler.IsCanGetSingleAndNeedGet.
 */
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Notify;


namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 充值领取活动 进度牌状态
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPayPrizeNotifyHandler))]
    class HotActivityPayPrizeNotifyHandler
    {
        private static wxb.Hotfix __Hotfix_GetCountSingle;

        [ReplaceFunction]
        static int GetCountSingle(ActivityPayPrizeNotifyHandler source, uint id)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(id);
            if (info != null && info.definition.type == "payPrize")/*充值领取活动 过滤帮助*/
            {
                // Any state other than Normal gives 0 before any child is checked.
                if (ActivityManager.GetActivityOpenState(info) != ActivityOpenState.Normal)
                {
                    return 0;
                }

                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    ActivityPayPrizeDefinition definition = info.definition.childList[i] as ActivityPayPrizeDefinition;
                    if (HotActivityPayPrizeDefinitionUtil.IsSingleAndNeedGet(definition))
                    {
                        if (HotActivityPayPrizeHandler.IsCanGetSingleAndNeedGet(info, definition))
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        // A non-single reward counts once info.step has reached its payNum and it
                        // is not fully claimed; for example, step 300 against payNum 300 returns
                        // 1.
                        if (!definition.isSingle && !ActivityManager.IsGetAwardOver(info, definition) && info.step >= definition.payNum)
                        {
                            return 1;
                        }
                    }
                }
            }


            return 0;
        }

    }
}
