/*
 * Shows one entry of an activity exchange shop: the first reward in the definition's getList
 * appears as an icon, and the first entry in its costList appears as the price. Init binds the
 * ActivityShopItemInfo taken from the loop item's extended dictionary, and RefreshUI draws it.
 * Item count changes recolor the price. A click checks the activity state, the exchange limit and
 * the owned cost items before a confirm dialog sends the award request. Handlers are attached in
 * OnEnable and detached in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.App.Loader;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Qingame;
using Qingame.Utils;
using Dalnoro.App.Award;

namespace Dalnoro.Module
{
	public class ActivityPayStoreItem : IGameHotFixLoopItemInterface
	{
		private CommonIcon _itemIcon;
		private ItemIconLoad _costItemIcon;
		private UILabel _priceLabel;

		public ActivityShopItemInfo Info;

		private HotfixCurrencyLoopBaseInfo _baseInfo;

		public override void Awake()
		{
			// The price label is found once here, while the icon components are added in Init.
			// RefreshUI does nothing until Init has set Info.
			_priceLabel = this.gameObject.transform.Find("CoinIcon/CoinLabel").GetComponent<UILabel>();
		}

		public override void Init(object obj)
		{
			// Init can run again when the item is rebound to other data, so these null checks keep
			// one CommonIcon and one ItemIconLoad per item instead of adding new components each
			// time.
			if (_itemIcon == null)
			{
				_itemIcon = AssetManager.AddUIComponent<CommonIcon>(this.gameObject.transform.Find("ItemIcon").gameObject);
				_itemIcon.SetSize(80, 80);
				// Lets a drag that starts on the icon scroll the surrounding list.
				_itemIcon.AddComponent<UIDragScrollView>();
			}

			if (_costItemIcon == null)
			{
				_costItemIcon = this.gameObject.transform.Find("CoinIcon/Icon").AddComponent<ItemIconLoad>();
			}
			
			_baseInfo = obj as HotfixCurrencyLoopBaseInfo;
			// Info is cleared first, so a binding with no "info" entry, or with a value of another
			// type, leaves Info null. RefreshUI then draws nothing instead of the previous entry.
			Info = null;
			if (_baseInfo != null)
			{
				object v;
				if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out v))
				{
					Info = v as ActivityShopItemInfo;
				}
			}

		}

		public override void OnDisable()
		{
			ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
			UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
			App.Property.ItemManager.OnCountChange -= OnCountChange;
			if (_itemIcon != null)
			{
				// Drops any tip registered on the icon's object while the item is hidden.
				TipsManager.UnRegister(_itemIcon.gameObject);
			}
		}

		public override void OnEnable()
		{
			ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
			UIEventListener.Get(this.gameObject).onClick += OnItemClick;
			App.Property.ItemManager.OnCountChange += OnCountChange;
		}

		public override void OnDestory()
		{
		}

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			if (this.Info != null)
			{
				this.RefreshPrice();
				this.RefreshCommodity();
			}
		}

		public override void Start()
		{
		}

		private void RefreshPrice()
		{
			if (Info.activityDef.getList != null)
			{
				List<AwardInfoDefinition> awardInfos = Info.activityDef.costList.list;

				if (awardInfos.Count > 0)
				{
					AwardInfoDefinition awardInfoDef = awardInfos[0];

					// Only the first cost entry is shown. For example, a cost list of [20 of item
					// A, 5 of item B] displays item A with 20.
					_costItemIcon.Init(awardInfoDef.id);

					// The color is set only for cost type 5; for other types the label keeps its
					// earlier text. With a count of 20 and 15 owned the number is orange-red; with
					// 20 or more owned it is yellow-green.
					if (awardInfoDef.type == 5)
					{
						long own = App.Property.ItemManager.GetItemCount(awardInfoDef.id);
						if (awardInfoDef.count > own)
						{
							_priceLabel.text = TextColorUtil.GetOrangeRed(TextUtil.ShowCostNum(awardInfoDef.count));
						}
						else
						{
							_priceLabel.text = TextColorUtil.GetYellowGreen(TextUtil.ShowCostNum(awardInfoDef.count));
						}
					}
				}
			}
		}
		private void OnCountChange(uint arg1, long arg2)
		{
			// Any item count change redraws the price, because the color depends on how many of
			// the cost item are owned.
			this.RefreshPrice();
		}
		private void RefreshCommodity()
		{
			// 商品物品
			List<AwardInfoDefinition> awardInfos = Info.activityDef.getList.list;

			if (awardInfos.Count > 0)
			{
				AwardInfoDefinition awardInfoDef = awardInfos[0];
				// Only the first reward is shown, at its count, with its tip opened by clicking
				// the icon.
				UIUtil.UpdateIconShow(_itemIcon, awardInfoDef.id, awardInfoDef.type, awardInfoDef.count, false, _itemIcon.gameObject, TipsTriggerType.Click, 2);

			}
		}
		private void OnItemClick(GameObject go)
		{
			if (Info.activityDef == null)
			{
				return;
			}
			// The checks run in order: open state, then exchange limit, then owned cost. Each
			// failure shows a float tip and stops.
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

			List<AwardInfoDefinition> awardInfos = this.Info.activityDef.costList.list;
			if (awardInfos != null && awardInfos.Count > 0)
			{
				AwardInfoDefinition costInfo = awardInfos[0];
				long own = Dalnoro.App.Property.ItemManager.GetItemCount(costInfo.id);
				// ShowGetPanel is called only when the cost exceeds what is owned, because &&
				// stops at the first false operand. The shortage tip appears only when
				// ShowGetPanel returns false.
				if (costInfo.count > own && !CostManager.ShowGetPanel(costInfo.id))
				{
					UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足，无法兑换"), ItemDefined.GetInstance().GetItemName(costInfo.id)), 1);
					return;
				}
				string text = string.Format(LangDefined.GetText("是否消耗{0}，购买该物品"), ItemDefined.GetInstance().GetItemName(costInfo.id));
				// The award request is sent only after the player confirms. The dialog's callback
				// argument is not read.
				UIManager.ShowAlert("DefaultConfirmAlertPanel", text, delegate (object bbbbc)
				{
					ActivityManager.ReqGetActivityAward(Info.activityDef.id, Info.activityDef.subId, null, 0);
				}, null);
			}
		}

		private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
		{
		}
	}
}
