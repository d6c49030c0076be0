/*
 * Shows one row of an activity exchange shop. Init takes the shop definition and activity info
 * from the loop info's dictionary under "def" and "info". Awake caches the labels and the buy
 * sprite. RefreshUI fills in the name, the first reward, the first cost and the remaining count.
 * OnEnable subscribes to the buy click and to the activity award event, and OnDisable removes both
 * and returns the two pooled icons. When an award event matches this row's id and subId, only the
 * remaining count is redrawn. A click checks open state, purchase limit and stock of item and
 * equipment costs before it opens the exchange panel.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityLoveGiftShopItem : IGameHotFixLoopItemInterface
    {
        //货币基础Info
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private UILabel _timesLabel;
        private UILabel _numLabel;
        private UILabel _nameLabel;
        private CommonIcon _costIcon;
        /// <summary>
        /// The buy button is a sprite: ShowTimes grays it, and its GameObject carries the click
        /// listener.
        /// </summary>
        private UISprite _buyButton; 

        private CommonIcon _icon;

        private ActivityInfo _activityInfo;
        private ActivityShopDefinition _activityDef;

        public override void Awake()
        {
            // Each child is found by a fixed name, so the prefab must contain TimesLabel,
            // BuyButton, NumLabel and NameLabel.
            var trans = gameObject.transform;
            _timesLabel = trans.Find("TimesLabel").GetComponent<UILabel>();
            _buyButton = trans.Find("BuyButton").GetComponent<UISprite>();
            _numLabel = trans.Find("NumLabel").GetComponent<UILabel>();
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
        }

        public override void RefreshUI()
        {
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            }
            
            // Size is applied on every refresh, including when the pooled icon already existed.
            _icon.SetSize(65, 65);
            _nameLabel.text = _activityDef.des;

            if (_icon.GetComponent<UIDragScrollView>() == null)
            {
                _icon.AddComponent<UIDragScrollView>();
            }

            if (_costIcon == null)
            {
                // The cost icon is the Icon child under NumLabel, so it sits next to the price
                // text.
                _costIcon = GameObjectPoolManager.iconCache.AddComponent(_numLabel.transform.Find("Icon").gameObject);
            }

            _costIcon.SetSize(40, 40);

            if (_activityDef.getList != null)
            {
                var getAwardInfos = _activityDef.getList.list;
                if (getAwardInfos.Count > 0)
                {
                    var award = getAwardInfos[0];
                    UIUtil.UpdateIconShow(_icon, award.id, award.type, award.count, false, _icon.gameObject, TipsTriggerType.CLICK, 2);
                    _icon.SetGetNum(award.count);
                }
            }
            if (_activityDef.costList != null)
            {
                //暂时兼容单组价格
                var costInfos = _activityDef.costList.list;
                if (costInfos.Count > 0)
                {
                    var cost = costInfos[0];
                    // It is passed count 0 and no tips target, so the icon shows only which
                    // currency is spent; the amount goes into _numLabel.
                    UIUtil.UpdateIconShow(_costIcon, cost.id, cost.type, 0, false, null, TipsTriggerType.CLICK, 2);
                    _costIcon.isShowBorder = false;
                    _numLabel.text = TextUtil.ShowGetNum(cost.count);
                }
            }

            ShowTimes();
        }

        private void ShowTimes()
        {
            bool isLimit = false;
            // leftTimes is displayed only when isLimit is set; e.g. 2 shows "2" with a normal
            // button, and 0 shows "0" with the button grayed.
            int leftTimes = ActivityManager.GetAwardLeftTimes(_activityInfo, _activityDef, out isLimit);
            if (isLimit)
            {
                _timesLabel.text = leftTimes.ToString();
                _buyButton.SetGray(leftTimes <= 0);
            }
            else
            {
                // Without a cap, the label shows the localized unlimited-purchase text and the
                // button is never grayed.
                _timesLabel.text = LangDefined.GetText("无限购");
                _buyButton.SetGray(false);
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // These removals mirror OnEnable, so repeated enable and disable cycles do not stack
            // handlers; clearing the icons makes the next RefreshUI fetch new ones.
            UIEventListener.Get(_buyButton.gameObject).onClick -= OnBuyClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
            if (_costIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_costIcon, true);
                _costIcon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buyButton.gameObject).onClick += OnBuyClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        /// <summary>
        /// The event is raised for awards of any activity, so it is filtered by id and subId; icons
        /// and labels other than the count are left alone.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string getId)
        {
            if (_activityDef == null)
            {
                return;
            }
            if (_activityDef.id == id && _activityDef.subId == subId)
            {
                ShowTimes();
            }
        }

        private void OnBuyClick(GameObject go)
        {
            if (_activityDef == null)
            {
                return;
            }
            // The checks run in a fixed order: open state, then the purchase limit, then each cost
            // entry; the first failure shows a float tip and stops.
            if (ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            if (ActivityManager.IsGetAwardOver(_activityInfo, _activityDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已达上限"));
                return;
            }
            var costList = _activityDef.costList.list;
            for (int i = 0; i < costList.Count; i++)
            {
                var awardInfo = costList[i];
                // Only cost types 5 and 6 are checked against stock here; entries of other types
                // pass through to the panel. Example: need 10, own 7, so the tip names the missing
                // item.
                if (awardInfo.type == 5)//道具
                {
                    var needCount = awardInfo.count;
                    var costCount = ItemManager.GetItemCount(awardInfo.id);
                    if (needCount > costCount)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足,请前往活动中获取"), ItemDefined.GetInstance().GetItemName(awardInfo.id)));
                        return;
                    }
                }
                else if (awardInfo.type == 6)//装备
                {
                    var hasEquipCount = EquipManager.GetEquipCount(awardInfo.id);
                    if (awardInfo.count > hasEquipCount)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法兑换"));
                        return;
                    }
                }
            }
            // The panel receives the definition itself; the exchange is carried out there, and
            // this row learns of it through OnGetActivityAwardEvent.
            UIManager.ShowModule("ActivityShopExchangePanel", _activityDef);
        }

        public override void Start()
        {

        }

        public override void Init(object obj)
        {
            // RefreshUI, ShowTimes and OnBuyClick all rely on the definition and info stored here,
            // so Init must run before the row is refreshed or clicked.
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                _activityDef = _baseInfo.hotfixExtendedDict["def"] as ActivityShopDefinition;
                _activityInfo = _baseInfo.hotfixExtendedDict["info"] as ActivityInfo;
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }
    }
}
