/*
 * Renders one cumulative reward entry inside a scrolling list and lets the player claim it by
 * clicking. Init takes the reward definition and activity info out of the item's extended
 * dictionary. RefreshUI then compares the activity step with the reward's threshold for the
 * current cycle. Reached and unclaimed shows the CanGet marker; already claimed grays the award
 * icons. Clicks on the item or its icons run the same check and send a claim request only when the
 * reward is claimable.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityDailyShopPileItem : IGameHotFixLoopItemInterface
	{
		#region 字段
		/// <summary>
		/// Icons built for this item so far, reused on every refresh; entries beyond the current
		/// award count are hidden, not removed.
		/// </summary>
		private ListCache<CommonIcon> _itemList = new ListCache<CommonIcon>(null);


		private GameObject _canGet;
		private UIGrid _grid;
		private UILabel _dayLabel;

		private HotfixCurrencyLoopBaseInfo _baseInfo;
		private ActivityDailyShopDefinition _def;
		private ActivityInfo _info;
		#endregion
		#region 方法

		public override void Awake()
		{
			_canGet = gameObject.transform.Find("CanGet").gameObject;
			_grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
			_dayLabel = gameObject.transform.Find("DayLabel").GetComponent<UILabel>();

		}

		public override void Init(object obj)
		{
			// Only stores data; RefreshUI must be called afterwards. A missing key leaves _def or
			// _info null, which the refresh and the click handler treat as no data.
			_baseInfo = obj as HotfixCurrencyLoopBaseInfo;
			_def = null;
			_info = null;
			if (_baseInfo.hotfixExtendedDict != null)
			{
				object defobj;
				if (_baseInfo.hotfixExtendedDict.TryGetValue("def", out defobj))
				{
					_def = defobj as ActivityDailyShopDefinition;
				}
				object infoobj;
				if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out infoobj))
				{
					_info = infoobj as ActivityInfo;
				}
			}
		}

		private void RefreshItemList(bool isGray)
		{
			int count = 0;
			//奖励物品列表
			if (_def != null)
			{
				_dayLabel.text = string.Format(LangDefined.GetText("购买{0}天"), _def.day);
				// At most ShowNum + 1 icons are shown: 5 awards with ShowNum 3 clamp showCount
				// from 4 to 3, and the loop draws indices 0 to 3. An empty award list gives -1 and
				// draws none.
				int showCount = _def.getAwards.list.Count - 1;
				if (showCount > ActivityDailyShopPilePanel.ShowNum)
				{
					showCount = ActivityDailyShopPilePanel.ShowNum;
				}
				while (count <= showCount)
				{
					var item = _def.getAwards.list[count];
					CommonIcon icon = null;
					if (count >= _itemList.Count)
					{
						// New icons come from the shared icon pool and are attached under the
						// grid.
						icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
						_itemList.Add(icon);
					}
					else
					{
						icon = _itemList[count];
						icon.gameObject.SetActive(true);
					}
					icon.SetSize(100, 100, false);
					if (icon.GetComponent<UIDragScrollView>() == null)
					{
						icon.AddComponent<UIDragScrollView>();
					}
					// Removing before adding keeps a reused icon from holding the handler twice.
					UIEventListener.Get(icon.gameObject).onClick -= OnIconClick;
					UIEventListener.Get(icon.gameObject).onClick += OnIconClick;
					UIUtil.UpdateIconShow(icon, item.id, item.type, item.count, false, icon.gameObject, TipsTriggerType.OnPress);
					icon.SetGray(isGray);
					// Gray and selected both follow isGray, which is true only for a reward
					// already claimed.
					icon.isSelect = isGray;
					count++;
				}
			}
			//裁剪
			for (int i = count; i < _itemList.Count; i++)
			{
				_itemList[i].gameObject.SetActive(false);
			}
			_grid.Reposition();
		}

		private void OnIconClick(GameObject go)
		{
			if (this.gameObject.activeSelf)
			{
				if (_info != null && _def != null)
				{
					if (ActivityManager.GetActivityOpenState(_info) == ActivityOpenState.InActivity)
					{
						var shopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(_info);
						int loop = (int)shopInfo.loop;
						// Same threshold rule as the display: reward day plus loop times maxDay.
						long step = _def.day + loop * shopInfo.maxDay;
						if (_info.step >= step)
						{
							if (!shopInfo.IsGeted(_def, loop))
							{
								// Reached and unclaimed sends the claim request; a reward already
								// claimed ignores the click.
								ActivityManager.ReqJoinActivity(_info.id, _def.subId);
							}
						}
						else
						{
							UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件,无法领取"), 1f);
						}
					}

					else
					{
						UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1f);
					}
				}
			}
		}

		public override void OnDestory()
		{
		}

		public override void OnDisable()
		{
			// Detaches the click handler from every cached icon and from the item root, then runs
			// the cache's own disable step.
			var list = _itemList.GetList();
			for (int i = 0; i < list.Count; i++)
			{
				var go = list[i];
				if (go != null)
        {
					UIEventListener.Get(go.gameObject).onClick -= OnIconClick;
				}
			}
      _itemList.OnDisable();
			UIEventListener.Get(this.gameObject).onClick -= OnIconClick;
		}

		public override void OnEnable()
		{
			// Clicking anywhere on the item root is handled the same way as clicking an icon.
			UIEventListener.Get(this.gameObject).onClick += OnIconClick;
		}

		public override void OnItemSelected(bool flag)
		{
		}

		public override void PlayStartTween(float delay, float time)
		{
		}

		public override void RefreshUI()
		{
			// Despite its name, this flag becomes true only when the reward is already claimed,
			// and it is passed on to gray the icons.
			bool canGet = false;
			if (_def != null && _info != null)
			{
				var shopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(_info);
				int loop = (int)shopInfo.loop;
				long step = _def.day + loop * shopInfo.maxDay;
				if (_info.step >= step)
				{
					if (shopInfo.IsGeted(_def, loop))
					{
						_canGet.SetActive(false);
						canGet = true;
					}
					else
					{
						// Threshold reached and not yet claimed: the CanGet marker shows.
						_canGet.SetActive(true);
					}
				}
				else
				{
					_canGet.SetActive(false);
				}
			}

			RefreshItemList(canGet);
		}

		public override void Start()
		{
		}
		#endregion
	}
}
