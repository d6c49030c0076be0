/*
 * Shows one offer in a looped activity shop list: the hero from its first reward, its price and
 * how many purchases are left. Init takes the offer out of the loop data and refreshes the row,
 * while OnEnable and OnDisable attach and detach the button handlers and the manager events that
 * trigger partial refreshes. A paid offer takes two steps: a click sends a join request and sets
 * _isWaitPay, then the matching join response sends the channel payment. An award-count change or
 * a join error ends the wait. Offers paid with items, and free offers, request the award directly
 * once the checks pass.
 */
using Dalnoro.App.Activity;
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.App.Award;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.UI;
using UnityEngine;
using Dalnoro.Utils;
namespace Dalnoro.Module
{
	public class ActivitySmallWindowHeroShopItem : IGameHotFixLoopItemInterface
	{
		private HeroCard _heroCard;
		private ItemIconLoad _coinIcon;
		private UILabel _priceLabel;
		private UILabel _limitLabel;
		private GameObject _payBtn;
		/// <summary>
		/// Static, so every row shares it, and each row's Init resets it to MinValue. Together with
		/// _isWaitPay it blocks repeated pay clicks: a click is dropped only when _isWaitPay is set
		/// and this value is not MinValue.
		/// </summary>
		private static DateTime _lastClickTime;
		private bool _isWaitPay;

		public ActivityShopItemInfo Info;
		private GameObject _detialBtn;
		private Transform transform
		{
			get { return gameObject.transform; }
		}

		private HeroInfo _heroInfo;

		public override void Awake()
		{
			_limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
			_coinIcon = transform.Find("BuyButton/costIcon").AddComponent<ItemIconLoad>();
			_priceLabel = transform.Find("BuyButton/NumLabel").GetComponent<UILabel>();
			_payBtn = transform.Find("BuyButton").gameObject;
			_detialBtn = transform.Find("DetailBtn").gameObject;
		}

		public override void Init(object obj)
		{
			// The hero card component is added only once, so a recycled row reuses the same card
			// on later Init calls.
			if (_heroCard == null)
			{
				_heroCard = AssetManager.AddUIComponent<HeroCard>(gameObject.transform.Find("HeroCard").gameObject);
			}

			// obj must be a HotfixCurrencyLoopBaseInfo whose extended dictionary holds the offer
			// under "info". With any other object, info is null and the next line fails.
			var info = obj as HotfixCurrencyLoopBaseInfo;
			Info = info.hotfixExtendedDict["info"] as ActivityShopItemInfo;

			// Clears the pending-payment state so that a recycled row does not carry over a wait
			// from the offer it showed before.
			_isWaitPay = false;
			_lastClickTime = DateTime.MinValue;
            RefreshUI();
		}

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			if (Info != null)
			{
                RefreshPrice();
                RefreshLimit();
                RefreshList();
			}
		}

		/// <summary>
		/// The reward list comes from the award definition when awardId &gt; 0, otherwise from the
		/// activity's getList. Only the first entry is checked. If it is a material in the
		/// HERO_SOUL section, its hero fills the card and is kept for the detail button. Otherwise
		/// the card and _heroInfo keep their previous values.
		/// </summary>
		private void RefreshList()
		{
			List<AwardInfoDefinition> infoList;
			if (Info.activityDef.awardId > 0)
			{
				var awardDef = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
				infoList = awardDef.reward;
			}
			else
			{
				infoList = Info.activityDef.getList.list;
			}

			if (infoList != null)
			{
				for (int i = 0; i < Mathf.Min(infoList.Count, 1); i++)
				{
					AwardInfoDefinition info = infoList[i];

					if (info.type == (uint)AwardType.Material)
					{
						ItemDefinition item =
							ItemDefined.GetInstance().GetItemDefinition(info.id);
						if (item != null && item.section == ItemSectionEnum.HERO_SOUL)
						{
							HeroInfo _hero = ItemManager.GetHeroByItemSoul(item.id);
							_heroInfo = _hero;
							_heroCard.Init(_hero);
						}
					}
				}
			}
		}

