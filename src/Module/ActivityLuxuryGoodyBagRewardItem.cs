/*
 * Drives one row of the goody bag list: it shows a pack's price, rewards and purchase limit, and
 * handles buying it. RefreshUI redraws everything from Info and clears any pending payment. Packs
 * whose award has a pay definition are bought through a join request. The join event then sends
 * the channel payment, and the award-changed or join-error events end the wait. Other packs check
 * the first cost item and request the award directly. Manager events are subscribed only between
 * OnEnable and OnDisable, and each handler acts only when the event's ids match this row's
 * activity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
	internal class ActivityLuxuryGoodyBagRewardItem : IGameHotFixListItemInterface
	{
		/// <summary>
		/// Grows to the largest reward count this row has shown; surplus icons are hidden, not
		/// destroyed.
		/// </summary>
		private ListCache<CommonIcon> rewardIconList;
		private GameObject buyBtn;
		private GameObject orgGo;
		private UILabel orgPriceLabel;
		private UILabel curPriceLabel;
		private CommonIcon curPriceIcon;
		private UILabel _limitLabel;
		private UIGrid grid;
		/// <summary>
		/// Together with _isWaitPay, this blocks repeated pay requests: a click is ignored only
		/// while both are set.
		/// </summary>
		private DateTime _lastClickTime = DateTime.MinValue;
        private bool _isWaitPay = false;
		private UIScrollView _UIScrollView;
		private Transform redPoint;
		private UILabel nameLabel;
		/// <summary>
		/// Casts the base list data; yields null if the row was bound to another data type.
		/// </summary>
		public ActivityLuxuryGoodyBagRewardItemInfo Info
		{
			get
			{
				return info as ActivityLuxuryGoodyBagRewardItemInfo;
			}
		}

        public override void Awake()
        {
            orgGo = transform.Find("OriginalPrice").gameObject;
            orgPriceLabel = transform.Find("OriginalPrice/Label").GetComponent<UILabel>();
            curPriceLabel = transform.Find("BuyButton/NumLabel").GetComponent<UILabel>();
            curPriceIcon = transform.Find("BuyButton/Icon").AddUIComponent<CommonIcon>();
            transform.Find("ScrollView").GetComponent<UIPanel>().addOrder = 3;
            grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _UIScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            buyBtn = transform.Find("BuyButton").gameObject;
            _limitLabel = transform.Find("Limit/LimitLabel").GetComponent<UILabel>();
            redPoint = transform.Find("BuyButton/RedPoint");
            // Optional label; RefreshUI leaves the name alone when it is missing.
            this.nameLabel = this.transform.Find("nameLabel")?.GetComponent<UILabel>();
        }

        public override void RefreshUI()
        {
            // A row rebound to new data drops any wait left over from its previous pack.
            _isWaitPay = false;
            if (this.nameLabel != null)
            {
                this.nameLabel.text = this.Info.definion.des;
            }
            RefreshPrice();
            RefreshAward();
            RefreshLimit();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors OnEnable so a hidden or recycled row stops reacting to clicks and manager
            // events.
            UIEventListener.Get(buyBtn).onClick -= OnClickBuytBtn;
            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent -= ActivityManager_OnJionActivityErrorEvent;
            ActivityManager.OnGetActivityAwardEvent -= ActivityManager_OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= ActivityManager_OnServicePushActivityChange;
            AwardManager.OnAwardValueChanged -= this.OnAwardValueChanged;
            if (rewardIconList != null)
            {
                rewardIconList.OnDisable();
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(buyBtn).onClick += OnClickBuytBtn;
            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent += ActivityManager_OnJionActivityErrorEvent;
            ActivityManager.OnGetActivityAwardEvent += ActivityManager_OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += ActivityManager_OnServicePushActivityChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
        }

        public override void Start()
        {
        }

		void RefreshPrice()
		{
			// Hides the optional price parts first, so a reused row never keeps the previous
			// pack's original price or icon.
			orgPriceLabel.gameObject.SetActive(false);
			orgGo.gameObject.SetActive(false);
			curPriceIcon.gameObject.SetActive(false);
			ActivityShopDefinition definion = Info.definion;
			if (definion.awardId > 0)
			{
				AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(definion.awardId);
				var cost = awardDef.cost[0];
				// A first cost of type 10 takes the pay-definition route. It shows the original
				// price only when prePrice is above 0, plus the price converted for the channel's
				// country code. Any other type shows the cost item's icon and amount.
				if(cost.type==10)
				{
					var payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(definion.awardId);
					if (awardDef.prePrice > 0)
					{
					    orgGo.gameObject.SetActive(true);
						orgPriceLabel.gameObject.SetActive(true);
						orgPriceLabel.text = PayDefined.GetInstance().GetPriceDesByNum((int)awardDef.prePrice);
					}
					curPriceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), payDef);
				}
				else
				{
					curPriceIcon.gameObject.SetActive(true);
					UIUtil.UpdateIcon(curPriceIcon, cost.id, cost.type, cost.count,true, true, 0, curPriceIcon.gameObject, TipsTriggerType.Tips);
					curPriceLabel.text = TextUtil.ShowCostNum(cost.count);
				}
			}
			else
			{
				// Without an award id, the price is the first costList entry, or the free text
				// when there is no cost.
				if (definion.costList.list != null && definion.costList.list.Count > 0)
				{
					var info = definion.costList.list[0];
					curPriceIcon.gameObject.SetActive(true);
					UIUtil.UpdateIcon(curPriceIcon, info.id, info.type, info.count, true, true, 0, curPriceIcon.gameObject, TipsTriggerType.Tips);
					curPriceLabel.text = TextUtil.ShowCostNum(info.count);
				}
				else
				{
					curPriceIcon.gameObject.SetActive(false);
					curPriceLabel.text = LangDefined.GetText("免费");
				}
			}
		}

		/// <summary>
		/// 刷新奖励
		/// </summary>
		void RefreshAward()
		{
			// Created on first refresh and kept, so icons are reused across refreshes.
			if (rewardIconList == null)
			{
				rewardIconList = new ListCache<CommonIcon>(null);
			}
			ActivityShopDefinition definion = Info.definion;
			List<AwardInfoDefinition> rewardList = null;
			if (definion.awardId > 0)
			{
				// An award id takes the reward list from the award definition; otherwise the
				// pack's own getList is used.
				rewardList = AwardDefined.GetInstance().GetAwardDefinition(definion.awardId).reward;
			}
			else
			{
				rewardList = definion.getList.list;
			}
			int count = 0;
			if (rewardList != null)
			{
				// count is the last used index, so the hiding loop starts just past the rewards.
				// For example, 3 rewards gives count 2, and icons from index 3 onward are hidden.
				count = rewardList.Count - 1;
				for (int i = 0; i < rewardList.Count; i++)
				{
					CommonIcon icon = null;
					if (i < rewardIconList.Count)
					{
						icon = rewardIconList[i];
					}
					else
					{
						icon = GameObjectPoolManager.iconCache.AddComponent(grid.gameObject);
						rewardIconList.Add(icon);
					}
					icon.gameObject.SetActive(true);
					// Rewards with id 505 lose the standard tips. Instead, a click opens
					// BagInformationPanel with the "isSpecial" flag: type 5 as an item and type 6
					// as equipment; other types do nothing.
					if (rewardList[i].id == 505)
					{
						UIUtil.UpdateIcon(icon, rewardList[i].id, rewardList[i].type, rewardList[i].count, true, true, 0);
						TipsManager.UnRegister(icon.gameObject);
						// Copies the entry so the click closure keeps this reward rather than
						// depending on the loop index.
						var temp = rewardList[i];
						icon.isTrigger = true;
						// Clears earlier handlers so a reused icon does not stack one click
						// handler per refresh.
						UIEventListener.Get(icon.gameObject).onClick = null;
						UIEventListener.Get(icon.gameObject).onClick += (GameObject go) =>
						{
							if (temp.type == 5)
							{
								ItemInfo itemInfo = new ItemInfo();
								itemInfo.itemId = temp.id;
								itemInfo.count = temp.count;
								itemInfo.passHotData["isSpecial"] = "1";
								UIManager.ShowModule("BagInformationPanel", itemInfo);
							}
							else if (temp.type == 6)
							{
								EquipInfo equipInfo = new EquipInfo();
								equipInfo.equipId = temp.id;
								equipInfo.count = temp.count;
								equipInfo.passHotData["isSpecial"] = "1";
								UIManager.ShowModule("BagInformationPanel", equipInfo);
							}
						};
					}
					else
					{
						UIUtil.UpdateIcon(icon, rewardList[i].id, rewardList[i].type, rewardList[i].count, true, true, 0, icon.gameObject, TipsTriggerType.Tips);
					}
				}
			}
			for (int i = count+1; i < rewardIconList.Count; i++)
			{
				rewardIconList[i].gameObject.SetActive(false);
			}
			// Re-lays out the icons and scrolls back to the start after the visible set changed.
			grid.Reposition();
			_UIScrollView.ResetPosition();
		}

		void RefreshLimit()
		{
			bool isLimit = false;
			ActivityShopDefinition definion = Info.definion;
			// Returns the purchases left and sets isLimit when the pack has a cap.
			int times = ActivityManager.GetAwardLeftTimes(Info.activityInfo, definion, out isLimit);
			if (isLimit)
			{
				_limitLabel.gameObject.SetActive(true);
				int limit = definion.GetLimit()[0];
				if (times > 0)
				{
					// The two formats differ only in colour tag: some left reads like "3/5", none
					// left like "0/5".
					_limitLabel.text = string.Format(LangDefined.GetText("[afff00]{0}[-]/{1}"), times.ToString(), limit.ToString());
				}
				else
				{
					_limitLabel.text = string.Format(LangDefined.GetText("[ffaf00]{0}[-]/{1}"), times.ToString(), limit.ToString());
				}
			}
			else
			{
				// The label is hidden when there is no limit and is shown again when the reused
				// row later shows a limited pack.
				_limitLabel.gameObject.SetActive(false);
			}
			// Greys the button only for a capped pack with no purchases left.
			buyBtn.GetComponent<UISprite>().SetGray(isLimit && !(times > 0));
			// The red point shows only for a capped free pack (no award id, no cost) with
			// purchases left. Every other case falls through and hides it.
			if (isLimit && definion.awardId == 0)
			{
				if (definion.costList.list == null || definion.costList.list.Count == 0)
				{
					redPoint?.gameObject.SetActive(times > 0);
					return;
				}
			}
			redPoint?.gameObject.SetActive(false);
		}

		/// <summary>
		/// Checks run in order: definition, activity open, cap reached, VIP level. Only then does
		/// it choose the pay route or the item-cost route.
		/// </summary>
		void OnClickBuytBtn(GameObject go)
		{
			var def = Info.definion;
			if (def == null)
				return;
			if (ActivityManager.GetActivityOpenState(def.id) != ActivityOpenState.Open)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
				return;
			}
			if (ActivityManager.IsGetAwardOver(Info.activityInfo, def))
			{
				UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"));
				return;
			}
			if (def.vipLimit > UserManager.vipLevel)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"));
				return;
			}
			uint awardId = def.awardId;
			// An award id without a pay definition falls through to the item-cost route.
			if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null)
			{
				if (_isWaitPay && _lastClickTime != DateTime.MinValue)
					return;
				// Marks a payment as pending so further clicks are ignored until a handler clears
				// the mark.
				_lastClickTime = DateTime.Now;
				_isWaitPay = true;
                ActivityManager.ReqJoinActivity(def.id, def.subId, null, 1);
			}
			else
			{
				var costList = def.costList.list;
				if (costList != null && costList.Count > 0)
				{
                    var costInfo = costList[0];
					// With too few cost items, it offers a way to get them: CostManager's panel
					// first, else GetWayPanel for the item. It then returns without buying.
					if (costInfo.count > ItemManager.GetItemCount(costInfo.id))
					{
						if(!CostManager.ShowGetPanel(costInfo.id))
						{
							var itemDef = ItemDefined.GetInstance().GetItemDefinition(costInfo.id);
							if (itemDef != null)
							{
								UIManager.ShowModule("GetWayPanel", new object[] { itemDef, false,false });
							}
							
						}
						return;
					}
                    // Item purchases are confirmed first; the award request is sent only from the
                    // confirm callback.
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(costInfo.id)), (obj) =>
                    {
                        ActivityManager.ReqGetActivityAward(def.id, def.subId);
                    });
				}
				else
				{
                    // Packs with no cost are requested at once without confirmation.
                    ActivityManager.ReqGetActivityAward(def.id, def.subId);
				}
			}
		}

        /// <summary>
        /// A change to this row's award while waiting ends the wait and redraws the limit.
        /// </summary>
        private void OnAwardValueChanged(AwardTimesInfo info)
        {
            if (_isWaitPay && Info.definion.awardId == info.definition.id)
            {
                RefreshLimit();
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// A server push for this activity while waiting redraws the limit but keeps the wait.
        /// </summary>
        private void ActivityManager_OnServicePushActivityChange(uint id, bool flag)
        {
            if(_isWaitPay && Info.activityInfo.id == id)
            {
                RefreshLimit();
            }
        }

        private void ActivityManager_OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            // Matches this row's own subId, so a claim refreshes the row that was claimed.
            if(Info.activityInfo != null && Info.activityInfo.id == id && Info.definion.subId == subId)
            {
                RefreshLimit();
            }
        }

        /// <summary>
        /// A join failure ends the wait so the player can click again.
        /// </summary>
        private void ActivityManager_OnJionActivityErrorEvent(uint id)
        {
            if (_isWaitPay && Info.activityInfo.id == id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"));
                _isWaitPay = false;
                _lastClickTime = DateTime.MinValue;
            }
        }

		/// <summary>
		/// On a successful join while waiting, it sends the channel payment for the award. Clearing
		/// _lastClickTime reopens the click guard, while _isWaitPay stays set for the award-changed
		/// handler.
		/// </summary>
		private void ActivityManager_OnJoinActivityEvent(uint activityId, uint subid, string type, int? param)
		{
            if (_isWaitPay && Info.activityInfo != null && Info.activityInfo.id == activityId)
            {
                _lastClickTime = DateTime.MinValue;
                var awardId = Info.definion.awardId;
				if (awardId > 0)
				{
					ChannelManager.PaySend(awardId);
				}
            }
        }
	}
}
