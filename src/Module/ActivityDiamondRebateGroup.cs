/*
 * A diamond rebate activity panel that shows the total saved, the description, the remaining time
 * and a button that opens the pay panel, plus a looping list of day rows. The list holds cost rows
 * for days 1 to addLastDay, followed by one return row per entry of returnDay. Each cost row shows
 * the two rebate tiers for that day's save and dims the tier the day's rate does not reach. Each
 * return row shows rate times total save as its payout. Panel and rows redraw from the handler's
 * OnActivityDataChange event, and the time label also updates on a per-second tick. LabelColorUtil
 * supplies the dimming helper used by the rows.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityDiamondRebateGroup: IGameHotFixActivityPanelInterface
    {
        public HotfixCurrencyLoopScrollView _daySv;
        public UILabel _curNumLabel;
        public UILabel _desLabel;
        public UILabel _timeLabel;
        public GameObject _goBtn;

        public override void ActivityListInfoToReset()
        {
        }

        /// <summary>
        /// Builds the loop scroll view on "ScrollView", reusing the existing grid's cell size and
        /// maxPerLine, with the row template taken from the PrefabMount entry
        /// "ActivityDiamondRebateItem".
        /// </summary>
        public override void Awake()
        {
            _goBtn = transform.Find("GoBtn").gameObject;
            _curNumLabel = transform.Find("Label/curLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("ScrollViewDes/Label").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            UIGrid grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _daySv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject go = transform.GetComponent<PrefabMount>().GetGameObject("ActivityDiamondRebateItem");
            _daySv.ConfigScrollView(go, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, false);
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// Uses activityInfo from the base type and does nothing while it is null.
        /// </summary>
        public void RefreshUI()
        {
            if (activityInfo != null)
            {
                _curNumLabel.text = HotfixActivityManager.activityDiamondRebateHandler.GetAllSave(activityInfo.id).ToString();
                _desLabel.text = activityInfo.definition.des;
                ActivityDiamondRebateDefintion def = activityInfo.definition.childList[0] as ActivityDiamondRebateDefintion;
                // Counts days since the start, rounded up: 1.2 elapsed days gives 2, 0.1 gives 1,
                // and exactly 0 gives 0.
                int currentDay = (int)Math.Ceiling((TimeManager.GetServerLocalDateTime() - activityInfo.startTime).TotalDays);
                // The button stays visible while step is below the last payNum threshold and the
                // day is within addLastDay. For example, payNum {100,500,1000}, step 600, day 3
                // and addLastDay 7 show it, while step 1000 or day 8 hides it.
                if (activityInfo.step < def.payNum[def.payNum.Length - 1] && currentDay <= def.addLastDay)
                {
                    _goBtn.gameObject.SetActive(true);
                }
                else
                {
                    _goBtn.gameObject.SetActive(false);
                }
                RefreshList(activityInfo);
            }
        }

        

        /// <summary>
        /// OnTime runs first so the time label is filled before the first per-second tick arrives.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            OnTime();
            RefreshUI();
            RefreshList(info);
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="info"></param>
        private void RefreshList(ActivityInfo info)
        {
            // Builds the row data from scratch on each call. With addLastDay 3 and returnDay
            // {5,7}, the list holds five rows: cost days 1, 2 and 3, then return days 5 and 7.
            List<HotfixCurrencyLoopBaseInfo> loopBaseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            List<ActivityDiamondRebateItemInfo> list = new List<ActivityDiamondRebateItemInfo>();
            ActivityDiamondRebateDefintion def = info.definition.childList[0] as ActivityDiamondRebateDefintion;
            // Runs from 1 to addLastDay inclusive, so an addLastDay of 0 produces no cost rows.
            for (int i = 1; i < def.addLastDay + 1; i++)
            {
                HotfixCurrencyLoopBaseInfo loopBaseInfo = new HotfixCurrencyLoopBaseInfo();
                loopBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                loopBaseInfos.Add(loopBaseInfo);
                ActivityDiamondRebateItemInfo itemInfo = new ActivityDiamondRebateItemInfo();
                itemInfo.activityInfo = activityInfo;
                itemInfo.day = (uint)i;
                itemInfo.isCost = true;
                list.Add(itemInfo);
                // ActivityDiamondRebateItem.Init reads the row data back from the "info" key, so
                // the two must stay in step.
                loopBaseInfo.hotfixExtendedDict["info"] = itemInfo;

            }

            for (int i = 0; i < def.returnDay.Length; i++)
            {
                HotfixCurrencyLoopBaseInfo loopBaseInfo = new HotfixCurrencyLoopBaseInfo();
                loopBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                loopBaseInfos.Add(loopBaseInfo);
                ActivityDiamondRebateItemInfo itemInfo = new ActivityDiamondRebateItemInfo();
                itemInfo.activityInfo = activityInfo;
                itemInfo.day = def.returnDay[i];
                itemInfo.isCost = false;
                list.Add(itemInfo);
                loopBaseInfo.hotfixExtendedDict["info"] = itemInfo;
            }
           
            _daySv.Init(loopBaseInfos, -1, false);
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Detaches the per-second tick, the data-change handler and the click handler attached in
        /// OnEnable.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(OnTime);
            HotfixActivityManager.activityDiamondRebateHandler.OnActivityDataChange -= OnChange;
            UIEventListener.Get(_goBtn).onClick -= OnClickGotoBtn;
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(OnTime);
            HotfixActivityManager.activityDiamondRebateHandler.OnActivityDataChange += OnChange;
            UIEventListener.Get(_goBtn).onClick += OnClickGotoBtn;
        }

        public override void Start()
        {
        }

        private void OnClickGotoBtn(GameObject go)
        {
            UIManager.ShowModule("PayPanel", (byte)1);
        }

        /// <summary>
        /// Called every second through Tick once enabled, and once directly from Init.
        /// </summary>
        public void OnTime()
        {
            string des = string.Empty;
            ActivityManager.GetActivityTimeDes(out des, activityInfo, true);
            _timeLabel.text = des;
        }

        /// <summary>
        /// Both event arguments are ignored, so any data change redraws the whole panel.
        /// </summary>
        private void OnChange(uint arg1, uint arg2)
        {
            RefreshUI();
        }
    }

    /// <summary>
    /// isCost is true for the deposit-day rows built first and false for the rebate-return rows.
    /// </summary>
    public class ActivityDiamondRebateItemInfo
    {
        public uint day;

        public bool isCost;//消耗 充值

        public ActivityInfo activityInfo;
    }

    public class ActivityDiamondRebateItem : IGameHotFixLoopItemInterface
    {
        private Transform transform => gameObject.transform;

        private ActivityDiamondRebateItemInfo _info;

        public UILabel dayLabel;

        public Transform costNode;

        public UILabel costLabel1;
        public UILabel des1;
        public UILabel costLabel2;
        public UILabel des2;

        public Transform getNode;

        public UILabel getLabel1;
        public UILabel getDesLabel;

        /// <summary>
        /// The "Add" node holds the two cost tiers and the "Get" node holds the payout; RefreshUI
        /// shows exactly one of them.
        /// </summary>
        public override void Awake()
        {
            dayLabel = transform.Find("dayLabel").GetComponent<UILabel>();
            costNode = transform.Find("Add");
            costLabel1 = costNode.Find("costNum1").GetComponent<UILabel>();
            des1 = costNode.Find("costNum1/desLabel1").GetComponent<UILabel>();
            costLabel2 = costNode.Find("costNum2").GetComponent<UILabel>();
            des2 = costNode.Find("costNum2/desLabel2").GetComponent<UILabel>();

            getNode = transform.Find("Get");
            getLabel1 = getNode.Find("getNum1").GetComponent<UILabel>();
            getDesLabel = getNode.Find("getNum1/desLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Expects a HotfixCurrencyLoopBaseInfo holding an "info" entry. Any other object makes the
        /// as-cast return null, and the next line then throws.
        /// </summary>
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            _info = info.hotfixExtendedDict["info"] as ActivityDiamondRebateItemInfo;
        }

        public override void RefreshUI()
        {
            if (_info != null)
            {
                int currentDay = (int)Math.Ceiling((TimeManager.GetServerLocalDateTime() - _info.activityInfo.startTime).TotalDays);
                dayLabel.text = string.Format(LangDefined.GetText("第{0}天"), _info.day);

                ActivityDiamondRebateDefintion def = _info.activityInfo.definition.childList[0] as ActivityDiamondRebateDefintion;
                if (_info.isCost)
                {
                    costNode.gameObject.SetActive(true);
                    getNode.gameObject.SetActive(false);

                    // Both tiers are floored products of the day's save. A save of 1000 with
                    // rebate {0.1,0.2} shows 100 and 200.
                    long dayMaxNum1 = HotfixActivityManager.activityDiamondRebateHandler.GetDaySave(_info.activityInfo.id, _info.day);
                    float rate = HotfixActivityManager.activityDiamondRebateHandler.GetDaySaveRate(_info.activityInfo.id, _info.day);
                    if (def.rebate != null && def.rebate.Length > 1)
                    {
                        costLabel1.text = Math.Floor(dayMaxNum1 * def.rebate[0]).ToString();
                        costLabel2.text = Math.Floor(dayMaxNum1 * def.rebate[1]).ToString();

                        // The midpoint of the two rates picks the tier. With rebate {0.1,0.2}, a
                        // rate of 0.18 exceeds 0.15, so tier 1 is dimmed and tier 2 is lit; a rate
                        // of exactly 0.15 lights tier 1. With fewer than two rebate entries, the
                        // labels are left unchanged.
                        if (rate > (def.rebate[1] + def.rebate[0])/2f)
                        {
                            costLabel1.SetGray2(true);
                            des1.SetGray2(true);
                            costLabel2.SetGray2(false);
                            des2.SetGray2(false);
                        }
                        else
                        {
                            costLabel1.SetGray2(false);
                            des1.SetGray2(false);
                            costLabel2.SetGray2(true);
                            des2.SetGray2(true);
                        }
                    }
                }
                else
                {
                    long returnNum = HotfixActivityManager.activityDiamondRebateHandler.GetDayRebate(_info.activityInfo.id, _info.day);
                    float rate = 0;
                    // returnRebate is read at the same index as the matching returnDay, so the two
                    // arrays must line up. If the day matches no entry, the rate stays 0 and the
                    // payout shows 0.
                    for (int i = 0; i < def.returnDay.Length; i++)
                    {
                        if (def.returnDay[i] == _info.day)
                        {
                            rate = def.returnRebate[i];
                            break;
                        }
                    }
                    // The payout is the floored rate times the total save: a rate of 0.05 on 2000
                    // gives 100.
                    uint num = (uint)Math.Floor(rate * HotfixActivityManager.activityDiamondRebateHandler.GetAllSave(_info.activityInfo.id));
                    // A non-negative rebate value from the handler shows the claimed text
                    // undimmed; a negative one shows the waiting text dimmed.
                    if (returnNum >= 0)
                    {
                        getDesLabel.text = LangDefined.GetText("已领取奖金");
                        getDesLabel.SetGray2(false);
                        getLabel1.SetGray2(false);
                        getLabel1.text = num.ToString();
                    }
                    else
                    {
                        getDesLabel.text = LangDefined.GetText("等待领取奖金");
                        getDesLabel.SetGray2(true);
                        getLabel1.SetGray2(true);
                        getLabel1.text = num.ToString();
                    }

                    costNode.gameObject.SetActive(false);
                    getNode.gameObject.SetActive(true);
                }
                

            }
           
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            HotfixActivityManager.activityDiamondRebateHandler.OnActivityDataChange -= OnDataChange;
        }

        public override void OnEnable()
        {
            HotfixActivityManager.activityDiamondRebateHandler.OnActivityDataChange += OnDataChange;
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

        /// <summary>
        /// Filters on both activity id and day, so only the row for the changed day redraws.
        /// </summary>
        private void OnDataChange(uint activityId, uint day)
        {
            if (_info != null && _info.activityInfo.id == activityId && _info.day == day)
            {
                RefreshUI();
            }
        }
    }

    public static class LabelColorUtil
    {
        /// <summary>
        /// Dimming applies SetGray and then a fixed grey colour with 0.8 alpha. Undimming clears
        /// SetGray, keeps the label's current RGB and only restores alpha to 1.
        /// </summary>
        public static void SetGray2(this UILabel label, bool isGray)
        {
            if (isGray)
            {
                label.SetGray(isGray);
                label.color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
            }
            else
            {
                label.SetGray(false);
                label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
            }
            
        }
    }
}
