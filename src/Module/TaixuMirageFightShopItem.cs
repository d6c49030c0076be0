/*
 * Draws one fight-shop slot and sends its buy request. Init stores the slot info and calls
 * RefreshUI. RefreshUI creates the reward and cost icons on first use, then fills them from the
 * slot's award definition, or, when awardId is 0 during the guide, from fixed values chosen by
 * pos. OnBuyClick is attached in OnEnable and removed in OnDisable. It checks that the slot isn't
 * taken and that every cost is owned before calling ReqFightShopBuy.
 */
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.Scene;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.App.TaixuMirage;

using Dalnoro.Defined;
using Dalnoro.Enums;

using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TaixuMirageFightShopItem : IGameHotFixItemInterface
    {
        private TaixuMirageFightShopInfo _shopInfo;
        private CommonIcon _icon;
        private CommonIcon _cost;
        private UILabel _costLabel;
        /// <summary>
        /// Greyed out while isGet is set, yet clicks still reach OnBuyClick, which handles the
        /// taken case itself.
        /// </summary>
        private UISprite _buyButton;
        private UILabel _limitLabel;
        private UILabel _overLabel;
        private GameObject _rareFlag;
        public override void Awake()
        {
            _costLabel = transform.Find("CostLabel").GetComponent<UILabel>();
            _buyButton = transform.Find("BuyButton").GetComponent<UISprite>();
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _overLabel = transform.Find("OverLabel").GetComponent<UILabel>();
            _rareFlag = transform.Find("RareFlag").gameObject;
        }

        public void Init(TaixuMirageFightShopInfo info)
        {
            _shopInfo = info;
            RefreshUI();
        }

        private void OnBuyClick(GameObject go)
        {
            if (_shopInfo != null)
            {
                // Slots with awardId 0, guide slots included, never send a request.
                if(_shopInfo.awardId != 0)
                {
                    // A taken slot shows a float tip and stops before any cost is checked.
                    if (_shopInfo.isGet)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("商品已告罄"), 1);
                        return;
                    }
                    AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(_shopInfo.awardId);
                    // A missing award definition drops the click with no tip.
                    if (awardDef != null)
                    {
                        // Every cost must be covered, and the first shortfall shows a float tip
                        // and returns. Type 5 is counted through ItemManager and type 6 through
                        // EquipManager; other types pass unchecked. For example, a type 5 cost of
                        // 30 with 25 owned stops here.
                        for (int i = 0; i < awardDef.cost.Count; i++)
                        {
                            AwardInfoDefinition costDef = awardDef.cost[i];
                            if (costDef.type == (byte)5)
                            {
                                if (costDef.count > ItemManager.GetItemCount(costDef.id))
                                {
                                    UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                                    return;
                                }
                            }
                            else if (costDef.type == (byte)6)
                            {
                                int ownCount = EquipManager.GetEquipCount(costDef.id);
                                if (costDef.count > ownCount)
                                {
                                    UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"), 1);
                                    return;
                                }
                            }
                        }
                        TaixuMirageManager.ReqFightShopBuy(_shopInfo);
                    }
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buyButton.gameObject).onClick -= OnBuyClick;
            // The icon is created only in RefreshUI, so it is null if Init never ran. Its game
            // object is the one passed to UpdateIcon as the ClickShow tip target.
            if (_icon != null)
            {
                TipsManager.UnRegister(_icon.gameObject);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton.gameObject).onClick += OnBuyClick;
        }

        public override void Start()
        {
        }

        //刷新UI显示
        public void RefreshUI()
        {
            // Creating the icons only when missing lets RefreshUI run again for new data without
            // adding more CommonIcon components.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
            }
            if (_cost == null)
            {
                _cost = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Cost").gameObject);
            }
            // A non-zero awardId uses the award data. Zero with the guide flag set uses fixed
            // guide values. Zero outside the guide leaves the slot as last drawn.
            if (_shopInfo.awardId != 0)
            {
                // Only one of the limit and over labels shows, chosen by isGet, and the button
                // greys once the slot is taken.
                _limitLabel.gameObject.SetActive(!_shopInfo.isGet);
                _overLabel.gameObject.SetActive(_shopInfo.isGet);
                _buyButton.SetGray(_shopInfo.isGet);
                AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(_shopInfo.awardId);
                if (awardDef != null)
                {
                    if(awardDef.reward.Count > 0)
                    {
                        // Only the first reward and the first cost are displayed, although
                        // OnBuyClick checks every cost.
                        AwardInfoDefinition rewardDef = awardDef.reward[0];
                        UIUtil.UpdateIcon(_icon, rewardDef.id, rewardDef.type, rewardDef.count, false, true, 0, _icon.gameObject, TipsTriggerType.ClickShow, 2);
                        _icon.SetSize(90, 90);
                    }
                    if (awardDef.cost.Count > 0)
                    {
                        AwardInfoDefinition costDef = awardDef.cost[0];
                        // Passed a count of 0 because the amount is shown through _costLabel
                        // instead.
                        UIUtil.UpdateIcon(_cost, costDef.id, costDef.type, 0, true, false, 0, null, TipsTriggerType.ClickShow, 2);
                        _cost.isShowBorder = false;
                        _costLabel.text = TextUtil.ShowCostNum(costDef.count);
                        _cost.SetSize(40, 40);
                    }
                }
                _rareFlag.SetActive(TaixuMirageFightDefined.GetInstance().IsShopRare(_shopInfo.awardId));
            }
            else if (TaixuMirageManager.isGuide)
            {
                _rareFlag.SetActive(false);
                _limitLabel.gameObject.SetActive(true);
                _overLabel.gameObject.SetActive(false);
                _buyButton.SetGray(false);
                // pos 1 and 3 show the same reward. Any other pos keeps the previous reward icon
                // but still gets the guide cost.
                if (_shopInfo.pos == 1)
                {
                    UIUtil.UpdateIcon(_icon, 201, 5, 200, false, true, 0, _icon.gameObject, TipsTriggerType.ClickShow, 2);
                }
                else if (_shopInfo.pos == 2)
                {
                    UIUtil.UpdateIcon(_icon, 6, 5, 1000000, false, true, 0, _icon.gameObject, TipsTriggerType.ClickShow, 2);
                }
                else if (_shopInfo.pos == 3)
                {
                    UIUtil.UpdateIcon(_icon, 201, 5, 200, false, true, 0, _icon.gameObject, TipsTriggerType.ClickShow, 2);
                }
                _icon.SetSize(90, 90);
                UIUtil.UpdateIcon(_cost, 2, 5, 0, true, false, 0, null, TipsTriggerType.ClickShow, 2);
                _cost.isShowBorder = false;
                _costLabel.text = TextUtil.ShowCostNum(100);
                _cost.SetSize(40, 40);
            }

        }
    }
}
