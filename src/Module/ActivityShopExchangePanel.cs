/*
 * Shows one activity-shop exchange. The panel lists the cost entries and the rewarded goods of a
 * shop definition, shows how many exchanges remain, and offers a batch counter with a slider for
 * choosing how many exchanges to make. Awake caches the child widgets and adds the BatchCounter,
 * and Init must come after it: Init loads the definition, works out the limit and affordable
 * counts, sets the counter range and draws the lists. While the panel is enabled, the counter's
 * change callback keeps the slider in step. On a buy click, the chosen count is checked against
 * the activity state, the cost and the limit before the award request is sent and the panel is
 * hidden.
 */
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    #region 活动商店兑换界面
    /// <summary>
    /// 活动商店兑换界面

    /// </summary>
    public class ActivityShopExchangePanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        #region 变量声明
        private global::UILabel _timesLabel;
        private global::UISprite _buyButton;
        private UIGrid _grid;
        private UIGrid _commodityGrid;

        private UIScrollView _uiSv;         // 道具scrollView
        /// <summary>
        /// Pooled cost icons are reused by index on each refresh and grow when a definition has
        /// more entries than icons; unused ones just stay hidden.
        /// </summary>
        private App.Cache.ListCache<App.UI.CommonIcon> _itemList;
        private UIScrollView _commoditySv;  // 商品scrollView
        private App.Cache.ListCache<App.UI.CommonIcon> _commodityList;

        private Defined.ActivityShopDefinition _shopDef;
        private App.Activity.ActivityInfo _activityInfo;        // 单条活动信息
        private bool _isLimit;              // 是否限购 
        private int _limitExchangeNum;      // 限购的次数 
        /// <summary>
        /// This is the minimum over every cost entry, and it stays -1 when the cost list is empty.
        /// </summary>
        private int _canExchangeNum;        // 根据成本可以兑换的次数 最大兑换次数是两者中的最小值 
        private BatchCounter _counter;      // 批量计数

        private global::UISlider _slider;
        #endregion
        #region 方法
        public override void Awake()
        {
            var commodityTrans = transform.Find("Grid");
            _itemList = new App.Cache.ListCache<App.UI.CommonIcon>(null);
            _commodityList = new App.Cache.ListCache<App.UI.CommonIcon>(null);

            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").GetComponent<UISprite>();
            _uiSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _commoditySv = transform.Find("CommodityScrollView").GetComponent<UIScrollView>();
            _commodityGrid = transform.Find("CommodityScrollView/Grid").GetComponent<UIGrid>();

            var counterTrans = transform.Find("CountOperModule").gameObject;
            // The counter is added at runtime, so its min, max and current values mean nothing
            // until Init sets them.
            _counter = counterTrans.AddComponent<BatchCounter>();
            _slider = transform.Find("CountOperModule/CountSliderBar").GetComponent<UISlider>();

            maskClickClose = true;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            _shopDef = obj as Defined.ActivityShopDefinition;
            // The activity is looked up by the shop definition's id, so Init needs a non-null
            // ActivityShopDefinition argument.
            _activityInfo = App.Activity.ActivityManager.GetActivityInfo(_shopDef.id);
            _isLimit = false;
            // The call returns the remaining exchange times and sets _isLimit through its out
            // parameter.
            _limitExchangeNum = App.Activity.ActivityManager.GetAwardLeftTimes(_activityInfo, _shopDef, out _isLimit);
            GetCanExchangeNum();
            //初始化滑动条
            long myResNumber = 0;
            // Only the first cost entry feeds the slider's range. For example, owning 250 of an
            // item that costs 100 per exchange gives 2.
            if (_shopDef.costList != null && _shopDef.costList.list != null && _shopDef.costList.list.Count > 0)
            {
                var costDef = _shopDef.costList.list[0];
                if (costDef.type == (uint)Enums.AwardType.ITEM)
                {
                    myResNumber = App.Property.ItemManager.GetItemCount(costDef.id);
                }
                else if (costDef.type == (uint)Enums.AwardType.EQUIP)
                {
                    myResNumber = App.Property.EquipManager.GetEquipCount(costDef.id);
                }
                // This guards the division; with a count of 0 the raw owned amount is used
                // unchanged.
                if (costDef.count != 0)
                {
                    myResNumber = myResNumber / costDef.count;
                }
            }
            _counter.minCount = 1;
            // The max is the smaller of the remaining limit count and the first cost's affordable
            // count, cast from long. For example, a limit of 5 and 2 affordable gives 2.
            _counter.maxCount = (int)Math.Min(_limitExchangeNum, myResNumber);
            _counter.CurrentValue = 1;
            // The slider is synced here because setting the values above does not go through the
            // change callback yet.
            onChangeBack();
            RefreshUI();
        }
        private void GetCanExchangeNum()
        {
            // -1 means "unset", so the first cost entry always replaces it. After that, only a
            // smaller result wins.
            _canExchangeNum = -1;
            var list = _shopDef.costList.list;
            for (int i = 0; i < list.Count; i++)
            {
                var costDef = list[i];
                if (costDef.type == (uint)Enums.AwardType.ITEM)
                {
                    // 道具 灵符
                    int item = (int)(App.Property.ItemManager.GetItemCount(costDef.id) / costDef.count);
                    // For example, an item with 100 owned at 30 each gives 3, and an equip with 10
                    // owned at 5 each gives 2, so _canExchangeNum ends at 2.
                    if (item < _canExchangeNum || _canExchangeNum < 0)
                    {
                        _canExchangeNum = item;
                    }
                }
                else if (costDef.type == (uint)Enums.AwardType.EQUIP)
                {
                    // 装备碎片 高级装备碎片
                    int equip = (int)App.Property.EquipManager.GetEquipCount(costDef.id) / costDef.count;
                    if (equip < _canExchangeNum || _canExchangeNum < 0)
                    {
                        _canExchangeNum = equip;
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
            // A limited shop shows the remaining count and grays the button at zero. An unlimited
            // shop shows localized text and keeps the button active.
            if (_isLimit)
            {
                _timesLabel.text = _limitExchangeNum.ToString();
                _buyButton.SetGray(_limitExchangeNum <= 0);
            }
            else
            {
                _timesLabel.text = Defined.LangDefined.GetText("无限购");
                _buyButton.SetGray(false);
            }
        }

        private void RefreshList()
        {
            // Every pooled child is deactivated first and only the icons needed below are
            // re-enabled, so icons left over from a longer earlier list stay hidden.
            NGUITools.SetActiveChildren(_grid.gameObject, false);
            if (_shopDef.getList != null)
            {
                var count = 0;
                var list = _shopDef.costList.list;
                for (int i = 0; i < list.Count; i++)
                {
                    var costDef = list[i];
                    App.UI.CommonIcon icon;
                    // When the pool is short, a new icon is taken from the shared icon cache under
                    // the grid.
                    if (count >= _itemList.Count)
                    {
                        var itemGo = App.Cache.GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _itemList.Add(itemGo);
                    }
                    icon = _itemList[count];
                    // Adding a drag-scroll component lets a drag that starts on an icon still move
                    // the scroll view.
                    icon.AddComponent<UIDragScrollView>();
                    icon.isTrigger = true;
                    icon.SetSize(90, 90);
                    icon.gameObject.SetActive(true);
                    App.UI.UIUtil.UpdateIconShow(icon, costDef.id, costDef.type, costDef.count, false, icon.gameObject, Enums.TipsTriggerType.Click, 2);
                    icon.SetGetNum(costDef.count);
                    count++;
                }
                // The grid is repositioned after activation so it lays out the current icons, and
                // the scroll view then resets to its start.
                _grid.Reposition();
                _uiSv.ResetPosition();
            }
        }

        private void RefreshCommodityList()
        {
            NGUITools.SetActiveChildren(_commodityGrid.gameObject, false);

            var itemCount = 0;
            if (_shopDef.getList != null)
            {
                itemCount = 0;
                var list = _shopDef.getList.list;
                for (int i = 0; i < list.Count; i++)
                {
                    var getDef = list[i];
                    App.UI.CommonIcon icon;
                    if (itemCount >= _commodityList.Count)
                    {
                        // Unlike the cost list, the goods pool grows with icons created through
                        // the AssetManager.
                        var itemGo = App.Loader.AssetManager.AddUIComponent<Dalnoro.App.UI.CommonIcon>(_commodityGrid.gameObject);
                        _commodityList.Add(itemGo);
                    }
                    icon = _commodityList[itemCount];
                    icon.AddComponent<UIDragScrollView>();
                    icon.isTrigger = true;
                    icon.SetSize(90, 90);
                    icon.gameObject.SetActive(true);
                    App.UI.UIUtil.UpdateIconShow(icon, getDef.id, getDef.type, getDef.count, false, icon.gameObject, Enums.TipsTriggerType.Click, 2);
                    icon.SetGetNum(getDef.count);
                    itemCount++;
                }
                _commodityGrid.Reposition();
                _commoditySv.ResetPosition();
            }
        }
        public override void OnClose(GameObject button = null) { }
        public override void Start() { }

        public override void OnDestory() { }

        public override void OnEnable()
        {
            // Handlers are added here and removed in OnDisable, so reopening the panel never
            // stacks duplicate handlers.
            UIEventListener.Get(_buyButton.gameObject).onClick += OnBuyClick;
            _counter.onChangeBack += onChangeBack;
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_buyButton.gameObject).onClick -= OnBuyClick;
            _counter.onChangeBack -= onChangeBack;
            _commodityList.OnDisable();
            _itemList.OnDisable();
        }

        private void onChangeBack()
        {
            // The float cast avoids integer division. For example, a current value of 3 with a max
            // of 6 puts the slider at 0.5.
            _slider.value = (float)_counter.CurrentValue / _counter.maxCount;
        }

        // 最大兑换次数 为 剩余限购次数与现在拥有资源兑换次数的最小值 如果无限购 则取后者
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
            // The method returns quietly if Init has not supplied a definition and activity.
            if (_activityInfo == null || _shopDef == null)
            {
                return;
            }

            App.Activity.ActivityOpenState state = App.Activity.ActivityManager.GetActivityOpenState(_activityInfo);
            // Purchases go through only while the activity is in its open Activity state;
            // otherwise a tip is shown.
            if (state != App.Activity.ActivityOpenState.Activity)
            {
                // 提示活动已结束
                App.UI.UIManager.ShowFloatTips(Defined.LangDefined.GetText("活动已结束"));
                return;
            }

            int count = _counter.CurrentValue;
            if (count <= 0)
            {
                return;
            }

            // This checks against all cost entries, while the counter's max was taken from the
            // first cost only.
            if (count > _canExchangeNum)
            {
                // 提示花费不足
                App.UI.UIManager.ShowFloatTips(Defined.LangDefined.GetText("消耗资源不足,无法兑换更多"));
                return;
            }

            // The remaining-times limit is enforced only for limited shops.
            if (_isLimit && count > _limitExchangeNum)
            {
                // 提示限购不足
                App.UI.UIManager.ShowFloatTips(Defined.LangDefined.GetText("兑换次数已达上限"));
                return;
            }

            var activity = _shopDef;
            // The request carries the definition's id and subId plus the chosen count.
            App.Activity.ActivityManager.ReqGetActivityAward(activity.id,
                activity.subId, null, count);

            // The panel hides right after sending the request, without waiting for a reply.
            App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ActivityShopExchangePanel);
        }
        #endregion
    }

    #endregion
}
