/*
 * Shop entry for one activity purchase: Init shows its icon, its name, the remaining purchase
 * count and the price, and the look button opens the award panel listing what the purchase gives.
 * The price is a real-money amount for entries with an award id and an item cost otherwise.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class ActivityCatShopBuyItem : IGameHotFixItemInterface
    {
        IconLoad _icon;
        private UILabel _limitLabel;
        private GameObject _lookButton;
        private UILabel _nameLabel;
        private UIWidget _buyButton;

        private global::Dalnoro.UI.ItemIconLoad _costIcon;
        private UILabel _priceLabel;
        private UILabel _moneyLabel;

        private ActivityShopDefinition _def;
        private ActivityInfo _activityInfo;


        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _lookButton = transform.Find("LookButton").gameObject;
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").GetComponent<UIWidget>();
            _moneyLabel = _buyButton.transform.Find("MoneyLabel").GetComponent<UILabel>();
        }


        public void Init(ActivityInfo activityInfo ,ActivityShopDefinition def)
        {
            _def = def;
            _activityInfo = activityInfo;

            // The two icon loaders and the price label are created on the first Init, after Awake
            // has found the buy button, and are reused later.
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
                _costIcon = _buyButton.transform.Find("Icon").AddComponent<global::Dalnoro.UI.ItemIconLoad>();
                _priceLabel = _costIcon.transform.Find("PriceLabel").GetComponent<UILabel>();
            }
            _icon.Init("Icon/Activity",_def.showIconId);
            _nameLabel.text = _def.des;
            bool isForever;
            // The remaining count is shown only for entries with a permanent limit; otherwise the
            // limit label is hidden.
            int awardLeftTimes = ActivityManager.GetAwardLeftTimes(_def,out isForever);
            if (isForever)
            {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = string.Format(LangDefined.GetText("剩余次数:{0}"), awardLeftTimes);
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }
            RefreshCost();
        }

        private void RefreshCost()
        {
            // A nonzero award id means real money: the money label gets the pay definition's price
            // for the channel's country code and keeps its earlier text if no pay definition
            // exists.
            if (_def.awardId != 0)
            {
                _moneyLabel.gameObject.SetActive(true);
                _costIcon.gameObject.SetActive(false);

                var award = AwardDefined.GetInstance().GetAwardDefinition(_def.awardId);
                PayDefinition pay = PayDefined.GetInstance().GetPayDefinitionByAwardId(_def.awardId);
                if (pay != null)
                {
                    _moneyLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), pay);
                }
            }
            else
            {
                _costIcon.gameObject.SetActive(true);
                _moneyLabel.gameObject.SetActive(false);
                // Only the first cost entry is shown; an empty cost list leaves the icon and price
                // label with their previous content.
                if (_def.costList.list.Count > 0)
                {
                    var cost = _def.costList.list[0];
                    _costIcon.Init(cost.id);
                    _priceLabel.text = TextUtil.ShowCostNum((long)cost.count);
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Paired with OnEnable so the click handler is attached only while the item is
            // enabled.
            UIEventListener.Get(_lookButton).onClick -= OnLookClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_lookButton).onClick += OnLookClick;
        }

        void OnLookClick(GameObject go)
        {
            // Opens the award panel with the entry's list of rewards.
            UIManager.ShowModule(HotfixUIModuleName.ActivityAwardPanel, _def.getList.list);
        }

        public override void Start()
        {
        }
    }
}
