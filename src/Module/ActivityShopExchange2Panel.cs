/*
 * Drives a reward-exchange panel where the player picks how many times to exchange with a
 * BatchCounter and slider. Init takes an ActivityShopDefinition, loads its ActivityInfo and
 * remaining exchange count, works out from held items or equipment how many exchanges are
 * affordable, sets the counter range and cost labels, then RefreshUI grays the pay button and
 * draws the reward icons. While the panel is enabled, OnUpdate runs every frame through Tick and,
 * when the counter flags a change, syncs the slider and total-cost label. OnBuyClick checks the
 * activity's open state, affordability and the limit before requesting the award with the chosen
 * count and hiding the panel. Init must run before enabling, since the handlers read _shopDef and
 * _activityInfo.
 */
using System;
using System.Collections.Generic;

using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.UI;

using UnityEngine;

using Qingame.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// 商店兑换界面 （有步进选择的）
    /// </summary>
    public class ActivityShopExchange2Panel : IGameHotFixPanelInterface
    {
        private UILabel costSingleLabel;
        private UILabel costAllLabel;
        private ItemIconLoad _costIcon2;
        /// <summary>
        /// Both cost icons show the first cost entry's id, next to the single and the total cost.
        /// </summary>
        private ItemIconLoad _costIcon;

        private UISprite _buyButton;
        private UIGrid _commodityGrid;
        private UIScrollView _commoditySv;
        /// <summary>
        /// Pool of reward icons; it grows to the largest reward list seen and is never shrunk.
        /// </summary>
        private ListCache<CommonIcon> _commodityList;

        private ActivityShopDefinition _shopDef;
        private ActivityInfo _activityInfo;
        private bool _isLimit;
        /// <summary>
        /// Remaining exchange count from ActivityManager; buying checks it only when _isLimit is
        /// set.
        /// </summary>
        private int _limitExchangeNum;
        /// <summary>
        /// Smallest affordable count across item and equipment cost entries, or -1 when there are
        /// none.
        /// </summary>
        private int _canExchangeNum;
        private BatchCounter _counter;
        private UISlider _slider;

        public override void Awake()
        {
            // 兑换物品
            _commodityList = new ListCache<CommonIcon>(null);

            _buyButton = transform.Find("PayBtn").GetComponent<UISprite>();
            // 奖励预览
            _commoditySv = transform.Find("CommodityScrollView").GetComponent<UIScrollView>();
            _commodityGrid = transform.Find("CommodityScrollView/Grid").GetComponent<UIGrid>();
            _counter = transform.Find("Grid/BatchCounter").gameObject.AddComponent<BatchCounter>();
            _slider = transform.Find("Grid/BatchCounter/CountSliderBar").GetComponent<UISlider>();
            costSingleLabel = transform.Find("Grid/PrizeLabel").GetComponent<UILabel>();
            costAllLabel = transform.Find("Grid/TotalLabel").GetComponent<UILabel>();
            _costIcon = costSingleLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _costIcon2 = costAllLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            maskClickClose = true;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be an ActivityShopDefinition; anything else leaves _shopDef null and the
            // next line throws.
            _shopDef = obj as ActivityShopDefinition;
            _activityInfo = ActivityManager.GetActivityInfo(_shopDef.id);
            _isLimit = false;
            _limitExchangeNum = ActivityManager.GetAwardLeftTimes(_activityInfo, _shopDef, out _isLimit);
            GetCanExchangeNum();
            // 消耗设置
            long useCount = 0;
            // Only the first cost entry drives the labels and the counter maximum.
            if (_shopDef.costList != null && _shopDef.costList.list != null && _shopDef.costList.list.Count > 0)
            {
                AwardInfoDefinition cost = _shopDef.costList.list[0];
                costSingleLabel.text = cost.count.ToString();
                _costIcon.Init(cost.id);
                _costIcon2.Init(cost.id);
                // Only types 5 and 6 are counted; any other type leaves useCount at 0 and so caps
                // the counter at 0.
                if (cost.type == 5)
                {
                    useCount = ItemManager.GetItemCount(cost.id);
                }
                else if (cost.type == 6)
                {
                    useCount = EquipManager.GetEquipCount(cost.id);
                }
                // The total label uses CurrentValue as it stands before the reset to 1 below.
                costAllLabel.text = TextUtil.GetLinkStr(useCount, cost.count * _counter.CurrentValue, true);
                if (cost.count != 0)
                {
                    // Turns the held amount into affordable exchanges by integer division: holding
                    // 25 at 10 each gives 2. A cost of 0 leaves the raw held amount.
                    useCount /= cost.count;
                }
            }
            // 数量步进设置
            _counter.minCount = 1;
            // The upper bound is the smaller of remaining exchanges and affordable exchanges, for
            // example min(5, 2) = 2.
            _counter.maxCount = (int)Mathf.Min(_limitExchangeNum, useCount);
            _slider.value = _counter.CurrentValue / (float)_counter.maxCount;
            _counter.CurrentValue = 1;
            RefreshUI();
        }

        private void OnUpdate()
        {
            // isFresh is polled each frame and cleared, so the labels update once per counter
            // change.
            if (_counter.isFresh)
            {
                _slider.value = _counter.CurrentValue / (float)_counter.maxCount;
                _counter.isFresh = false;
                if (_shopDef.costList != null && _shopDef.costList.list != null && _shopDef.costList.list.Count > 0)
                {
                    AwardInfoDefinition cost = _shopDef.costList.list[0];
                    // Holdings are read again on each change, so the total label reflects current
                    // inventory.
                    long useCount = 0;
                    if (cost.type == 5)
                    {
                        useCount = ItemManager.GetItemCount(cost.id);
                    }
                    else if (cost.type == 6)
                    {
                        useCount = EquipManager.GetEquipCount(cost.id);
                    }
                    costAllLabel.text = TextUtil.GetLinkStr(useCount, cost.count * _counter.CurrentValue, true);
                }
            }
        }

        /// <summary>
        /// Takes the minimum of held / cost over all type 5 and 6 entries. Needing 10 of one item
        /// while holding 35 gives 3, and 4 of another while holding 8 gives 2, so the result is 2.
        /// The -1 start marks that nothing has been counted yet.
        /// </summary>
        private void GetCanExchangeNum()
        {
            _canExchangeNum = -1;

            List<AwardInfoDefinition> costList = _shopDef.costList.list;
            for (int i = 0; i < costList.Count; i++)
            {
                AwardInfoDefinition cost = costList[i];
                if (cost.type == 5)
                {
                    int count = (int)(ItemManager.GetItemCount(cost.id) / cost.count);
                    if (count < _canExchangeNum || _canExchangeNum < 0)
                    {
                        _canExchangeNum = count;
                    }
                }
                else if (cost.type == 6)
                {
                    int count = EquipManager.GetEquipCount(cost.id) / cost.count;
                    if (count < _canExchangeNum || _canExchangeNum < 0)
                    {
                        _canExchangeNum = count;
                    }
                }
            }
        }

        private void RefreshUI()
        {
            ShowTimes();
            RefreshList();
            RefreshCommodityList();
        }

        private void ShowTimes()
        {
            if (_isLimit)
            {
                // Grayed only when limited and no exchanges remain; unlimited shops never gray the
                // button.
                _buyButton.SetGray((_limitExchangeNum <= 0));
            }
            else
            {
                _buyButton.SetGray(false);
            }
        }

        private void RefreshList()
        {
        }

        private void RefreshCommodityList()
        {
            // All grid children are hidden first, so pooled icons beyond this reward list stay
            // hidden.
            NGUITools.SetActiveChildren(_commodityGrid.gameObject, false);
            if (_shopDef.getList != null)
            {
                int realCount = 0;
                List<AwardInfoDefinition> prizeList = _shopDef.getList.list;
                for (int i = 0; i < prizeList.Count; i++)
                {
                    AwardInfoDefinition award = prizeList[i];
                    if (realCount >= _commodityList.Count)
                    {
                        CommonIcon icon = AssetManager.AddUIComponent<CommonIcon>(_commodityGrid.gameObject);
                        _commodityList.Add(icon);
                    }
                    CommonIcon commonIcon = _commodityList[realCount];
                    commonIcon.AddComponent<UIDragScrollView>();
                    commonIcon.isTrigger = true;
                    commonIcon.SetSize(90, 90, false);
                    commonIcon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(commonIcon, award.id, award.type, award.count, false, commonIcon.gameObject, Enums.TipsTriggerType.FromBagCanSell, 2);
                    commonIcon.SetGetNum(award.count);
                    realCount++;
                }
                // Rows at least as wide as the view are left-aligned so scrolling starts at the
                // first icon; narrower rows are centred. For example, 4 cells of 100 against a 500
                // view are centred.
                if (realCount * _commodityGrid.cellWidth >= _commoditySv.GetComponent<UIPanel>().GetViewSize().x)
                {
                    _commodityGrid.pivot = UIWidget.Pivot.TopLeft;
                    _commoditySv.contentPivot = UIWidget.Pivot.TopLeft;
                }
                else
                {
                    _commodityGrid.pivot = UIWidget.Pivot.Top;
                    _commoditySv.contentPivot = UIWidget.Pivot.Top;
                }
                // The grid is laid out before the scroll view resets, so the reset sees the new
                // bounds.
                _commodityGrid.Reposition();
                _commoditySv.ResetPosition();
            }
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

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton.gameObject).onClick += OnBuyClick;
            Tick.AddFrameInvoke(OnUpdate);
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buyButton.gameObject).onClick -= OnBuyClick;
            Tick.RemoveFrameInvoke(OnUpdate);
            // The icon pool is notified when the panel is disabled, after the frame callback is
            // removed.
            _commodityList.OnDisable();
        }

        /// <summary>
        /// Limited shops are bounded by both remaining and affordable counts; otherwise only
        /// affordability counts.
        /// </summary>
        private int GetMaxExchangeNum()
        {
            if (_isLimit)
            {
                return Math.Min(_limitExchangeNum, _canExchangeNum);
            }
            else
            {
                return _canExchangeNum;
            }
        }

        private void OnBuyClick(GameObject go)
        {
            if (_activityInfo == null || _shopDef == null)
            {
                return;
            }
            if (ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }

            // Checks run in order: open state, a positive count, affordability, then the limit.
            int num = _counter.CurrentValue;
            if (num <= 0)
            {
                return;
            }
            // Compared against the affordability computed in Init, not recalculated at click time.
            if (num > _canExchangeNum)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换更多"));
                return;
            }
            if (_isLimit && num > _limitExchangeNum)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"));
                return;
            }
            // Sends the chosen count with a null third argument, then hides the panel right after
            // the request.
            ActivityManager.ReqGetActivityAward(_shopDef.id, _shopDef.subId, null, num);
            UIManager.HideModule("ActivityShopExchange2Panel", true);
        }
    }
}
