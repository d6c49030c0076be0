/*
 * Draws one row of a grouped prize shop and drives its purchase. The row has a segmented progress
 * bar with one marker per prize step, the reward icons of a linked shop offer, the offer's price
 * and its remaining purchase count. Init takes the row's ActivitySeverPileShopItemInfo from the
 * "info" entry of the hotfix data, and RefreshUI redraws markers, price, rewards and limit from
 * it. OnEnable and OnDisable add and remove the button handler and the activity event handlers as
 * a matched set. A paid offer is bought in two steps, ReqJoinActivity and then PaySend once the
 * join is confirmed. An item-cost offer claims its award directly after a stock check.
 */
using Qingame;
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.UI;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
	public class ActivitySeverPileShopItem : IGameHotFixLoopItemInterface
	{
		/// <summary>
		/// Marker template taken from the PrefabMount; GetPosItem clones it under _group for each
		/// prize step.
		/// </summary>
		private GameObject ActivitySeverPileShopItemPos;

		private UILabel _desLabel;

		private UILabel _setpLabel;

		private UISegmentationBar _bar;

		private UIGrid _grid;

		private GameObject _buyButton;

		private UILabel _payLabel;

		private UILabel _oldLabel;

		/// <summary>
		/// Reward icons kept between refreshes; RefreshList adds icons when it needs more and hides
		/// the ones left over.
		/// </summary>
		private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

		private UILabel _limitLabel;

		private ItemIconLoad _coinIcon;

		private UILabel _costLabel;

		private UIWidget _barWidget;

		private Transform _group;

		/// <summary>
		/// Marker instances, where index i draws _info.list[i]; entries are hidden when not needed
		/// but never removed.
		/// </summary>
		private List<ActivitySeverPileShopItemPos> _itemList = new List<ActivitySeverPileShopItemPos>();

		/// <summary>
		/// Row data set by Init; every refresh and event handler reads it.
		/// </summary>
		private ActivitySeverPileShopItemInfo _info;

		/// <summary>
		/// Time of the last paid-buy click; DateTime.MinValue means no click is being held, and the
		/// join handlers reset it to that value.
		/// </summary>
		private DateTime _lastClickTime;

		/// <summary>
		/// Set when a paid join request goes out; OnJoinActivity and OnJoinError act only while it
		/// is true, so they ignore joins this row did not start.
		/// </summary>
		private bool _isWaitPay;
		private PrefabMount _prefabMount;

		/// <summary>
		/// Finds child widgets by fixed paths inside the row prefab; CostLabel is looked up under
		/// the coin icon rather than under the row root.
		/// </summary>
		public override void Awake()
		{
			Transform transform = gameObject.transform;

			_prefabMount = transform.GetComponent<PrefabMount>();
			
			ActivitySeverPileShopItemPos = _prefabMount.GetGameObject("ActivitySeverPileShopItemPos");

			_desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

			_setpLabel = transform.Find("SetpLabel").GetComponent<UILabel>();

			_barWidget = transform.Find("Bar").GetComponent<UIWidget>();

			_grid = transform.Find("Grid").GetComponent<UIGrid>();

			_buyButton = transform.Find("BuyButton").gameObject;

			_payLabel = transform.Find("BuyButton/PayLabel").GetComponent<UILabel>();

			_coinIcon = transform.Find("BuyButton/CoinIcon").AddComponent<ItemIconLoad>();

			_costLabel = _coinIcon.transform.Find("CostLabel").GetComponent<UILabel>();

			_oldLabel = transform.Find("OldLabel").GetComponent<UILabel>();

			// Wraps the Bar widget's UIProgressBar; RefreshItemList later feeds it the node
			// thresholds and the current step.
			_bar = new UISegmentationBar(_barWidget.GetComponent<UIProgressBar>());

			// Parent for marker clones, so their localPosition x is measured along the bar.
			_group = _barWidget.transform.Find("Group");

			_limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
		}

		public override void Init(object obj)
		{
			// Clears the pending-pay state so new data starts with no payment in progress.
			_isWaitPay = false;
			_lastClickTime = DateTime.MinValue;
			var hdata = obj as App.UI.HotfixCurrencyLoopBaseInfo;
			// If the dictionary is null or has no "info" key, _info keeps whatever value it held
			// before.
			if (hdata.hotfixExtendedDict != null && hdata.hotfixExtendedDict.TryGetValue("info", out var objd))
			{
				_info = objd as ActivitySeverPileShopItemInfo;
			}
		}

		/// <summary>
		/// Ascending comparison on maxStep, e.g. maxStep 10 against 30 returns -1 and equal steps
		/// return 0.
		/// </summary>
		private int StepSort(ActivitySeverPilePrizeDefinition x, ActivitySeverPilePrizeDefinition y)
		{
			if (x.maxStep > y.maxStep)
			{
				return 1;
			}
			else if (x.maxStep < y.maxStep)
			{
				return -1;
			}

			return 0;
		}

		public override void OnDestory()
		{
		}

		/// <summary>
		/// Removes exactly the handlers OnEnable adds; the activity events are class-level, so an
		/// unmatched handler would keep reaching this row while it is disabled.
		/// </summary>
		public override void OnDisable()
		{
			_iconList.OnDisable();

			UIEventListener.Get(_buyButton).onClick -= OnItemClick;

			ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
			ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
			ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;

			HotfixActivityManager.activitySeverPilePrizeHandler.OnGetActivityPublicInfo -= OnGetActivityPublicInfo;
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_buyButton).onClick += OnItemClick;

			ActivityManager.OnJoinActivityEvent += OnJoinActivity;
			ActivityManager.OnJionActivityErrorEvent += OnJoinError;
			ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;

			HotfixActivityManager.activitySeverPilePrizeHandler.OnGetActivityPublicInfo += OnGetActivityPublicInfo;
		}

		private void OnServicePushActivityChange(uint id, bool arg2)
		{
			// Acts only on pushes for this row's shop activity. It refreshes the remaining count,
			// then, if the prize handler's info has isReqOpenPanel set, stamps server time and
			// requests public info, whose reply redraws the markers through
			// OnGetActivityPublicInfo.
			if (_info.shopDef != null && id == _info.shopDef.id)
			{
				RefreshLimit();
				if (_info.activityInfo != null)
				{
					var info = HotfixActivityManager.activitySeverPilePrizeHandler.GetInfo(_info.activityInfo.id);

					if (info is { isReqOpenPanel: true })
					{
						info.time = TimeManager.GetServerLocalDateTime();
						HotfixActivityManager.ReqPublicInfo(_info.activityInfo.id);
					}
				}
			}
		}

		/// <summary>
		/// Redraws the bar and markers for any activity id; the argument is not compared with this
		/// row.
		/// </summary>
		private void OnGetActivityPublicInfo(uint obj)
		{
			RefreshItemList();
		}

		private void OnJoinActivity(uint id, uint subId, string type, int? param)
		{
			// Second step of a paid purchase: the server has confirmed the join for this shop id
			// and subId, so the channel payment opens for the award. _isWaitPay stays set, but
			// with _lastClickTime back at MinValue the next click passes the repeat guard.
			if (_isWaitPay && _info.shopDef != null && _info.shopDef.id == id && _info.shopDef.subId == subId)
			{
				_lastClickTime = DateTime.MinValue;
				uint awardId = _info.shopDef.awardId;

				if (awardId > 0)
				{
					ChannelManager.PaySend(awardId);
				}
			}
		}

		private void OnJoinError(uint id)
		{
			// A refused join for this shop id shows a tip and clears both pending values, so the
			// button responds again; only id is compared here, not subId.
			if (_isWaitPay && _info.shopDef != null && _info.shopDef.id == id)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"), 1);
				_isWaitPay = false;
				_lastClickTime = DateTime.MinValue;
			}
		}

		private void OnItemClick(GameObject go)
		{
			// Checks run in order: a shop definition exists, the shop activity is open, the
			// purchase count is not used up, and VIP level meets vipLimit. Each failing check ends
			// the click, and all but the first show a tip.
			if (_info.shopDef == null)
			{
				return;
			}

			var state = ActivityManager.GetActivityOpenState(_info.shopInfo);

			if (state != ActivityOpenState.Activity)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);

				return;
			}

			bool isOver = ActivityManager.IsGetAwardOver(_info.shopInfo, _info.shopDef);

			if (isOver)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("兑换次数已上限"), 1);

				return;
			}

			if (_info.shopDef.vipLimit > UserManager.vipLevel)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("Vip等级不足,无法购买"), 1);

				return;
			}

			uint awardId = _info.shopDef.awardId;

			// True only when awardId > 0 and PayDefined has a pay definition for it. With awardId
			// 0, or an award with no pay definition, the click takes the item-cost path below.
			bool flag = false;

			if (awardId > 0)
			{
				var pay = PayDefined.GetInstance().GetPayDefinitionByAwardId(awardId);

				if (pay != null)
				{
					flag = true;
				}
			}

			if (flag)
			{
				// Ignores the click only while a paid request is pending and its click time is
				// still set.
				if (_isWaitPay && _lastClickTime != DateTime.MinValue)
					return;
				_lastClickTime = DateTime.Now;
				_isWaitPay = true;
				ActivityManager.ReqJoinActivity(_info.shopDef.id, _info.shopDef.subId, null, 1, false, null);
			}
			else
			{
				// Only the first cost entry is checked. If the player holds fewer than its count,
				// CostManager gets the first chance to show an acquire panel, GetWayPanel with the
				// item definition is the fallback, and nothing is claimed; otherwise the award is
				// claimed. A null or empty cost list does nothing.
				var list = _info.shopDef.costList.list;

				if (list != null)
				{
					if (list.Count > 0)
					{
						var info = list[0];

						if (info.count > ItemManager.GetItemCount(info.id))
						{
							if (!App.User.CostManager.ShowGetPanel(info.id))
							{
								var def = ItemDefined.GetInstance().GetItemDefinition(info.id);

								if (def != null)
								{
									UIManager.ShowModule("GetWayPanel", new object[] { def, false, false });
								}
							}
							return;
						}
						ActivityManager.ReqGetActivityAward(_info.shopDef.id, _info.shopDef.subId);
					}
				}
			}
		}

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			// Redraws only when the row has prize definitions; otherwise every widget keeps its
			// last state.
			if (_info.list != null)
			{
				RefreshItemList();

				RefreshPrice();
				RefreshList();
				RefreshLimit();
			}
		}

		/// <summary>
		/// The limit label is shown, with leftTimes, only when GetAwardLeftTimes sets its out flag
		/// to true; it is hidden in every other case, including when there is no shop definition.
		/// </summary>
		private void RefreshLimit()
		{
			if (_info.shopDef != null)
			{
				bool noLimit = false;

				int leftTimes = ActivityManager.GetAwardLeftTimes(_info.shopInfo, _info.shopDef, out noLimit);

				if (noLimit)
				{
					_limitLabel.gameObject.SetActive(true);
					_limitLabel.text = string.Format(LangDefined.GetText("限购:[afff00]{0}[-]"), leftTimes.ToString());
				}
				else
				{
					_limitLabel.gameObject.SetActive(false);
				}
			}
			else
			{
				_limitLabel.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Spaces markers evenly with the last one at the bar's right end: x = width / count * (i +
		/// 1). For example, width 600 with 3 steps places them at 200, 400 and 600. Bar nodes are
		/// the maxStep values in list order. The shown step is the largest stepDict value among the
		/// definitions' subIds, or 0 if none is found.
		/// </summary>
		private void RefreshItemList()
		{
			List<long> nodes = new List<long>();

			float width = (float)_barWidget.width / (float)_info.list.Count;

			long step = 0;
			for (var i = 0; i < _info.list.Count; i++)
			{
				nodes.Add(_info.list[i].maxStep);

				var item = GetPosItem(i);

				item.Init(_info.list[i], _info.info, _info.activityInfo);

				item.transform.localPosition = new Vector3(width * (i + 1), 0, 0);

				long subStep = 0;

				if (_info.info.stepDict.TryGetValue(_info.list[i].subId, out subStep))
				{
					if (subStep > step)
					{
						step = subStep;
					}
				}
			}

			// Hides markers left over from a row that had more prize steps.
			for (var i = _info.list.Count; i < _itemList.Count; i++)
			{
				_itemList[i].gameObject.SetActive(false);
			}

			_bar.SetNode(nodes);
			_bar.SetValue(step);

			_setpLabel.text = string.Format(LangDefined.GetText("进度: {0}"), step);
		}

		/// <summary>
		/// Has two display modes. A nonzero awardId shows the localized pay price for the channel's
		/// country code and, if the award has dis text, an old-price label, with the coin icon
		/// hidden. An awardId of 0 shows the coin icon and the first cost entry. If awardId is set
		/// but no award definition exists, the price widgets are left as they were.
		/// </summary>
		private void RefreshPrice()
		{
			if (_info.shopDef != null)
			{
				_buyButton.gameObject.SetActive(true);

				_desLabel.text = _info.shopDef.des;

				if (_info.shopDef.awardId != 0)
				{
					var def = AwardDefined.GetInstance().GetAwardDefinition(_info.shopDef.awardId);
					if (def != null)
					{
						_coinIcon.gameObject.SetActive(false);

						_costLabel.gameObject.SetActive(false);

						_payLabel.gameObject.SetActive(true);

						_payLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.id));

						if (!string.IsNullOrEmpty(def.dis))
						{
							_oldLabel.gameObject.SetActive(true);
							_oldLabel.text = def.dis;
						}
						else
						{
							_oldLabel.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					_oldLabel.gameObject.SetActive(false);

					_payLabel.gameObject.SetActive(false);

					_coinIcon.gameObject.SetActive(true);

					_costLabel.gameObject.SetActive(true);

					var list = _info.shopDef.costList.list;

					if (list.Count > 0)
					{
						var info = list[0];

						_coinIcon.Init(info.id);

						// Cost text is written only for cost type 5, and turns red when the player
						// holds fewer items than the count.
						if (info.type == 5)
						{
							_costLabel.gameObject.SetActive(true);

							if (info.count > ItemManager.GetItemCount(info.id))
							{
								_costLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(info.count));
							}
							else
							{
								_costLabel.text = TextUtil.ShowCostNum(info.count);
							}
						}
					}
				}
			}
			else
			{
				_buyButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Returns the marker at index. A marker already in the list is reactivated. Otherwise the
		/// template is cloned under _group, its hotfix panel is created by type name if missing,
		/// and the marker is appended. Because RefreshItemList asks for indexes 0, 1, 2 in order,
		/// the appended marker always lands at the requested index.
		/// </summary>
		private ActivitySeverPileShopItemPos GetPosItem(int index)
		{
			if (index < _itemList.Count)
			{
				var item = _itemList[index];

				item.gameObject.SetActive(true);

				return item;
			}
			var hotfixItem = NGUITools.AddChild(_group.gameObject, ActivitySeverPileShopItemPos).GetComponent<HotfixItem>();
			if (hotfixItem.panel == null)
			{
				hotfixItem.InitWithHotfixName(typeof(ActivitySeverPileShopItemPos).Name);
			}

			var posItem = hotfixItem.panel as ActivitySeverPileShopItemPos;

			_itemList.Add(posItem);

			return posItem;
		}

		private void RefreshList()
		{
			// Rewards come from the award definition's reward list when awardId > 0, and from
			// getList otherwise.
			if (_info.shopDef != null)
			{
				List<AwardInfoDefinition> list;

				if (_info.shopDef.awardId > 0)
				{
					var def = AwardDefined.GetInstance().GetAwardDefinition(_info.shopDef.awardId);
					list = def.reward;
				}
				else
				{
					list = _info.shopDef.getList.list;
				}

				if (list != null)
				{
					int index = 0;

					// Fills icons in list order at 70x70, with tips on long press or right click,
					// and adds a new icon component to the grid whenever the current ones run out.
					for (int i = 0; i < list.Count; i++)
					{
						var info = list[i];

						CommonIcon icon;

						if (index >= _iconList.Count)
						{
							var tmp = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);

							_iconList.Add(tmp);
						}

						icon = _iconList[index];

						icon.gameObject.SetActive(true);

						icon.SetSize(70, 70, false);

						UIUtil.UpdateIconShow(icon, info.id, info.type, info.count, false, icon.gameObject, TipsTriggerType.LongPress_OR_RightMouseBtnClick, (byte)IconSourceType.ActivitySeverPileShopPanel);

						icon.SetGetNum(info.count);

						index++;
					}

					// Hides any icon beyond the current reward count, then Reposition lays out
					// only the ones still shown.
					var pooledIcons = _iconList.GetList();

					for (int i = index; i < pooledIcons.Count; i++)
					{
						var pooledIcon = pooledIcons[i];
						if (pooledIcon != null)
						{
							pooledIcon.gameObject.SetActive(false);
						}
					}

					_grid.Reposition();
				}
			}
			else
			{
				// With no shop definition, the whole icon list is handled through its OnDisable.
				_iconList.OnDisable();
			}
		}

		public override void Start()
		{
		}
	}
}
