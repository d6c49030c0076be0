/*
 * Confirms a purchase of one award and lets the player apply a discount coupon. Init expects an
 * object array holding an award id and, optionally, a list of coupon award definitions. Without
 * coupons it sends the purchase at once and closes. With coupons it preselects the cheapest one
 * the player owns and shows the base and final prices. Choosing a coupon opens PayCouponPanel,
 * whose confirm callback updates the selection. Paying with a coupon first requests an award
 * check, and the actual purchase is sent from the check callback.
 */
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PayConfirmPanel : IGameHotFixPanelInterface
    {
        private UILabel _nameLabel;
        private UILabel _priceLabel;
        private GameObject _payButton;
        private ItemIconLoad _icon;
        private UILabel _desLabel;
        private UILabel _finalPriceLabel;
        private GameObject _selectButton;

        private uint _awardId;
        private AwardDefinition _awardDef;
        /// <summary>
        /// Each coupon is itself an award definition. Its own id is what gets priced and purchased,
        /// and a helper maps it to the coupon item it consumes.
        /// </summary>
        private List<AwardDefinition> _awardCoupons;
        /// <summary>
        /// Null means no coupon, in which case the base award is paid at full price.
        /// </summary>
        private AwardDefinition _selectDef;

        public override void Awake()
        {
            maskClickClose = false;
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _priceLabel = transform.Find("PriceLabel").GetComponent<UILabel>();
            _payButton = transform.Find("PayButton").gameObject;
            _icon = transform.Find("Icon").AddComponent<ItemIconLoad>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _finalPriceLabel = transform.Find("FinalPriceLabel").GetComponent<UILabel>();
            _selectButton = transform.Find("SelectButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // A pending check handler from an earlier opening is removed before the fields are
            // reset, so a stale callback cannot fire the purchase for a new award.
            HotChannelManager.OnAwardCheck -= OnAwardCheck;
            _awardId = 0;
            _awardCoupons = null;
            if (obj is object[])
            {
                var objs = obj as object[];
                if (objs.Length > 0)
                    _awardId = (uint)objs[0];
                if (objs.Length > 1)
                    _awardCoupons = objs[1] as List<AwardDefinition>;
            }

            // Zero stands for no award, because the first array element is missing or the argument
            // was not an array.
            if (_awardId == 0)
            {
                UIManager.HideModule(HotfixUIModuleName.PayConfirmPanel);
                return;
            }
            _awardDef = AwardDefined.GetInstance().GetAwardDefinition(_awardId);
            if (_awardDef == null)
            {
                UIManager.HideModule(HotfixUIModuleName.PayConfirmPanel);
                return;
            }
            // A missing coupon list skips the dialog entirely. The base award is bought directly
            // and the panel closes.
            if (_awardCoupons == null)
            {
                UIManager.HideModule(HotfixUIModuleName.PayConfirmPanel);
                HotChannelManager.HotfixPaySend(_awardId);
                return;
            }
            _nameLabel.text = _awardDef.name;
            _priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(_awardId));
            // Preselection runs only after the base price label is filled, because RefreshCoupon
            // copies that label when no coupon qualifies.
            _selectDef = GetMinDef();
            RefreshCoupon();
        }

        private void RefreshCoupon()
        {
            if (_selectDef == null)
            {
                _icon.Clear();
                _desLabel.text = LangDefined.GetText("无折扣");
                _finalPriceLabel.text = _priceLabel.text;
                return;
            }

            _icon.Init(HotAwardDefinitionUtil.CouponId(_selectDef));
            _desLabel.text = ItemDefined.GetInstance().GetItemName(HotAwardDefinitionUtil.CouponId(_selectDef));
            // The final price is the price configured for the coupon's award id, not a computed
            // discount on the base price.
            _finalPriceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(_selectDef.id));
        }

        /// <summary>
        /// Returns the coupon with the smallest first cost count among those the player holds at
        /// least one of, or null if none qualify. With owned coupons costing 30, 25 and 25, it
        /// picks the first 25, because only a strictly smaller value replaces the current pick.
        /// </summary>
        private AwardDefinition GetMinDef()
        {
            AwardDefinition minDef = null;
            int minValue = int.MaxValue;
            for (int i = 0; i < _awardCoupons.Count; i++)
            {
                AwardDefinition def = _awardCoupons[i];
                uint id = HotAwardDefinitionUtil.CouponId(def);
                // A coupon id of zero is skipped, since it maps to no item to check.
                if (id != 0)
                {
                    long num = ItemManager.GetItemCount(id);
                    if (num > 0)
                    {
                        if (minValue > def.cost[0].count)
                        {
                            minDef = def;
                            minValue = (int)def.cost[0].count;
                        }
                    }
                }
            }
            return minDef;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Button and check handlers are removed on disable, so a hidden panel never reacts to
            // a late award-check result.
            UIEventListener.Get(_payButton).onClick -= OnPayClick;
            UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
            HotChannelManager.OnAwardCheck -= OnAwardCheck;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_payButton).onClick += OnPayClick;
            UIEventListener.Get(_selectButton).onClick += OnSelectClick;
        }

        private void OnSelectClick(GameObject go)
        {
            AlertInfo info = new AlertInfo();
            info.OnConfirm = OnConfirm;
            UIManager.ShowModule(HotfixUIModuleName.PayCouponPanel, new object[] { info, _awardCoupons, _selectDef });
        }

        /// <summary>
        /// A null result from the coupon panel means the player chose "no discount". A definition
        /// is accepted only if its source award is the one being bought; otherwise the previous
        /// choice stays. The display is refreshed in every case.
        /// </summary>
        private void OnConfirm(object obj)
        {
            if (obj == null)
            {
                _selectDef = null;
            }
            else if (obj is AwardDefinition)
            {
                AwardDefinition def = obj as AwardDefinition;
                if (HotAwardDefinitionUtil.SourceAwardId(def) == _awardId)
                {
                    _selectDef = def;
                }
            }
            RefreshCoupon();
        }

        private void OnPayClick(GameObject go)
        {
            if (_selectDef == null)
            {
                HotChannelManager.HotfixPaySend(_awardId);
                UIManager.HideModule(HotfixUIModuleName.PayConfirmPanel);
                return;
            }
            // Removing before adding keeps a single subscription when the button is pressed
            // several times.
            HotChannelManager.OnAwardCheck -= OnAwardCheck;
            HotChannelManager.OnAwardCheck += OnAwardCheck;
            HotChannelManager.AwardCheck(_selectDef.id);
        }

        /// <summary>
        /// Results for other award ids are ignored. The coupon count is checked again here because
        /// the coupon may have been spent since it was selected; the purchase of the coupon's award
        /// is sent only while at least one is still held.
        /// </summary>
        private void OnAwardCheck(uint awardId)
        {
            if (_selectDef != null)
            {
                if (_selectDef.id == awardId)
                {
                    long num = ItemManager.GetItemCount(HotAwardDefinitionUtil.CouponId(_selectDef));
                    if (num <= 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("您没有该折扣券"));
                        return;
                    }
                    HotChannelManager.HotfixPaySend(_selectDef.id);
                    UIManager.HideModule(HotfixUIModuleName.PayConfirmPanel);
                }
            }
        }

        public override void Start()
        {
        }
    }
}
