/*
 * Shows one entry of a shop or recharge activity: its price, an optional pre-price, rebate text, a
 * purchase limit and a scrolling grid of reward icons. Init binds the ActivityShopItemInfo from
 * the loop item's extended dictionary and draws it. Events subscribed in OnEnable redraw the price
 * and limit as items, awards and activities change. A click on the pay button either spends a cost
 * item after confirmation or, when the award id has a PayDefinition, sends a join request and
 * calls ChannelManager.PaySend once the join event arrives. _isWaitPay and _lastClickTime carry
 * that pending purchase from the click to the later events.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
	/// <summary>
	/// 用于商城活动、充值活动
	/// </summary>
	public class ActivityShopShowItem : IGameHotFixLoopItemInterface
	{
		private CommonIcon _coinIcon;
        private CommonIcon _preCoinIcon;
        private UILabel _priceLabel;
		private UILabel _prePriceLabel;
		private UILabel _ownNum;
		private UILabel _limitLabel;
        private UIGrid _iconGrid;
        private UIScrollView _uiSv;
        /// <summary>
        /// Icons are reused across RefreshList calls; entries beyond the current reward count stay
        /// hidden.
        /// </summary>
        private ListCache<CommonIcon> _iconList;
        private GameObject _payBtn;
        private UILabel _rebatelabel;
		/// <summary>
		/// Together with _isWaitPay, this guards the SDK payment flow. A click sets both,
		/// OnJoinActivity clears only the time, and OnJoinError or a matching OnAwardValueChanged
		/// clears both. DateTime.MinValue means no click is pending.
		/// </summary>
		private DateTime _lastClickTime;
		private bool _isWaitPay;

		public ActivityShopItemInfo Info;

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        public override void Awake()
		{
			Transform t = this.gameObject.transform;
			this._limitLabel = t.Find("LimitLabel").GetComponent<UILabel>();
			this._coinIcon = AssetManager.AddUIComponent<CommonIcon>(t.Find("ItemIcon").gameObject);
            this._preCoinIcon = AssetManager.AddUIComponent<CommonIcon>(t.Find("PrePriceLabel/itemIcon"));
            this._priceLabel = t.Find("ItemIcon/PriceLabel").GetComponent<UILabel>();
            this._prePriceLabel = t.Find("PrePriceLabel").GetComponent<UILabel>();
            this._coinIcon.SetSize(54, 54);
            this._preCoinIcon.SetSize(54, 54);
            this._uiSv = t.Find("ScrollView").GetComponent<UIScrollView>();
            this._iconGrid = this._uiSv.transform.Find("Grid").GetComponent<UIGrid>();
            UIUtil.UpdatePanelOrder(this._uiSv.transform.GetComponent<UIPanel>(), 1);

            this._iconList = new ListCache<CommonIcon>();
			this._payBtn = t.Find("PayBtn").gameObject;
			this._rebatelabel = t.Find("RebateLabel").GetComponent<UILabel>();
        }

		public override void Init(object obj)
		{
			// The payment wait state is reset here because the item may be rebound to another
			// entry.
			_isWaitPay = false;
			_lastClickTime = DateTime.MinValue;

            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            Info = null;
            if(_baseInfo != null)
            {
                object v;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out v))
                {
                    Info = v as ActivityShopItemInfo;
                }
            }

            // Without a valid "info" entry nothing is refreshed, and the widgets keep their
            // earlier contents.
            if (Info != null)
            {
                RefreshPrice();
                RefreshLimit();
                RefreshList();
            }
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			// These subscriptions mirror OnEnable one for one, so each enable/disable pair leaves
			// no handler attached.
			ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
			UIEventListener.Get(this._payBtn).onClick -= OnItemClick;
			App.Property.ItemManager.OnCountChange -= OnCountChange;
			ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
			ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
			ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
			AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
			this._iconList.OnDisable();
		}

		public override void OnEnable()
		{
			ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
			UIEventListener.Get(this._payBtn).onClick += OnItemClick;
			App.Property.ItemManager.OnCountChange += OnCountChange;
			ActivityManager.OnJoinActivityEvent += OnJoinActivity;
			ActivityManager.OnJionActivityErrorEvent += OnJoinError;
			ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
			AwardManager.OnAwardValueChanged += OnAwardValueChanged;
		}

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
		}
        private void RefreshPrice()
        {
            // The price source depends on whether awardId has an AwardDefinition. With one, its
            // first cost entry is used; without one, the first entry of the activity's costList is
            // used.
            AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
            if (def != null)
            {
                // Requires the award definition to have at least one cost entry.
                AwardInfoDefinition awardInfoDef = def.cost[0];
                // For any cost type other than 10, the price shows an icon with the cost count.
                // For type 10 both icons are hidden, and the price text comes from PayDefined for
                // the channel's country code.
                if (awardInfoDef.type != 10)
                {
                    this._coinIcon.gameObject.SetActive(true);
                    this._coinIcon.SetSize(40, 40);
                    this._coinIcon.isShowBorder = false;
                    UIUtil.UpdateIconShow(this._coinIcon, awardInfoDef.id, awardInfoDef.type, 0L, false, null, TipsTriggerType.Click, 2);
                    if (def.prePrice > 0)
                    {
                        this._prePriceLabel.gameObject.SetActive(true);
                        this._preCoinIcon.gameObject.SetActive(true);
                        this._preCoinIcon.SetSize(40, 40);
                        this._preCoinIcon.isShowBorder = false;
                        UIUtil.UpdateIconShow(this._preCoinIcon, awardInfoDef.id, awardInfoDef.type, 0L, false, null, TipsTriggerType.Click, 2);
                        // prePrice is divided by 100 before display; for example, 3000 shows as
                        // 30.
                        this._prePriceLabel.text = TextUtil.ShowCostNum(def.prePrice / 100);
                    }
                    else
                    {
                        this._prePriceLabel.gameObject.SetActive(false);
                    }
                    long own = ItemManager.GetItemCount(awardInfoDef.id);
                    // Shown in red when the cost exceeds the owned count. For example, a cost of
                    // 50 with 30 owned is red; with 50 owned it is plain.
                    if (awardInfoDef.count > own)
                    {
                        this._priceLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(awardInfoDef.count));
                    }
                    else
                    {
                        this._priceLabel.text = TextUtil.ShowCostNum(awardInfoDef.count);
                    }
                }
                else
                {
                    this._coinIcon.gameObject.SetActive(false);
                    _preCoinIcon.gameObject.SetActive(false);
                    if (def.prePrice > 0)
                    {
                        this._prePriceLabel.gameObject.SetActive(true);
                        // The same division by 100 applies here, and the result is formatted
                        // through TransferPayNumToRealMoney.
                        this._prePriceLabel.text = HotFuncSpecialDefined.TransferPayNumToRealMoney(def.prePrice / 100, 1);
                    }
                    else
                    {
                        this._prePriceLabel.gameObject.SetActive(false);
                    }
                    this._priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.id));
                }
            }
            else
            {
                this._prePriceLabel.gameObject.SetActive(false);
                this._coinIcon.gameObject.SetActive(true);
                List<AwardInfoDefinition> awardInfos = Info.activityDef.costList.list;
                if (awardInfos.Count > 0)
                {
                    AwardInfoDefinition awardInfoDef = awardInfos[0];
                    this._coinIcon.SetSize(40, 40);
                    this._coinIcon.isShowBorder = false;
                    UIUtil.UpdateIconShow(this._coinIcon, awardInfoDef.id, awardInfoDef.type, 0L, false, null, TipsTriggerType.Click, 2);
                    // On this path the color depends on ownership only for cost type 5, which
                    // SetOwnCount's comments mark as the item type.
                    if (awardInfoDef.type == 5)
                    {
                        long own = App.Property.ItemManager.GetItemCount(awardInfoDef.id);
                        if (awardInfoDef.count > own)
                        {
                            this._priceLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(awardInfoDef.count));
                        }
                        else
                        {
                            this._priceLabel.text = TextUtil.ShowCostNum(awardInfoDef.count);
                        }
                    }
                }
            }
            string value = null;
            // A "RebateDes" entry in passHotData is used as a language key; without that entry the
            // rebate label is hidden.
            if (this.Info.activityDef.passHotData.TryGetValue("RebateDes", out value))
            {
                _rebatelabel.gameObject.SetActive(true);
                _rebatelabel.text = LangDefined.GetText(value);
            }
            else
            {
                _rebatelabel.gameObject.SetActive(false);
            }
            // A price refresh also redraws the limit, so item count changes update both.
            this.RefreshLimit();
        }

		/// <summary>
		/// 刷新商品数量
		/// </summary>
		private void RefreshCommodity()
		{
			List<AwardInfoDefinition> awardInfos = Info.activityDef.getList.list;
            if (awardInfos.Count > 0)
            {
                AwardInfoDefinition awardInfoDef = awardInfos[0];
                this.SetOwnCount(awardInfoDef);
            }
		}

        /// <summary>
		/// 更新拥有数量
		/// </summary>
		private void SetOwnCount(AwardInfoDefinition rewardDef)
		{
			switch (rewardDef.type)
			{
				//道具
				case 5:
					{
						long count = App.Property.ItemManager.GetItemCount(rewardDef.id);
						break;
					}

				//装备
				case 6:
					{
						long count = App.Property.EquipManager.GetEquipCount(rewardDef.id);
						break;
					}
			}
		}

		private void RefreshLimit()
		{
			bool isLimit = false;
			// isLimit decides only whether the limit label is shown. The button sprite is gray
			// whenever left is 0 or below, whatever isLimit is.
			int left = ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out isLimit);
			if (isLimit)
			{
				this._limitLabel.gameObject.SetActive(true);
				this._limitLabel.text = string.Format(LangDefined.GetText("限购:{0}"), left); ;
			}
			else
			{
				this._limitLabel.gameObject.SetActive(false);
			}
			var btnSprite = this._payBtn.GetComponent<UISprite>();
			btnSprite.SetGray(left <= 0);
		}

		private void SetOwnAndShowInfoContainerActive(uint section)
		{
			int type = (int)section;
		}

		private void OnItemClick(GameObject go)
		{
			if (Info.activityDef == null)
			{
				return;
			}
			// The checks run in order: open state, exchange limit, VIP level, then the payment
			// path. Each failure shows a tip and stops.
			if (ActivityManager.GetActivityOpenState(Info.activityInfo) != ActivityOpenState.Open)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
				return;
			}
			if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
			{
				UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"), 1);
				return;
			}
			if (this.Info.activityDef.vipLimit > UserManager.vipLevel)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"), 1);
				return;
			}
			uint awardId = this.Info.activityDef.awardId;
			// An award id with a PayDefinition goes through the channel SDK. A join request is
			// sent first, and payment starts only in OnJoinActivity.
			if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)//channel sdk 充值
			{
				// Repeat clicks are ignored while a join is pending. Once OnJoinActivity has
				// cleared _lastClickTime, a new click passes even though _isWaitPay is still true.
				if (_isWaitPay && _lastClickTime != DateTime.MinValue)
					return;
				this._lastClickTime = System.DateTime.Now;
				this._isWaitPay = true;
				ActivityManager.ReqJoinActivity(Info.activityDef.id, Info.activityDef.subId, null, 1);
				return;
			}

			List<AwardInfoDefinition> costAwardInfos = this.Info.activityDef.costList.list;
            if (costAwardInfos != null && costAwardInfos.Count > 0)
            {
                AwardInfoDefinition costInfo = costAwardInfos[0];
                long own = App.Property.ItemManager.GetItemCount(costInfo.id);
                // When the player is short, they are sent to obtain the item:
                // CostManager.ShowGetPanel runs first, and GetWayPanel opens only if that returns
                // false and the item has a definition. The purchase stops either way.
                if (costInfo.count > own)
                {
                    if (!CostManager.ShowGetPanel(costInfo.id))
                    {
                        ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(costInfo.id);
                        if (itemDef != null)
                        {
                            UIManager.ShowModule("GetWayPanel", new object[] { itemDef, false, false });
                        }
                    }
                    return;
                }
				string text = string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(costInfo.id));
				// The award request is sent only from the confirm callback.
				UIManager.ShowAlert("DefaultConfirmAlertPanel", text, delegate (System.Object bbbbc)
				{
					//发送请求
					ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId, null, 0);
                }, null);
            }
		}

		private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
		{
			// Only events for this entry's id and subId refresh the limit.
			if (this.Info != null && Info.activityDef.id == id && Info.activityDef.subId == subId)
			{
				this.RefreshLimit();
            }
		}

		private void OnCountChange(uint arg1, long arg2)
		{
			this.RefreshPrice();
		}

        private void RefreshList()
        {
            List<AwardInfoDefinition> rewardInfos;
            // Rewards come from the AwardDefinition when awardId is positive, otherwise from
            // getList.
            if (Info.activityDef.awardId > 0)
            {
                rewardInfos = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId).reward;
            }
            else
            {
                rewardInfos = Info.activityDef.getList.list;
            }
            // All grid children are hidden first, so only the icons re-enabled below are visible.
            // For example, 5 cached icons and 3 rewards leave 2 icons hidden.
            NGUITools.SetActiveChildren(this._iconGrid.gameObject, false);
           
            if (rewardInfos != null)
            {
                int index = 0;
                for (int i = 0; i < rewardInfos.Count; i++)
                {
                    AwardInfoDefinition awardInfoDef = rewardInfos[i];
                    CommonIcon module;
                    // The cache grows only when the reward count exceeds the icons already
                    // created; index equals i throughout the loop.
                    if (index >= this._iconList.Count)
                    {
                        var model = GameObjectPoolManager.iconCache.AddComponent(this._iconGrid.gameObject);
                        this._iconList.Add(model);
                    }
                    module = this._iconList[index];
					module.AddComponent<TwoDragScrollView>();
                    module.isTrigger = true;
                    module.SetSize(100, 100);
                    module.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(module, awardInfoDef.id, awardInfoDef.type, awardInfoDef.count, false, module.gameObject, TipsTriggerType.Click, 2);
                    module.SetGetNum(awardInfoDef.count);
                    ++index;
                }
                // Repositioning the grid and resetting the scroll view after all icons are shown
                // lays the new set out from the start.
                this._iconGrid.Reposition();
                this._uiSv.ResetPosition();
            }
        }

		private void OnJoinActivity(uint id, uint subId, string type, int? param)
		{
			// Only a pending SDK purchase for this entry's id and subId starts payment.
			if (_isWaitPay && Info.activityDef.id == id && Info.activityDef.subId == subId)
			{
				// Clears only the click time; _isWaitPay stays set until OnJoinError or
				// OnAwardValueChanged.
				_lastClickTime = DateTime.MinValue;
				//发起支付
				uint awardId = this.Info.activityDef.awardId;
				if (awardId > 0)
				{
					ChannelManager.PaySend(awardId);
				}
			}
		}

		private void OnJoinError(uint id)
		{
			// Matches on id alone, because the error event carries no subId.
			if (_isWaitPay && this.Info.activityDef.id == id)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"), 1);
				//状态重置
				_isWaitPay = false;
				_lastClickTime = DateTime.MinValue;
			}
		}

		//奖励变化 刷新
		private void OnAwardValueChanged(AwardTimesInfo info)
		{
			// An award value change for this entry's awardId while a purchase is pending redraws
			// the limit and ends the wait.
			if (_isWaitPay && Info.activityDef.awardId == info.definition.id)
			{
				this.RefreshLimit();
				//状态重置
				_isWaitPay = false;
				_lastClickTime = DateTime.MinValue;
			}
		}

		//服务器推送活动变化
		private void OnActivityPushChange(uint id, bool flag)
		{
			// Server pushes for this activity id redraw the limit only while a purchase is
			// pending.
			if (_isWaitPay && Info.activityDef.id == id)
			{
				this.RefreshLimit();
			}
		}

		public override void Start()
		{
		}
	}
}
