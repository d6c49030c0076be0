/*
 * Drives one loop-scroll entry of a daily gift-pile activity: a paid reward list, a free reward
 * list, a weekday label, a lock overlay and a buy button with its price. Init takes the definition
 * from the entry data, and RefreshUI fills the views. RefreshAward and RefreshBuyButton read claim
 * state from activityDailyGiftPileHandler and run again on every join, award, payment and push
 * event while the entry is enabled. Buying sends ReqJoinActivity, and the matching join event then
 * calls ChannelManager.PaySend with the award id. A click on the free list requests that award
 * directly.
 */
using System;

using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Util;
using Dalnoro.Channel;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityDayGiftPileItemNew : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Every lookup in Awake resolves through the hosted GameObject's transform.
        /// </summary>
        protected Transform transform => gameObject.transform;

        protected AwardIconList2 _awardGrid;
        protected UIScrollView _awardSv;
        protected AwardIconList2 _freeGrid;
        protected UIScrollView _freeSv;
        protected UILabel desLabel1;
        protected UILabel dayLabel;
        protected Transform lockTr;
        protected GameObject buyBtn;

        protected UILabel _targetCostLabel;

        protected ActivityDailyGiftPileDefinition def;

        public override void Awake()
        {
            _awardGrid = HotfixUIUtil.GetOrAddHotfixItemComponent<AwardIconList2>(transform.Find("ScrollView"));
            _awardSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _awardGrid.InitWithGridName("Grid");

            _freeGrid = HotfixUIUtil.GetOrAddHotfixItemComponent<AwardIconList2>(transform.Find("ScrollViewFree"));
            _freeSv = transform.Find("ScrollViewFree").GetComponent<UIScrollView>();
            _freeGrid.InitWithGridName("Grid");
            desLabel1 = transform.Find("desLabel").GetComponent<UILabel>();
            dayLabel = transform.Find("daylabel").GetComponent<UILabel>();
            lockTr = transform.Find("Lock");
            _targetCostLabel = transform.Find("BuyButton/Label").GetComponent<UILabel>();
            buyBtn = transform.Find("BuyButton").gameObject;
            // Both reward lists get panel order 2 and the lock overlay gets 3, so the lock draws
            // above the icons.
            UIUtil.UpdatePanelOrder(_awardSv.transform.GetComponent<UIPanel>(), 2);
            UIUtil.UpdatePanelOrder(_freeSv.transform.GetComponent<UIPanel>(), 2);
            UIUtil.UpdatePanelOrder(lockTr.transform.GetComponent<UIPanel>(), 3);
        }

        public override void Init(object obj)
        {
            var cacheData = obj as HotfixCurrencyLoopBaseInfo;
            // The entry data must hold the definition under the key def. Anything else leaves def
            // null, and RefreshUI then draws nothing.
            def = cacheData.hotfixExtendedDict["def"] as ActivityDailyGiftPileDefinition;
            _freeGrid.onClickCallback = OnClickFree;
        }
        public override void RefreshUI()
        {
            if (def != null && gameObject.activeInHierarchy)
            {
                // Example: realDay 3 adds 2 days and one second to the activity start time, and
                // that moment's weekday is shown.
                var weekDay = ActivityManager.GetActivityInfo(def.id).startTime.AddDays(def.realDay - 1).AddSeconds(1).DayOfWeek; //天数-1=当天不足1天，+1=显示当天
                var dailyGiftPileData = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(def.id);
                desLabel1.text = def.des;
                dayLabel.text = GetWeekDayStr(weekDay);
                // The lock stays visible while buying is not yet allowed for this definition.
                lockTr.gameObject.SetActive(!dailyGiftPileData.IsAllowGetBuy2(def));
                RefreshAward();
                RefreshBuyButton();
            }
        }
        public void RefreshAward()
        {
            var activityInfo = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(def.id);
            AwardDefinition award = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
            _freeGrid.Init(def.getAwards.list);
            _awardGrid.Init(award.reward);
            // Content wider than its panel is left-aligned so it scrolls from the start; narrower
            // content is centered. Example: 5 rewards at cellWidth 100 need 500, which is over a
            // 400-wide panel, so the pivot is Left.
            if (award.reward.Count * _awardGrid._grid.cellWidth > _awardSv.panel.width)
            {
                _awardSv.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                _awardSv.contentPivot = UIWidget.Pivot.Center;
            }

            if (def.getAwards.list.Count * _freeGrid._grid.cellWidth > _freeSv.panel.width)
            {
                _freeSv.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                _freeSv.contentPivot = UIWidget.Pivot.Center;
            }

            // Free icons are marked once the free part is taken, and paid icons once the award is
            // claimed. ResetPosition then applies the new pivots.
            _freeGrid.SetGet(activityInfo.IsGettedFree2(def.subId));
            _awardGrid.SetGet(activityInfo.HasGetAward(def.subId));
            _awardSv.ResetPosition();
            _freeSv.ResetPosition();
        }
        public void RefreshBuyButton()
        {
            var activityInfo = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(def.id);

            AwardDefinition award = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
            if (award != null)
            {
                // The price text comes from the count of the first cost entry; with no cost, the
                // free text is shown. A missing award definition only logs and leaves the label as
                // it was.
                if (award.cost != null && award.cost.Count > 0)
                {
                    var cost = award.cost[0];
                    var num = cost.count;
                    _targetCostLabel.text = PayDefined.GetInstance().GetPriceDesByNum(num, true);
                }
                else
                {
                    _targetCostLabel.text = LangDefined.GetText("免费");
                }
            }
            else
            {
                Debug.Log("daily gift no award:" + def.awardId);
            }

            // The buy button is hidden once the award is claimed.
            if (!activityInfo.HasGetAward(def.subId))
            {
                buyBtn.SetActive(true);
            }
            else
            {
                buyBtn.SetActive(false);
            }
        }

        private string GetWeekDayStr(DayOfWeek weekDay)
        {
            switch (weekDay)
            {
                case DayOfWeek.Sunday:
                    return LangDefined.GetText("周日");
                case DayOfWeek.Monday:
                    return LangDefined.GetText("周一");
                case DayOfWeek.Tuesday:
                    return LangDefined.GetText("周二");
                case DayOfWeek.Wednesday:
                    return LangDefined.GetText("周三");
                case DayOfWeek.Thursday:
                    return LangDefined.GetText("周四");
                case DayOfWeek.Friday:
                    return LangDefined.GetText("周五");
                case DayOfWeek.Saturday:
                    return LangDefined.GetText("周六");
                // Any other value falls back to the Sunday text.
                default:
                    return LangDefined.GetText("周日");
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
            // These subscriptions pair one-to-one with the removals in OnDisable, so events reach
            // only enabled entries.
            UIEventListener.Get(buyBtn).onClick += OnClickBuy;
            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent += ActivityManager_OnGetActivityAwardEvent;
            HotfixActivityManager.activityDailyGiftPileHandler.OnPayRmb += OnPayRmb;
            HotfixEventUtil.AddEventListener("ActivitDailyGiftPilePush", OnActivityPush);
        }

        public override void OnDisable()
        {
            UIEventListener.Get(buyBtn).onClick -= OnClickBuy;
            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent -= ActivityManager_OnGetActivityAwardEvent;
            HotfixActivityManager.activityDailyGiftPileHandler.OnPayRmb -= OnPayRmb;
            HotfixEventUtil.RemoveEventListener("ActivitDailyGiftPilePush", OnActivityPush);
        }

        /// <summary>
        /// Push, payment and award events all refresh without checking which activity they belong
        /// to.
        /// </summary>
        private void OnActivityPush(object obj)
        {
            RefreshBuyButton();
            RefreshAward();
        }

        private void OnPayRmb(uint arg1, uint arg2)
        {
            RefreshBuyButton();
            RefreshAward();
        }

        private void ActivityManager_OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            RefreshBuyButton();
            RefreshAward();
        }

        /// <summary>
        /// Only a join for this exact id and subId starts the channel payment for the award id, but
        /// every join event refreshes the entry.
        /// </summary>
        private void ActivityManager_OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {
            if (id == def.id)
            {
                var activityInfo = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(def.id);
                if (subId == def.subId)
                {
                    ChannelManager.PaySend(def.awardId);
                }
            }
            RefreshBuyButton();
            RefreshAward();
        }
        /// <summary>
        /// Buying is requested only when it is allowed and not yet claimed. Every other case,
        /// including an award already claimed, shows the unlock-time tip.
        /// </summary>
        private void OnClickBuy(GameObject go)
        {
            var activityInfo = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(def.id);
            if (activityInfo != null)
            {
                if (activityInfo.IsAllowGetBuy2(def) && !activityInfo.HasGetAward(def.subId))
                {
                    ActivityManager.ReqJoinActivity(def.id, def.subId, null, null, false, null);
                    return;
                }
                UIManager.ShowFloatTips("未达到解锁时间");
            }
        }
        /// <summary>
        /// The free reward is requested when it is allowed and not yet taken. A click before it is
        /// allowed shows the tip, and a click after it is taken does nothing.
        /// </summary>
        private void OnClickFree()
        {
            var activityInfo = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(def.id);
            if (activityInfo != null)
            {
                if (activityInfo.IsAllowGetFree2(def.subId) && !activityInfo.IsGettedFree2(def.subId))
                {
                    ActivityManager.ReqGetActivityAward(def.id, def.subId);
                    return;
                }
                if (!activityInfo.IsAllowGetFree2(def.subId))
                {
                    UIManager.ShowFloatTips("未达到解锁时间");
                }
            }
        }
    }
}
