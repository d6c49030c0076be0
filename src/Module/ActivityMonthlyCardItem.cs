/*
 * Shows one purchasable monthly card: its price, the rewards granted at once, the daily rewards
 * for the player's current VIP level, and the time left on an active card. Init takes an
 * ActivityInfo and collects its child ActivityCardDefinitions. It then resolves the award
 * definition from the first card's payId, and from that award the pay definition, before drawing
 * every section. The card counts as bought while the award's last alter date, taken from
 * AwardManager or else the user's creation time, lies in the future. While enabled the item
 * redraws on every seconds tick and on VIP, award-value and item-count changes. The buy button
 * sends a payment request unless the remaining time has reached the configured limit.
 */
using System;
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Qingame.Utils;

using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Award;
using Dalnoro.Enums;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.Channel;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
	/// <summary>
	/// 推广月卡 item
	/// </summary>
	public class ActivityMonthlyCardItem : IGameHotFixItemInterface
	{

		private UILabel _moneyLabel;
		private UILabel _remainingDayLabel;
		private GameObject _buyedButton;
		private GameObject _buyButton;
		private UIGrid _immeGrid;
		private UIScrollView _immeSv;
		private UIGrid _dayGrid;
		private UIScrollView _daySv;
		private CommonIcon _CostIcon;

		/// <summary>
		/// The icon caches keep every CommonIcon created so far, so later redraws reuse icons by
		/// index instead of adding new ones.
		/// </summary>
		private ListCache<CommonIcon> _immeIcons = new ListCache<CommonIcon>(null);
		private ListCache<CommonIcon> _dayIcons = new ListCache<CommonIcon>(null);
        /// <summary>
        /// Filled in the order Tu0, Tu1, Tu3, Tu2, so SetTexture(2) shows Tu3 and SetTexture(3)
        /// shows Tu2.
        /// </summary>
        private List<GameObject> _textures = new List<GameObject>();

		private ActivityInfo _activityInfo;
		private ActivityCardInfo _cardInfo;
		private List<ActivityCardDefinition> _cardDefList = new List<ActivityCardDefinition>();
		private AwardDefinition _awardDef;
		private PayDefinition _payDef;

		public bool _canBuy = true;

		/// <summary>
		/// Seconds in one day; used as the divisor for day counts and as the multiplier that turns
		/// day limits into seconds.
		/// </summary>
		private int _days = 86400;
		/// <summary>
		/// Passed through LangDefined.GetText before formatting; {0} receives the award name.
		/// </summary>
		private string _cantBuyTip = "{0}累计天数已超过上限,不可购买";


		/// <summary>
		/// The two values SetInfo writes into CurState; CurState starts at 0, which is neither,
		/// until SetInfo has run.
		/// </summary>
		public static byte buyed = 1;
		public static byte nobuy = 2;

		public byte CurState = 0;


		public override void Awake()
		{
			_moneyLabel = base.transform.Find("BuyButton/MoneyLabel").GetComponent<UILabel>();
			_remainingDayLabel = base.transform.Find("remainingDayLabel").GetComponent<UILabel>();


			_buyButton = base.transform.Find("BuyButton").gameObject;
			_buyedButton = base.transform.Find("BuyedButton").gameObject;


			_immeSv = base.transform.Find("UpScroll View").GetComponent<UIScrollView>();
			_immeSv.GetComponent<UIPanel>().addOrder = 4;
			_immeGrid = base.transform.Find("UpScroll View/Grid").GetComponent<UIGrid>();

			_daySv = base.transform.Find("DownScroll View").GetComponent<UIScrollView>();
			_daySv.GetComponent<UIPanel>().addOrder = 4;
			_dayGrid = base.transform.Find("DownScroll View/Grid").GetComponent<UIGrid>();

            _textures.Add(base.transform.Find("Tu0").gameObject);
            _textures.Add(base.transform.Find("Tu1").gameObject);
            _textures.Add(base.transform.Find("Tu3").gameObject);
            _textures.Add(base.transform.Find("Tu2").gameObject);
        }

        public void Init(object data)
        {
			// The cost icon is created once, on the first Init, and reused afterwards.
			if (_CostIcon == null)
			{
				_CostIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("MoneyLabel/CostIcon"));
			}

			// The list is cleared before the null check, so Init(null) leaves it empty and returns
			// without redrawing.
			_cardDefList.Clear();

			if (data == null)
			{
				return;
			}

			_activityInfo = (ActivityInfo)data;
			_cardInfo = ActivityManager.activityCardHandler.GetCardInfo(_activityInfo);

			for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
			{
				_cardDefList.Add(_activityInfo.definition.childList[i] as ActivityCardDefinition);
			}

			// Only the first card's payId selects the award; when no award is found, _payDef keeps
			// whatever value it held before.
			_awardDef = AwardDefined.GetInstance().GetAwardDefinition(_cardDefList[0].payId);
			if (_awardDef!=null)
			{
				_payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_awardDef.id);
			}

			// RefreshUI runs first because it sets CurState, which ShowPrize reads to decide on
			// the renewal suffix.
			RefreshUI();
			ShowImmeAward();
			ShowDayAward();
			ShowPrize();
		}

		public void SetTexture(int index)
		{
			// Hides every texture, then shows the requested one, or the last entry for any index
			// at or past the count; with four entries, index 7 shows Tu2.
			for (int i = 0; i < _textures.Count; i++)
			{
				_textures[i].SetActive(false);
			}
			if (index < _textures.Count)
			{
				_textures[index].SetActive(true);
			}
			else
			{
				_textures[_textures.Count - 1].SetActive(true);
			}
		}
       
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
			UIEventListener.Get(_buyButton).onClick -= OnClickBuy;
			UserManager.OnVipLevelChanged -= OnVipLevelChange;
			AwardManager.OnAwardValueChanged -= OnAwardTimeInfoRefresh;
			Tick.RemoveSecondsInvoke(SecondsInvoke);
			ItemManager.OnCountChange -= OnCountChange;

			if (_dayIcons != null)
				_dayIcons.OnDisable();
			if (_immeIcons != null)
				_immeIcons.OnDisable();
		}

        public override void OnEnable()
        {
			UIEventListener.Get(_buyButton).onClick += OnClickBuy;
			UserManager.OnVipLevelChanged += OnVipLevelChange;
			AwardManager.OnAwardValueChanged += OnAwardTimeInfoRefresh;
			Tick.AddSecondsInvoke(SecondsInvoke);
			ItemManager.OnCountChange += OnCountChange;
		}

        public void RefreshUI()
        {
			SetInfo();
			ShowButtonState();
			RefreshTime();
		}

        public override void Start()
        {

        }

        void SetInfo()
        {
			DateTime dateTime = AwardManager.GetLastAlterDate(_awardDef.id);

			if (dateTime == DateTime.MinValue)
			{
				dateTime =UserManager.createdTime;
			}

			int realSec, t;
			realSec = GetRemainSecond(out t);
			// State comes from the exact seconds until the alter date. Example: an alter date
			// three hours ahead gives 10800, so the state is buyed; zero or less gives nobuy.
			CurState= realSec <= 0 ? nobuy : buyed;
					
		}


		void ShowPrize()
        {
			if (_awardDef ==null)
            {
				return;
            }

			// Only the first cost entry sets the price. Type 10 hides the icon and shows a price
			// string converted for the channel's country code; any other type shows that item's
			// icon with its count.
			AwardInfoDefinition info = _awardDef.cost[0];

			if (info.type == 10)
			{
				if (_payDef == null)
					return;

				_CostIcon.gameObject.SetActive(false);
				_moneyLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), _payDef);
			}
			else
			{
				_CostIcon.gameObject.SetActive(true);
				UIUtil.UpdateIconShow(_CostIcon, info.id, info.type, 0, false, null, TipsTriggerType.Click, 2);
				_CostIcon.SetSize(50,50,false);
				_CostIcon.isShowBorder = false;
				_moneyLabel.text = info.count.ToString();
			}

			if (CurState == buyed)
			{
				// When the card is active, the renewal word is appended after the price text.
				_moneyLabel.text += "续费";
			}
		}

		/// <summary>
		/// Returns the seconds from server local time to the alter date. Through showTime it gives
		/// the seconds to midnight at the start of that date's day, minus one. Example: at 10:00
		/// with an alter date of 15:00 tomorrow, it returns 104400 and showTime is 50400 - 1 =
		/// 50399.
		/// </summary>
		private int GetRemainSecond(out int showTime)
		{
			showTime = 0;

			// Without an award definition both results are zero, so the card counts as not bought
			// and no remaining time is shown.
			if (_awardDef == null)
			{
				return 0;
			}

			DateTime alterDate = AwardManager.GetLastAlterDate(_awardDef.id);
			if (alterDate == DateTime.MinValue)
			{
				alterDate = UserManager.createdTime;
			}

			TimeSpan ts = alterDate - TimeManager.GetServerLocalDateTime();
			int realSec = (int)ts.TotalSeconds;


			TimeSpan st = new DateTime(alterDate.Year, alterDate.Month, alterDate.Day, 0, 0, 0) - TimeManager.GetServerLocalDateTime();
			showTime = (int)st.TotalSeconds;
			showTime = showTime - 1;

			return realSec;
		}


		void RefreshTime()
		{
			int delta;
			GetRemainSecond(out delta);

			// The label is driven by showTime, not the exact remaining seconds. Example: 90061
			// gives 1 day with 3661 left, shown as 1 day 1 hour; below a day, 3725 gives 1 h 2 m 5
			// s. Zero or less hides the label.
			if (delta > 0)
			{
				_remainingDayLabel.gameObject.SetActive(true);
                if (delta >= _days)
                {
					int day = delta / _days;
					delta = delta % _days;
					int ho = delta / 3600;
					_remainingDayLabel.text = string.Format(LangDefined.GetText("{0}天{1}时"), day, ho);
				}
                else
                {
					int ho = delta / 3600;
					delta = delta % 3600;
					int mi = delta / 60;
					delta = delta % 60;
					_remainingDayLabel.text = string.Format(LangDefined.GetText("{0}时{1}分{2}秒"), ho, mi, delta);
				}				
			}
			else
			{
				_remainingDayLabel.gameObject.SetActive(false);
			}
		}

		void ShowImmeAward()
		{
			if (_awardDef == null)
				return;

			List<AwardInfoDefinition> immeAward = _awardDef.reward;

			for (int i = 0; i < immeAward.Count; i++)
			{
				CommonIcon cell = null;
				// Icons already cached are reactivated by index; any further ones are taken from
				// the pool on the grid and appended to the cache. The added UIDragScrollView lets
				// drags on an icon scroll the view.
				if (i < _immeIcons.Count)
				{
					cell = _immeIcons[i];
					cell.gameObject.SetActive(true);
				}
				else
				{
					cell = GameObjectPoolManager.iconCache.AddComponent(_immeGrid.gameObject);
					_immeIcons.Add(cell);
				}
				cell.AddComponent<UIDragScrollView>();
				_immeGrid.repositionNow = true;
				_immeSv.ResetPosition();
				UIUtil.UpdateIconShow(cell, immeAward[i].id, immeAward[i].type, immeAward[i].count, false, cell.gameObject, TipsTriggerType.Click, 2);
				cell.SetSize(90, 90, false);
			}

			// Cached icons beyond the current reward count are hidden rather than destroyed, ready
			// for a later, longer list.
			for (int i = immeAward.Count; i < _immeIcons.Count; i++)
			{
				_immeIcons[i].gameObject.SetActive(false);
			}

			// The left pivot on both grid and view, followed by a reposition and a reset, lays the
			// row out from the left edge.
			_immeGrid.pivot = UIWidget.Pivot.Left;
			_immeSv.contentPivot = UIWidget.Pivot.Left;
			_immeGrid.repositionNow = true;
			_immeSv.ResetPosition();
		}

		void ShowDayAward()
		{
			// Daily rewards come from the first card whose vipLevel equals the current VIP level
			// exactly; if none matches, this section stays as last drawn.
			ActivityCardDefinition _canBuyCardDef = null;
            for (int i = 0; i < _cardDefList.Count; i++)
            {
                if (UserManager.vipLevel == _cardDefList[i].vipLevel)
                {
					_canBuyCardDef = _cardDefList[i];
					break;
                }
            }

			if (_canBuyCardDef != null)
			{
				for (int i = 0; i < _canBuyCardDef.reward.list.Count; i++)
				{
					CommonIcon cell = null;

					if (i < _dayIcons.Count)
					{
						cell = _dayIcons[i];
						cell.gameObject.SetActive(true);
					}
					else
					{
						cell = GameObjectPoolManager.iconCache.AddComponent(_dayGrid.gameObject);
						_dayIcons.Add(cell);
					}
					cell.AddComponent<UIDragScrollView>();
					_dayGrid.repositionNow = true;
					_daySv.ResetPosition();
					UIUtil.UpdateIconShow(cell, _canBuyCardDef.reward.list[i].id, _canBuyCardDef.reward.list[i].type, _canBuyCardDef.reward.list[i].count, false, cell.gameObject, TipsTriggerType.Click, 2);
					cell.SetSize(90, 90, false);
				}

				for (int i = _canBuyCardDef.reward.list.Count; i < _dayIcons.Count; i++)
				{
					_dayIcons[i].gameObject.SetActive(false);
				}

				_dayGrid.pivot = UIWidget.Pivot.Left;
				_daySv.contentPivot = UIWidget.Pivot.Left;
				_dayGrid.repositionNow = true;
				_daySv.ResetPosition();

			}

		}

		void ShowButtonState()
		{
			// The bought button is always hidden, and the buy button shows in both states. The
			// remaining-time label follows CurState here, but RefreshTime runs afterwards in
			// RefreshUI and may hide it again when showTime is not positive.
			_buyedButton.gameObject.SetActive(false);
			_buyButton.gameObject.SetActive(CurState == nobuy || CurState == buyed);

			_remainingDayLabel.gameObject.SetActive(CurState == buyed);
			 ShowPrize();
		}

		void OnClickBuy(GameObject go)
		{
			long limitTime = 0;

			// shopMonthCardId and shopMonthCardLimit are parallel arrays, and the matching index
			// gives a limit in days; a limit of 60 becomes 5184000 seconds. With no match the
			// limit stays 0, so any non-negative remaining time blocks the purchase.
			for (int i = 0; i < ProjectDefined.GetInstance().shopMonthCardId.Length; i++)
			{
				if (ProjectDefined.GetInstance().shopMonthCardId[i] == _awardDef.id)
				{
					limitTime = ProjectDefined.GetInstance().shopMonthCardLimit[i] * _days;
					break;
				}
			}

			int realSec;

			// The out value is overwritten by the return value, so the check uses the exact
			// remaining seconds, not the midnight-based display time.
			realSec = GetRemainSecond(out realSec);

			if (realSec >= limitTime)
			{
				UIManager.ShowFloatTips(string.Format(LangDefined.GetText(_cantBuyTip), _awardDef.name), 1);
				return;
			}

			ChannelManager.PaySend(_awardDef.id);
		}

		private void OnAwardTimeInfoRefresh(AwardTimesInfo info)
		{
			RefreshUI();
		}

		/// <summary>
		/// ShowDayAward depends on the VIP level and is not part of RefreshUI, so a level change
		/// has to redraw it separately.
		/// </summary>
		private void OnVipLevelChange(byte level)
		{
			RefreshUI();
			ShowDayAward();
		}

		private void OnCountChange(uint id, long count)
		{
			RefreshUI();
		}

		private void OnClickGoto(GameObject go)
		{
			
		}

		/// <summary>
		/// Each tick runs the full RefreshUI, so state, button, price text and remaining time are
		/// re-evaluated every second.
		/// </summary>
		private void SecondsInvoke()
		{
			RefreshUI();
		}

	}
}