		/// <summary>
		/// There are three cases. If an award definition exists, cost[0] decides between an item
		/// cost and a localized pay price for the channel's country. If not, the first costList
		/// entry is used, and an empty list shows the free text. The label sits at x 16 to leave
		/// room for the icon and at 0 when no icon is shown.
		/// </summary>
		private void RefreshPrice()
		{
			_priceLabel.gameObject.SetActive(true);
			var awardDef = AwardDefined.GetInstance().GetAwardDefinition(Info.activityDef.awardId);
			if (awardDef != null)
			{
				var info = awardDef.cost[0];
				if (info.type != (int) AwardType.Pay)
				{
					_priceLabel.transform.localPosition = new Vector2(16,0);
					_coinIcon.gameObject.SetActive(true);
					_coinIcon.Init(info.id);
					// The cost turns red when the player holds less than the price. For example, a
					// cost of 300 with 250 owned is red, and 300 owned shows normally.
					if (info.count > ItemManager.GetItemCount(info.id))
					{
						_priceLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(info.count));
					}
					else
					{
						_priceLabel.text = TextUtil.ShowCostNum(info.count);

					}
				}
				else
				{
					_priceLabel.transform.localPosition = new Vector2(0,0);
					_coinIcon.gameObject.SetActive(true);
					_coinIcon.Clear();
					_priceLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(awardDef.id));
				}
			}
			else
			{
				_priceLabel.transform.localPosition = new Vector2(16,0);
				_coinIcon.gameObject.SetActive(true);
				var list = Info.activityDef.costList.list;
				if (list.Count > 0)
				{
					var p = list[0];
					_coinIcon.Init(p.id);
					if (p.type == (int)AwardType.Material)
					{
						if (p.count > ItemManager.GetItemCount(p.id))
						{
							_priceLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(p.count));
						}
						else
						{
							_priceLabel.text = TextUtil.ShowCostNum(p.count);

						}
					}
				}
				else
				{
					_priceLabel.transform.localPosition = new Vector2(0,0);
					_priceLabel.text = LangDefined.GetText("免费");
				}


			}
			
			// Ends by refreshing the limit, so an item-count change also updates the remaining
			// purchases and the button state.
			RefreshLimit();
		}

		/// <summary>
		/// GetAwardLeftTimes returns the remaining count and sets enough. The "count/limit" label
		/// appears only when enough is true, using the first limit entry and one color tag for
		/// count &gt; 0 and another for zero. The button graying and the effect depend only on
		/// count, whatever enough is.
		/// </summary>
		private void RefreshLimit()
		{
			var enough = false;
			var count = ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out enough);
			if (enough)
			{
				_limitLabel.gameObject.SetActive(true);
				var limit = Info.activityDef.GetLimit()[0];
				if (count > 0)
				{
					_limitLabel.text = String.Format(LangDefined.GetText("[afff00]{0}[-]/{1}"), count.ToString(), limit.ToString());
				}
				else
				{
					_limitLabel.text = String.Format(LangDefined.GetText("[ffaf00]{0}[-]/{1}"), count.ToString(), limit.ToString());
				}
			}
			else
			{
				_limitLabel.gameObject.SetActive(false);
			}
			
			_payBtn.GetComponent<UISprite>().SetGray(count<=0);

			var eff = _payBtn.transform.Find("effect");
			if(eff!=null)
			{
				eff.gameObject.SetActive(count > 0);
			}
		}

		/// <summary>
		/// Removes exactly the handlers that OnEnable adds, so a disabled row gets no clicks or
		/// manager events.
		/// </summary>
		public override void OnDisable()
		{
			ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
			UIEventListener.Get(_payBtn).onClick -= OnPayClick;
			UIEventListener.Get(_detialBtn).onClick -= OnClickDetail;
			ItemManager.OnCountChange -= OnCountChange;

			ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
			ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
			ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
			AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
		}

		public override void OnEnable()
		{
			ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
			UIEventListener.Get(_payBtn).onClick += OnPayClick;
			UIEventListener.Get(_detialBtn).onClick += OnClickDetail;
			ItemManager.OnCountChange += OnCountChange;

			ActivityManager.OnJoinActivityEvent += OnJoinActivity;
			ActivityManager.OnJionActivityErrorEvent += OnJoinError;
			ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
			AwardManager.OnAwardValueChanged += OnAwardValueChanged;
		}

		private void OnClickDetail(GameObject go)
		{
			if (_heroInfo != null)
			{
				UIManager.ShowModule(HotfixUIModuleName.HeroSampleIntrudePanel, _heroInfo);
			}
		}

		/// <summary>
		/// The checks run in this order: definition present, activity open, purchase limit not
		/// reached, VIP level high enough. The first check that fails shows its tip and stops.
		/// </summary>
		private void OnPayClick(GameObject go)
		{
			if (Info.activityDef == null)
			{
				return;
			}

			if (ActivityManager.GetActivityOpenState(Info.activityInfo) != ActivityOpenState.Activity)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
				return;
			}

			if (ActivityManager.IsGetAwardOver(Info.activityInfo, Info.activityDef))
			{
				UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"));
				return;
			}

			if (Info.activityDef.vipLimit > UserManager.vipLevel)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"));
				return;
			}

			//支付
			uint awardId = Info.activityDef.awardId;
			// This counts as a paid purchase only when the award id is set and has a pay
			// definition. Otherwise the item-cost or free path below is taken.
			if (awardId > 0 && PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId) != null )//是付费
			{
				// While a payment is pending, repeat clicks are ignored. OnJoinActivity resets
				// _lastClickTime but keeps _isWaitPay, so a click after the join response goes
				// through again.
				if (_isWaitPay && _lastClickTime != DateTime.MinValue)
					return;
				_lastClickTime = DateTime.Now;
				_isWaitPay = true;
				var customStr = ActivitySelectGiftManager.GetCustomItemSelectString(Info.activityDef.id,Info.activityDef.subId);
				PropertyManager.OpenGet();
				// Only asks the server to join. The payment itself is sent in OnJoinActivity when
				// the matching response arrives.
				HotfixActivityManager.ReqJoinActivity(Info.activityDef.id, Info.activityDef.subId, null, 1, customStr,false);
			}
			else
			{
				var cost = Info.activityDef.costList.list;
				if (cost != null && cost.Count > 0) //道具购买
				{
					AwardInfoDefinition info = cost[0];
					// If the player lacks the cost item, the cost manager's get panel is shown.
					// When that reports false, the generic GetWayPanel for the item is shown
					// instead. Either way no purchase is made.
					if (info.count > ItemManager.GetItemCount(info.id))
					{
						if (!CostManager.ShowGetPanel(info.id))
						{
							ItemDefinition item = ItemDefined.GetInstance().GetItemDefinition(info.id);
							if (item != null)
							{
								UIManager.ShowModule("GetWayPanel", new object[] {item, false, false});
							}
						}

						return;
					}

					bool enough;
					ActivityManager.GetAwardLeftTimes(Info.activityInfo, Info.activityDef, out enough);
					var limit = Info.activityDef.GetLimit()[0];
					// If enough is false or the limit is 5 or more, the exchange panel opens. For
					// example, a limit of 3 with enough true leads to the confirm alert instead.
					if (!enough || limit >= 5)
					{
						UIManager.ShowModule("ActivityShopExchangePanel",Info.activityDef);
						return;
					}

					UIManager.ShowAlert("DefaultConfirmAlertPanel",
						String.Format(LangDefined.GetText("是否消耗{0}，购买该物品"),
							ItemDefined.GetInstance().GetItemName(info.id)),
						(obj) =>
						{
							// Runs only when the player confirms: it confirms the gift selection
							// and then requests the award.
							ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id,Info.activityDef.subId,true);
							ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
						},
						null);
					return;
				}
				else//免费
				{
					// With no cost list, or an empty one, the award is requested at once without a
					// confirmation.
					ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId, true);
					ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId);
				}
			}
		}

		public override void Start()
		{
		}

		public override void OnDestory()
		{
		}

		/// <summary>
		/// Refreshes the limit only for an award on this row's own activity and sub id.
		/// </summary>
		private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
		{
			if (Info != null)
			{
				if (Info.activityDef.id == id && Info.activityDef.subId == subId)
				{
					RefreshLimit();
				}
			}
		}

		/// <summary>
		/// Any item's count change refreshes the price, because the red shortfall coloring depends
		/// on current holdings.
		/// </summary>
		private void OnCountChange(uint arg1, long arg2)
		{
			RefreshPrice();
		}

		/// <summary>
		/// This is the second step of a paid purchase. It clears the click time, confirms the
		/// selection and sends the channel payment for the award id. _isWaitPay stays set until
		/// OnAwardValueChanged or OnJoinError clears it.
		/// </summary>
		private void OnJoinActivity(uint id, uint subid, string type, int? param)
		{
			if (_isWaitPay && Info.activityDef.id == id && Info.activityDef.subId == subid)
			{
				var awardId = Info.activityDef.awardId;
				if (awardId > 0)
				{
					_lastClickTime = DateTime.MinValue;
					ActivitySelectGiftManager.ConfirmPay(Info.activityDef.id, Info.activityDef.subId, true);
					ChannelManager.PaySend(awardId);
				}
			}
		}

		/// <summary>
		/// A failed join for this activity shows a tip and clears both wait fields, so the player
		/// can click again.
		/// </summary>
		private void OnJoinError(uint id)
		{
			if (_isWaitPay && Info.activityDef.id==id )
			{
				UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"));
				_isWaitPay = false;
				_lastClickTime = DateTime.MinValue;
			}
		}

		/// <summary>
		/// An award-count update for this row's award while waiting means the payment took effect:
		/// the limit is refreshed and the wait ends.
		/// </summary>
		private void OnAwardValueChanged(AwardTimesInfo info)
		{
			if (_isWaitPay && Info.activityDef.awardId==info.definition.id)
			{
				RefreshLimit();
				_isWaitPay = false;
				_lastClickTime = DateTime.MinValue;
			}
		}

		/// <summary>
		/// A server push for this activity refreshes the limit only while a payment is pending.
		/// </summary>
		private void OnActivityPushChange(uint id, bool flag)
		{
			if (_isWaitPay && Info.activityDef.id == id)
			{
				RefreshLimit();
			}
		}
	}
}
