/*
 * Shows one item in an activity cat shop: an icon, a name, remaining purchase count, and a price
 * that is either real money from a pay definition or the first item cost. Init binds the activity
 * and shop definition, and the click handlers added in OnEnable read them, so Init must run before
 * the buttons are used. The buy click checks a cooldown, the activity state, the purchase limit
 * and item stock before opening the buy panel; the look button opens the reward preview. ShowAmin
 * swaps the cat graphic for an animation, and the next Init swaps it back.
 */
using UnityEngine;
using Qingame;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.UI;
using Dalnoro.App.Award;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.App.Misc;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCatShopItem : IGameHotFixItemInterface
    {
        private IconLoad _icon;
        private UILabel _limitLabel;
        private GameObject _lookButton;
        private UILabel _nameLabel;
        private UIWidget _buyButton;
        private GameObject _cat;
        private ItemIconLoad _costIcon;
        private UILabel _priceLabel;
        private UILabel _moneyLabel;
        private GameObject _anim1;
        private Animator _anim2;
        private ActivityShopDefinition _def;
        private ActivityInfo _activityInfo;

        /// <summary>
        /// Returns 0 until Init has set a definition.
        /// </summary>
        public uint subId
        {
            get
            {
                if (_def == null)
                    return 0;
                return _def.subId;
            }
        }

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _lookButton = transform.Find("LookButton").gameObject;
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").GetComponent<UIWidget>();
            _moneyLabel = _buyButton.transform.Find("MoneyLabel").GetComponent<UILabel>();
            _cat = _buyButton.transform.Find("Cat").gameObject;
            _anim1 = transform.Find("Anim").gameObject;
            _anim2 = _anim1.transform.Find("Anim").GetComponent<Animator>();
            // The animator stays off until ShowAmin turns it on.
            _anim2.enabled = false;
        }

        public void Init(ActivityInfo activityInfo, ActivityShopDefinition def)
        {
            _def = def;
            _activityInfo = activityInfo;
            // One null check guards all three lazily created components, so they are built only on
            // the first Init.
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
                _costIcon = _buyButton.transform.Find("Icon").AddComponent<ItemIconLoad>();
                _priceLabel = _costIcon.transform.Find("PriceLabel").GetComponent<UILabel>();
            }
            _icon.Init("Icon/Activity", _def.showIconId);
            _nameLabel.text = _def.des;

            bool isLimit;
            // With a limit, the label shows the remaining count and the button turns grey at zero
            // or below; without one, the label is hidden and the button is never grey.
            int surplus = ActivityManager.GetAwardLeftTimes(_def, out isLimit);
            if (isLimit)
            {
                _limitLabel.gameObject.SetActive(true);
                _limitLabel.text = string.Format(LangDefined.GetText("剩余次数:{0}"), surplus);
                _buyButton.SetGray(surplus <= 0);
            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
                _buyButton.SetGray(false);
            }
            // Resets the view to the idle cat, undoing any earlier ShowAmin.
            _cat.SetActive(true);
            _anim1.SetActive(false);
            _anim2.enabled = false;
            RefreshCost();
        }

        public void ShowAmin()
        {
            _anim1.SetActive(true);
            _anim2.enabled = true;
            _cat.SetActive(false);
        }

        private void RefreshCost()
        {
            // A nonzero awardId means a money price; the label keeps its old text if either the
            // award or the pay definition is missing.
            if (_def.awardId != 0)
            {
                _moneyLabel.gameObject.SetActive(true);
                _costIcon.gameObject.SetActive(false);
                AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(_def.awardId);
                PayDefinition payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_def.awardId);
                if (payDef != null && def != null)
                    _moneyLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef);
            }
            else if (_def.costList.list.Count > 0)
            {
                _costIcon.gameObject.SetActive(true);
                _moneyLabel.gameObject.SetActive(false);
                AwardInfoDefinition costinfo = _def.costList.list[0];
                _costIcon.Init(costinfo.id);
                _priceLabel.text = TextUtil.ShowCostNum(costinfo.count);
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_lookButton).onClick -= OnLookClick;
            UIEventListener.Get(_buyButton.gameObject).onClick -= OnBuyClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_lookButton).onClick += OnLookClick;
            UIEventListener.Get(_buyButton.gameObject).onClick += OnBuyClick;
        }

        private void OnBuyClick(GameObject go)
        {

            // Clicks within getWait seconds of the panel's getTime are ignored: with getTime 10.0
            // and getWait 1.0, a click at 10.5 does nothing.
            if (Time.time - ActivityCatShopPanel.getTime <= ActivityCatShopPanel.getWait)
                return;
            if (ActivityManager.GetActivityOpenState(_activityInfo) == OPEN_STATE.PLAYING)
            {

                if (ActivityManager.IsGetAwardOver(_def))
                {//购买限制
                    UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                    return;
                }
                if (_def.awardId == 0)
                {
                    // Only money-free items check stock, and only cost entries of type 5 are
                    // compared with the held item count.
                    for (int i = 0; i < _def.costList.list.Count; i++)
                    {
                        AwardInfoDefinition costinfo = _def.costList.list[i];
                        if (costinfo.type == 5 && costinfo.count > ItemManager.GetItemCount(costinfo.id))
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法购买"));
                            return;
                        }
                    }
                }

                // The buy panel receives the activity and the definition, in that order, as an
                // object array.
                UIManager.ShowModule(HotfixUIModuleName.ActivityCatShopBuyPanel, new object[] { _activityInfo, _def });
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动参与时间已结束"));
            }
        }


        private void OnLookClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityAwardPanel, _def.getList.list);
        }

        public override void Start()
        {
        }
    }
}
