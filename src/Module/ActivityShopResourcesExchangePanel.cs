/*
 * Quantity picker for exchanging one resource for one reward. Init accepts either an ActivityInfo,
 * from whose first shop child it builds an ActivityShopBuyInfo with the first cost, first reward
 * and remaining purchases, or a ready ActivityShopBuyInfo from the caller; any other argument
 * hides the panel. RefreshUI caps the counter at the lower of the remaining limit and what the
 * player can afford, and RefreshCost shows count times unit cost. Confirming a purchase either
 * requests the activity award with the chosen count or, with no activity, hides the panel and
 * hands the count to the info's onCallBack. Award events recompute the remaining limit and redraw
 * everything.
 */
using System;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class ActivityShopResourcesExchangePanel : IGameHotFixPanelInterface
    {
        public static int ExchangeMax = 999;

        private GameObject _buyBtn;
        private UIGrid _grid;
        private BatchCounter _batchCounter;
        private UILabel _limitLabel;
        private UILabel _prizeLabel;
        private UILabel _totalLabel;
        private CommonIcon _awardIcon;
        private ItemIconLoad _costIcon;
        private ItemIconLoad _costIcon2;
        private ActivityInfo activityInfo;
        private ActivityShopBuyInfo _info;
        /// <summary>
        /// Total purchase cap from the definition; 0 when the entry has no cap, which switches the
        /// limit text format.
        /// </summary>
        private int _allLimit;

        public override void Awake()
        {
            _buyBtn = transform.Find("PayBtn").gameObject;
            _grid = transform.Find("Grid").GetComponent<UIGrid>();

            _prizeLabel = _grid.transform.Find("PrizeLabel").GetComponent<UILabel>();
            _limitLabel = _grid.transform.Find("LimitLabel").GetComponent<UILabel>();
            _totalLabel = _grid.transform.Find("TotalLabel").GetComponent<UILabel>();
            _batchCounter = _grid.transform.Find("BatchCounter").AddComponent<BatchCounter>();
            // Zero is allowed on the counter, which is why OnBuyClick rejects a zero count.
            _batchCounter.minCount = 0;

            _costIcon = _prizeLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _costIcon2 = _totalLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();

            _awardIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("AwardItem").gameObject);
            _awardIcon.SetSize(80, 80);
        }

        public override void Init(object obj, bool isResume = false)
        {
            // Reset so an activity from an earlier Init does not carry over into a callback-based
            // call.
            activityInfo = null;
            _allLimit = 0;
            if (obj is ActivityInfo)
            {
                activityInfo = obj as ActivityInfo;
                // A fresh info is built each time, so limit stays null unless the entry is capped.
                _info = new ActivityShopBuyInfo();
                ActivityShopDefinition def = activityInfo.definition.childList[0] as ActivityShopDefinition;
                bool isLimit;
                _allLimit = def.GetIsLimtAndNum(out isLimit);
                if (isLimit)
                {
                    int left = ActivityManager.GetAwardLeftTimes(activityInfo, def, out isLimit);
                    _info.limit = new int?(left);
                }
                // Only the first cost and first reward entries are used; more entries are ignored.
                _info.cost = def.costList.list[0];
                _info.get = def.getList.list[0];
            }
            else if (obj is ActivityShopBuyInfo)
            {
                _info = obj as ActivityShopBuyInfo;
            }

            if (_info != null)
            {
                RefreshUI();
            }
            else
            {
                UIManager.HideModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel);
            }
        }

        private void RefreshUI()
        {
            int max = int.MaxValue;
            bool isLimit = false;
            // With no limit, max stays int.MaxValue, so only affordability caps the counter below.
            if (!object.Equals(_info.limit, null) && _info.limit.HasValue)
            {
                max = _info.limit.Value;
                isLimit = true;
            }
            if (isLimit)
            {
                if (_allLimit != 0)
                {
                    // With a total cap, shows remaining over total, e.g. 3 left of 5 reads "3/5".
                    _limitLabel.text = string.Format(LangDefined.GetText("限购:{0}"), max.ToString() + "/" + _allLimit.ToString());
                }
                else
                {
                    _limitLabel.text = string.Format(LangDefined.GetText("限购:{0}"), max);
                }
            }
            else
            {
                _limitLabel.text = string.Format(LangDefined.GetText("无限购"));
            }

            _prizeLabel.text = _info.cost.count.ToString();
            _costIcon.Init(_info.cost.id);
            _costIcon2.Init(_info.cost.id);
            UIUtil.UpdateIcon(_awardIcon, _info.get.id, _info.get.type, _info.get.count, isShowBetter: true, isTrigger: true, gameObject: _awardIcon.gameObject);
            // Integer division gives whole units affordable, e.g. 250 owned at 60 each gives 4.
            int means = (int)(ItemManager.GetItemCount(_info.cost.id) / _info.cost.count);
            // Counter maximum is the smaller cap, e.g. 3 left and 4 affordable gives 3; with no
            // limit only affordability counts.
            _batchCounter.maxCount = Math.Min(max, means);
            // Every redraw, including after an award event, resets the chosen count to 1.
            _batchCounter.CurrentValue = 1;
            RefreshCost();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void RefreshCost()
        {
            // Total cost shown is count times unit cost, e.g. 3 × 60 = 180.
            _totalLabel.text = (_batchCounter.CurrentValue * _info.cost.count).ToString();
        }

        private void OnBuyClick(GameObject go)
        {
            // With an activity the server is asked for the award; without one the chosen count
            // goes back to the caller.
            if (activityInfo != null)
            {
                ActivityShopDefinition def = activityInfo.definition.childList[0] as ActivityShopDefinition;
                //活动已经关闭
                if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Open)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                    return;
                }

                if (_batchCounter.CurrentValue <= 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("数量不能为0"));
                    return;
                }
                if (ActivityManager.IsGetAwardOver(activityInfo, def))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"));
                    return;
                }
                //消耗检测
                if (ItemManager.GetItemCount(_info.cost.id) < _info.cost.count * _batchCounter.CurrentValue)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(_info.cost.id)));
                    return;
                }

                AlertInfo info = new AlertInfo();
                info.title = LangDefined.GetText("提示");
                info.message = string.Format(LangDefined.GetText("是否确认购买？"));
                // The closure reads the counter when the player confirms, not when the button was
                // clicked.
                info.OnConfirm = delegate (object obj)
                {
                    // PropertyManager.OpenGet is called before the award request is sent.
                    PropertyManager.OpenGet();
                    ActivityManager.ReqGetActivityAward(def.id, def.subId, null, _batchCounter.CurrentValue);
                };
                UIManager.ShowModule("DefaultConfirmAlertPanel", info);
            }
            else
            {
                // The callback path checks only count and affordability; it has no activity state
                // or limit to check.
                if (_batchCounter.CurrentValue <= 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("数量不能为0"));
                    return;
                }
                //消耗检测
                if (ItemManager.GetItemCount(_info.cost.id) < _info.cost.count * _batchCounter.CurrentValue)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(_info.cost.id)));
                    return;
                }

                AlertInfo info = new AlertInfo();
                info.title = LangDefined.GetText("提示");
                info.message = string.Format(LangDefined.GetText("是否确认购买？"));
                info.OnConfirm = delegate (object obj)
                {
                    // The panel is hidden before the callback runs, passing the chosen count and
                    // null.
                    UIManager.HideModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel);
                    if (_info.onCallBack != null)
                    {
                        _info.onCallBack(_batchCounter.CurrentValue, null);
                    }
                };
                UIManager.ShowModule("DefaultConfirmAlertPanel", info);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyBtn).onClick += OnBuyClick;
            _batchCounter.onChangeBack += OnChangeBack;
            ActivityManager.OnGetActivityAwardEvent += ActivityManager_OnGetActivityAwardEvent;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buyBtn).onClick -= OnBuyClick;
            _batchCounter.onChangeBack -= OnChangeBack;
            ActivityManager.OnGetActivityAwardEvent -= ActivityManager_OnGetActivityAwardEvent;
        }

        private void ActivityManager_OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            // Only activity-based panels react; the event arguments are not compared, so any
            // activity award triggers a recount.
            if (activityInfo != null)
            {
                ActivityShopDefinition def = activityInfo.definition.childList[0] as ActivityShopDefinition;
                bool isLimit;
                int left = ActivityManager.GetAwardLeftTimes(activityInfo, def, out isLimit);
                if (isLimit)
                {
                    // When the entry is no longer capped the previous limit value is kept.
                    _info.limit = new int?(left);
                }
                RefreshUI();
            }
        }

        private void OnChangeBack()
        {
            RefreshCost();
        }
    }
}
