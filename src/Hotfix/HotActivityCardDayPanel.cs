/*
 * Replaces methods of ActivityCardDayPanel, the panel for a day-card purchase activity. Several of
 * these replacements run the panel's own body through the matching __Hotfix_ field. Awake reads
 * the grid's cell size before the original runs. Init fills the scroll view from the award
 * definition when the view is empty, and OnClickBuy adds purchase checks before handing over to
 * the original. Refresh runs the original, then writes the remaining days and calls OnTime, which
 * uses GetLeftDay and RefreshTime to show either reward days left or a join countdown. OnDisable
 * returns pooled icons first, and OnClickShow opens an award preview when the activity has exactly
 * one child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Static replacements registered against ActivityCardDayPanel; each takes the panel instance
    /// as its first parameter in place of this.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof (ActivityCardDayPanel))]
    internal class HotActivityCardDayPanel
    {
        /// <summary>
        /// These fields hold the panel's own implementations, and calling Invoke on one runs the
        /// original method body of the same name.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnClickBuy;
        private static wxb.Hotfix __Hotfix_OnTime;
        private static wxb.Hotfix __Hotfix_Refresh;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnClickShow;

        [ReplaceFunction]
        private static void Awake(ActivityCardDayPanel panel)
        {
            // The grid layout is read before the original Awake runs; the 120 by 150 cell and
            // 5-per-line values apply only when no UIGrid is found.
            UIGrid grid = panel.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            float width = 120f;
            float height = 150f;
            int col = 5;
            if (grid != null)
            {
                width = grid.cellWidth;
                height = grid.cellHeight;
                col = grid.maxPerLine;
            }

            __Hotfix_Awake.Invoke(panel);
            // After the original Awake, the _sv scroll view (read through reflection) is
            // reconfigured as a vertical list using the grid's cell size and per-line count.
            var sv = panel.GetPrivateField("_sv") as ActivityCardDaySv;
            sv.ConfigScrollView(sv.itemPrefab, ArrangeDirection.Vertical, width, height, 0.0f, col, true);
        }

        [ReplaceFunction]
        private static void Init(ActivityCardDayPanel source, ActivityInfo info)
        {
            // The original Init runs first; afterwards only the first child definition's awardId
            // is used here.
            __Hotfix_Init.Invoke(source, info);
            var def = info.definition.childList[0] as ActivityCardDayDefinition;
            UILabel immeValueLabel = source.GetPrivateField("_immeValueLabel") as UILabel;
            // An awardId of 0 or an award that AwardDefined does not know leaves the
            // immediate-value label at "0".
            if (def.awardId > 0U)
            {
                var awardDefinition = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
                if (awardDefinition != null)
                {
                    var sv = source.GetPrivateField("_sv") as ActivityCardDaySv;
                    // Items are built only when the scroll view holds none, so repeated Init calls
                    // keep the existing list. Each reward becomes one icon info, and all of them
                    // share one fresh ActivityCardDayDefinition rather than def.
                    if (sv.datasList == null || sv.datasList.Count == 0)
                    {
                        var definition = new ActivityCardDayDefinition();
                        var infoList = new List<ActivityCardDayIconInfo>();
                        for (var index = 0; index < awardDefinition.reward.Count; ++index)
                        {
                            var dayIconInfo = new ActivityCardDayIconInfo();
                            dayIconInfo.def = definition;
                            dayIconInfo.award = awardDefinition.reward[index];
                            infoList.Add(dayIconInfo);
                        }

                        sv.Init(infoList);
                    }

                    // The immediate value is the count of the first reward whose type is 3, or
                    // whose type is 5 with id 2; && binds tighter than ||, so type 3 matches any
                    // id. For example, rewards [type 5 id 1 count 10, type 3 count 40] show 40.
                    var immediateValue = 0;
                    for (var index = 0; index < awardDefinition.reward.Count; ++index)
                        if (awardDefinition.reward[index].type == 3 ||
                            awardDefinition.reward[index].type == 5 && awardDefinition.reward[index].id == 2U)
                        {
                            immediateValue = awardDefinition.reward[index].count;
                            break;
                        }

                    immeValueLabel.text = immediateValue.ToString();
                    return;
                }

                immeValueLabel.text = "0";
                return;
            }

            immeValueLabel.text = "0";
        }

        [ReplaceFunction]
        private static void OnClickBuy(ActivityCardDayPanel source, GameObject go)
        {
            // These pre-checks run only when the activity has child definitions. A positive step
            // means the card is already active, so the purchase stops with a tip.
            if (source.activityInfo != null && source.activityInfo.definition.childList.Count > 0)
            {
                if (source.activityInfo.step > 0L)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已经是激活状态"));
                    return;
                }

                var definition = source.activityInfo.definition.childList[0] as ActivityCardDayDefinition;
                if (definition.awardId > 0U)
                {
                    bool isPool;
                    // When isPool is set and the value from GetAwardIsLimit is at or below the
                    // purchase count from GetTimes, buying stops. For example, 3 against 3 refuses
                    // the purchase, while 3 against 2 lets it continue.
                    var awardIsLimit = AwardManager.GetAwardIsLimit(definition.awardId, out isPool);
                    var times = AwardManager.GetTimes(definition.awardId);
                    if (isPool && awardIsLimit <= times)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                        return;
                    }
                }
            }

            // IsCanJoin is reached through reflection, so the replacement below decides. The
            // refusal tip formats the number of child definitions as its day count.
            if (!(bool) source.CallPrivateMethod("IsCanJoin", new object[0]))
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("距离活动结束不足{0}天,无法购买"),
                    (object) source.activityInfo.definition.childList.Count));
            }
            else
            {
                var definition = source.activityInfo.definition.childList[0] as ActivityCardDayDefinition;
                // A nonzero preAwardId requires the server's local time to be no later than that
                // award's last alter date; any later time refuses the purchase.
                if ((int) definition.preAwardId != 0 && TimeManager.GetServerLocalDateTime() >
                    AwardManager.GetLastAlterDate(definition.preAwardId))
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您不是{0}用户,无法购买"),
                        (object) AwardDefined.GetInstance().GetAwardDefinition(802U).name));
                    return;
                }

                // The original OnClickBuy then runs with _lastPayTime reset to DateTime.MinValue,
                // so it sees no earlier pay time.
                source.SetPrivateField("_lastPayTime", DateTime.MinValue);
                __Hotfix_OnClickBuy.Invoke(source, go);
            }
        }

        /// <summary>
        /// The join check is shared with RefreshTime, so the buy check and the countdown use the
        /// same rule from HotActivityCardDayHandler.
        /// </summary>
        [ReplaceFunction]
        private static bool IsCanJoin(ActivityCardDayPanel source)
        {
            return HotActivityCardDayHandler.IsCanJoin(source.activityInfo);
        }

        [ReplaceFunction]
        private static void OnTime(ActivityCardDayPanel source)
        {
            var activityInfo = source.activityInfo;
            // Nothing updates without activityInfo. When the EndLabel child is visible, the
            // receive sign is hidden and the labels switch: an active card (step > 0) shows reward
            // days left from GetLeftDay, and any other card shows the join countdown.
            if (activityInfo != null)
            {
                var timeLabel = source.GetPrivateField("_timeLabel") as UILabel;
                var endLabel = timeLabel.transform.Find("EndLabel");
                if (endLabel != null && endLabel.gameObject.activeInHierarchy)
                {
                    (source.GetPrivateField("_receiveSign") as GameObject).SetActive(false);
                    if (source.activityInfo.step > 0L)
                    {
                        var leftDay = GetLeftDay(activityInfo);
                        timeLabel.text = string.Format(LangDefined.GetText("{0}天"), leftDay);
                        endLabel.GetComponent<UILabel>().text = LangDefined.GetText("剩余奖励天数:");
                        return;
                    }

                    RefreshTime(activityInfo, timeLabel);
                    endLabel.GetComponent<UILabel>().text = LangDefined.GetText("活动参与时间:");
                    return;
                }

                // Without a visible EndLabel, only the time label is refreshed.
                RefreshTime(activityInfo, timeLabel);
            }
        }

        /// <summary>
        /// Writes the join countdown into the given label. An endTime of MinValue or MaxValue shows
        /// the permanent text, and a closed join window shows the ended text. Any other case
        /// formats the seconds left until LastJoinTime, truncated to whole seconds by the long
        /// cast.
        /// </summary>
        private static void RefreshTime(ActivityInfo activityInfo, UILabel _timeLabel)
        {
            if (HotActivityCardDayHandler.IsCanJoin(activityInfo))
            {
                if (activityInfo.endTime == DateTime.MinValue || activityInfo.endTime == DateTime.MaxValue)
                {
                    _timeLabel.text = LangDefined.GetText("永久");
                    return;
                }

                var leftSeconds = (long) (HotActivityCardDayHandler.LastJoinTime(activityInfo) -
                                 TimeManager.GetServerLocalDateTime()).TotalSeconds;
                _timeLabel.text = TimeUtil.GetFullOffsetString(leftSeconds);
            }
            else
            {
                _timeLabel.text = LangDefined.GetText("已结束");
            }
        }

        [ReplaceFunction]
        private static void Refresh(ActivityCardDayPanel source)
        {
            // The original Refresh runs first, so the activated label, the remaining-days label
            // and the time labels are written after it.
            __Hotfix_Refresh.Invoke(source);
            source.transform.Find("ActivitedLabel").gameObject.SetActive(source.activityInfo.step > 0L);
            (source.GetPrivateField("_receiveLabel") as UILabel).text = string.Format(LangDefined.GetText("剩余{0}天"),
            GetLeftDay(source.activityInfo));
            OnTime(source);
        }

        /// <summary>
        /// Remaining reward days are total days minus step, floored at 0, and an inactive card
        /// (step &lt;= 0) gives 0. Total days default to the child count and are replaced by a
        /// positive totalDay from the first child's passHotData. For example, 5 children, totalDay
        /// "30" and step 12 give 18, and step 35 gives 0.
        /// </summary>
        private static long GetLeftDay(ActivityInfo activityInfo)
        {
            if (activityInfo.step <= 0L)
                return 0;
            var totalDays = activityInfo.definition.childList.Count;
            // Any exception while reading or converting totalDay is swallowed, which keeps the
            // child count as the total.
            try
            {
                string s;
                if ((activityInfo.definition.childList[0] as ActivityCardDayDefinition).passHotData.TryGetValue("totalDay", out s))
                {
                    var totalDay = s.ToInt32();
                    if (totalDay > 0)
                        totalDays = totalDay;
                }
            }
            catch
            {
            }

            var a = totalDays - activityInfo.step;
            if (a < 0L)
                a = 0L;
            return a;
        }

        [ReplaceFunction]
        private static void OnDisable(ActivityCardDayPanel source)
        {
            // Gets or adds the total-value CommonIcon on TotalValueGroup/Icon through the icon
            // cache. The immediate and buy icons are then dropped back to the pool.
            var totalValueIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find("TotalValueGroup/Icon").gameObject, source.GetPrivateField("_totalValueIcon") as CommonIcon);
            var immeIcon = source.GetPrivateField("_immeIcon") as CommonIcon;
            if (immeIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(immeIcon);
                immeIcon = null;
            }

            var buyIcon = source.GetPrivateField("_buyIcon") as CommonIcon;
            if (buyIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(buyIcon);
                buyIcon = null;
            }

            // The fields are written back before the original OnDisable runs, so it works on the
            // values set here rather than on the icons just returned to the pool.
            source.SetPrivateField("_totalValueIcon", totalValueIcon);
            source.SetPrivateField("_immeIcon", totalValueIcon);
            source.SetPrivateField("_buyIcon", totalValueIcon);
            __Hotfix_OnDisable.Invoke(source);
        }

        [ReplaceFunction]
        private static void OnClickShow(ActivityCardDayPanel source, GameObject go)
        {
            // An activity with exactly one child opens AwardPreviewPanel with info built from that
            // child. Any other child count, or missing info or definition, falls back to the
            // original OnClickShow.
            if (source.activityInfo != null && source.activityInfo.definition != null &&
                source.activityInfo.definition.childList.Count == 1)
                UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(source.activityInfo.definition.childList[0]));
            else
                __Hotfix_OnClickShow.Invoke(source, go);
        }

        /// <summary>
        /// Builds a preview that is marked neither claimed nor claimable. A positive totalDay adds
        /// the day count to the description, a present but non-positive one leaves desText unset,
        /// and an absent key uses the plain text. The award list is copied only when the definition
        /// has one.
        /// </summary>
        private static AwardPreviewInfo GetPreviewInfo(BaseChildActivityDefinition baseDef)
        {
            var cardDayDefinition = baseDef as ActivityCardDayDefinition;
            var awardPreviewInfo = new AwardPreviewInfo();
            string s;
            if (cardDayDefinition.passHotData.TryGetValue("totalDay", out s))
            {
                var totalDay = s.ToInt32();
                if (totalDay > 0)
                    awardPreviewInfo.desText = string.Format(LangDefined.GetText("购买后每日可获得\n【持续{0}天】"), totalDay);
            }
            else
            {
                awardPreviewInfo.desText = LangDefined.GetText("购买后每日可获得");
            }

            awardPreviewInfo.hasGetAward = false;
            awardPreviewInfo.canGetAward = false;
            awardPreviewInfo.titleText = LangDefined.GetText("奖励预览");
            if (cardDayDefinition != null && cardDayDefinition.awardList.list != null)
                awardPreviewInfo.list = cardDayDefinition.awardList.list;
            return awardPreviewInfo;
        }
    }
}
