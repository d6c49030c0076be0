/*
 * Lets the player buy a dragon prize activity's purchasable award several times at once, paying a
 * cost item for each purchase. RefreshUI reads the activity's main definition and the player's
 * exchange data to fill in the price, the remaining limit and the award icon. It also caps the
 * batch counter at what is both allowed and affordable. Moving the counter updates the total cost
 * label, and the buy button checks the count again before a confirm alert sends the join request
 * and closes the panel.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using System;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class ActivityDragonPrizeExchangePanel : IGameHotFixPanelInterface
    {
        public static int ExchangeMax = 999;
        
        private UnityEngine.GameObject _buyBtn;
        private UIGrid _grid;
        private BatchCounter _batchCounter;
        private UILabel _limitLabel;
        private UILabel _prizeLabel;
        private UILabel _totalLabel;
        private CommonIcon _awardIcon;
        private ItemIconLoad _costIcon;
        private ItemIconLoad _costIcon2;

        private ActivityInfo activityInfo;
        private AcivityDragonPrizeData data;

        public override void Awake()
        {
            _buyBtn = transform.Find("PayBtn").gameObject;
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _prizeLabel = _grid.transform.Find("PrizeLabel").GetComponent<UILabel>();
            _limitLabel = _grid.transform.Find("LimitLabel").GetComponent<UILabel>();
            _totalLabel = _grid.transform.Find("TotalLabel").GetComponent<UILabel>();
            // minCount 0 lets the counter reach zero, which OnBuyClick rejects with a tip.
            _batchCounter = _grid.transform.Find("BatchCounter").AddComponent<BatchCounter>();
            _batchCounter.minCount = 0;
            _costIcon = _prizeLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _costIcon2 = _totalLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _awardIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("AwardItem").gameObject);
            _awardIcon.SetSize(80, 80, false);
        }

        public override void Init(object obj, bool isResume)
        {
            activityInfo = obj as ActivityInfo;
            if (activityInfo != null)
            {
                // The activity's exchange data is fetched or created here. It supplies
                // ExchangedTimes, which RefreshUI and OnBuyClick read.
                data = HotfixActivityManager.activityDragonPrizeHandler.GetOrAddData(activityInfo.id);
                RefreshUI();
            }
            else
            {
                // Without an ActivityInfo, the panel closes itself and leaves its labels
                // untouched.
                UIManager.HideModule(HotfixUIModuleName.ActivityDragonPrizeExchangePanel, true);
            }
        }

        private void RefreshUI()
        {
            var def = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(activityInfo.id);
            // Shows the remaining purchases over the limit. For example, a limit of 10 with 3
            // exchanged shows 7/10.
            _limitLabel.text = string.Format(LangDefined.GetText("限购:{0}"), (def.timesLimit - data.ExchangedTimes) + "/" + def.timesLimit);
            _prizeLabel.text = def.buyCostNum.ToString();
            _costIcon.Init(def.buyCostId);
            _costIcon2.Init(def.buyCostId);
            UIUtil.UpdateIcon(_awardIcon, def.buyAwardId, 5, 0, true, true, 0,
                _awardIcon.gameObject, TipsTriggerType.Click, 2);
            // Purchases the player can afford, truncated to a whole count. For example, 250 owned
            // at 100 each gives 2. The counter's max is the smaller of this and the remaining
            // limit, so with 7 left it is 2.
            var maxCount = (int) (ItemManager.GetItemCount(def.buyCostId)/def.buyCostNum);
            _batchCounter.maxCount = Math.Min(def.timesLimit - data.ExchangedTimes, maxCount);
            RefreshCost();
        }
        
        

        public override void OnClose(UnityEngine.GameObject button = null)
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
            var def = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(activityInfo.id);
            // Total cost is the counter's current value times the unit cost. For example, 2
            // purchases at 100 each show 200.
            _totalLabel.text = (_batchCounter.CurrentValue*def.buyCostNum).ToString();
        }

        private void OnBuyClick(UnityEngine.GameObject go)
        {
            // The counter's cap is only computed when RefreshUI runs, so the buy click checks
            // zero, the remaining limit and the current item count again before asking for
            // confirmation.
            if (_batchCounter.CurrentValue <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("数量不能为0"), 1f);
                return;
            }

            var def = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(activityInfo.id);
            if (_batchCounter.CurrentValue > def.timesLimit - data.ExchangedTimes)
            {
                UIManager.ShowFloatTips( LangDefined.GetText("超过限购次数"), 1f);
                return ;
            }

            if (ItemManager.GetItemCount(def.buyCostId) < def.buyCostNum*_batchCounter.CurrentValue)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(def.buyCostId)), 1f);
                return;
            }

            var info = new AlertInfo();
            info.title = LangDefined.GetText("提示");
            info.message = string.Format(LangDefined.GetText("是否确认购买？"));
            info.OnConfirm = obj =>
            {
                // The request passes the activity id, 0, 4 and the chosen count, and the panel is
                // hidden right after sending, without waiting for a reply.
                PropertyManager.OpenGet();
                HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, 4, _batchCounter.CurrentValue);
                UIManager.HideModule(HotfixUIModuleName.ActivityDragonPrizeExchangePanel, true);
            };
            UIManager.ShowModule("DefaultConfirmAlertPanel", info);
        }

        public override void OnEnable()
        {
            // The button and counter handlers are added here and removed in OnDisable, so they
            // stay paired across enable cycles.
            UIEventListener.Get(_buyBtn).onClick += OnBuyClick;
            _batchCounter.onChangeBack += OnChangeBack;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buyBtn).onClick -= OnBuyClick;
            _batchCounter.onChangeBack -= OnChangeBack;
        }

        private void OnChangeBack()
        {
            RefreshCost();
        }
    }
}
