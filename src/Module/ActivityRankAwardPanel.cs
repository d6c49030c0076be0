/*
 * Drives a ranked activity panel: a recycling list of reward tiers, the player's own score and
 * rank, the rewards of the tier that rank falls in, and a countdown. Awake finds the widgets and
 * registers the row prefab. Init must then receive an ActivityInfo; it builds one row info per
 * child definition, picks the countdown target and starts a per-second tick. RefreshUI reads the
 * player's rank record and fills a pooled icon grid through RefreshIconList, hiding icons left
 * over from earlier fills. The tick stops on disable, or once the countdown passes zero.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
	public class ActivityRankAwardPanel : IGameHotFixPanelInterface
    {
		/// <summary>
		/// Icons are kept across refreshes; slots past the current reward count are hidden, not
		/// destroyed.
		/// </summary>
		ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
		List<HotfixCurrencyLoopBaseInfo> _infoList = new List<HotfixCurrencyLoopBaseInfo>();

		private PrefabMount _prefabMount;

		private HotfixCurrencyLoopScrollView _rankSv;
		ActivityInfo _activityInfo;
		UILabel _scoreLabel;
		UILabel _scoreDesLabel;
		UILabel _rankLabel;

		//下一天截止日
		private System.DateTime _dateTime;
		private UILabel _timeLabel;
		//奖励列表相关参数
		UIScrollView _sv;
		UIGrid _grid;

		private UILabel _minScoreLabel;
		private UILabel _desLabel;
		public override void Awake()
        {
			_prefabMount = transform.GetComponent<PrefabMount>();
			 _rankSv = transform.Find("RankView").AddComponent<HotfixCurrencyLoopScrollView>();
			var item = _prefabMount.GetGameObject("ActivityRankAwardItem");
			// Each row built from this prefab is tagged with the hotfix item name
			// ActivityRankAwardItem.
			item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "ActivityRankAwardItem";
			var gridTras = _rankSv.transform.Find("Grid");
			UIGrid grid = gridTras.GetComponent<UIGrid>();
			// Without a UIGrid on the Grid child, fixed 100 by 120 cells are used; otherwise the
			// grid's own cell size is used.
			if (grid == null)
			{
				_rankSv.ConfigScrollView(item, ArrangeDirection.Vertical, 100, 120, 0, 1);
			}
			else
			{
				_rankSv.ConfigScrollView(item, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, 1);
			}
			_rankSv.immediatelyNum = 5;
			_rankSv.isImmediately = true;

			var tran = transform.Find("SelftRank");
			_scoreLabel = tran.Find("ScoreLabel").GetComponent<UILabel>();
			_rankLabel = tran.Find("RankLabel").GetComponent<UILabel>();

            //奖励列表相关参数
            _sv = tran.Find("ScrollView").GetComponent<UIScrollView>();
			_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
			_timeLabel = tran.Find("TimeLabel").GetComponent<UILabel>();

			_minScoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

            _scoreDesLabel = tran.Find("ScoreLabel/Label (1)").GetComponent<UILabel>();
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			// obj must be an ActivityInfo, since the next line dereferences the cast result with
			// no check.
			_activityInfo = obj as ActivityInfo;
			_desLabel.text = _activityInfo.definition.des;
			_scoreDesLabel.text = string.Format(LangDefined.GetText("您的当前{0}"), RankSystemHelper.ActivityToScoreName(_activityInfo));
			_infoList.Clear();
			var minScore = 0u;
			for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
			{
				var def = _activityInfo.definition.childList[i] as ActivityRankDefinition;
				HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
				info.hotfixExtendedDict = new Dictionary<string, object>();
				// Rows read their tier definition back from the "def" key of this dictionary.
				info.hotfixExtendedDict["def"] = def;
				_infoList.Add(info);
				if (def.minScore > minScore)
				{
					minScore = def.minScore;
				}
			}
			_minScoreLabel.gameObject.SetActive(false);

			_activityInfo = obj as ActivityInfo;
			// With param 1 the countdown runs to the next server-local midnight, capped at endTime
			// unless endTime is MinValue; at 14:30 the target is 00:00 the next day, but an
			// endTime of 20:00 that day wins.
			if (_activityInfo.definition.param == 1)
			{
				_dateTime = TimeManager.GetServerLocalDateTime();
				_dateTime = new System.DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day);
				_dateTime = _dateTime.AddDays(1);
				if (_dateTime >= _activityInfo.endTime && _activityInfo.endTime != System.DateTime.MinValue)
				{
					_dateTime = _activityInfo.endTime;
				}
			}
			else
			{
				_dateTime = _activityInfo.endTime;
			}
			// Removing before adding keeps a repeated Init from registering RefresTime twice.
			Tick.RemoveSecondsInvoke(RefresTime);
			Tick.AddSecondsInvoke(RefresTime);
			RefresTime();
			RefreshUI();
		}

		private void RefresTime()
        {
			// TotalSeconds is truncated to whole seconds; once it goes negative the tick
			// unregisters itself and the label shows zero.
			var s = _dateTime - TimeManager.GetServerLocalDateTime();
			if (s.TotalSeconds >= 0)
			{
				_timeLabel.text = TimeUtil.Format((uint)s.TotalSeconds, false, true);

			}
			else
			{
				Tick.RemoveSecondsInvoke(RefresTime);
				_timeLabel.text = "00:00:00";
			}
		}

		public override void OnClose(GameObject button = null)
		{

		}

		public override void OnDestory()
		{

		}

		public override void OnDisable()
		{
			Qingame.Utils.Tick.RemoveSecondsInvoke(RefresTime);
			_iconList.OnDisable();
		}

		public override void OnEnable()
		{

		}

		void RefreshUI()
        {
			_rankSv.Init(_infoList);
			//获得自己的积分和排名数据
			var info = ActivityManager.GetRank(_activityInfo.id);

			// With no rank record the score shows 0, the rank shows as unlisted and every reward
			// icon is hidden.
			if (info == null)
			{
				_scoreLabel.text = "0";
				_rankLabel.text = LangDefined.GetText("未上榜");
				NGUITools.SetActiveChildren(_grid.gameObject, false);
			}
			else
			{
				_scoreLabel.text = info.score.ToString();

				ActivityRankDefinition def = null;
				// Rank 0 means unranked; otherwise the first tier whose inclusive start to end
				// range holds the rank is used, so rank 7 against tiers 1-3 and 4-10 picks 4-10.
				if (info.rank != 0)
				{
					_rankLabel.text = string.Format(LangDefined.GetText("第{0}名"), info.rank);
					for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
					{
						var rankDef = _activityInfo.definition.childList[i] as ActivityRankDefinition;
						if (rankDef.start <= info.rank && rankDef.end >= info.rank)
						{
							def = rankDef;
							break;
						}
					}
				}
				else
				{
					_rankLabel.text = LangDefined.GetText("未上榜");
				}

				if (def != null)
				{
					var count = 0;
					// A score at or above the tier's minScore earns getList2; below it, getList.
					if (info.score >= def.minScore)
					{
						count = RefreshIconList(count, def.getList2.list);
					}
					else
					{
						count = RefreshIconList(count, def.getList.list);
					}

					var list = _iconList.GetList();
					// Hide icons left from an earlier, longer fill; if five were shown before and
					// three now, slots 3 and 4 are hidden.
					for (int i = count; i < list.Count; i++)
					{
						if (list[i] != null)
						{
							list[i].gameObject.SetActive(false);
						}
					}
					_grid.Reposition();
					_sv.ResetPosition();
				}
				else
				{
					NGUITools.SetActiveChildren(_grid.gameObject, false);
				}
			}
		}

		/// <summary>
		/// Fills icons starting at slot index, reusing pooled icons first and taking new ones from
		/// the shared icon cache after that. Returns the next free slot, so the caller knows where
		/// the filled icons end.
		/// </summary>
		private int RefreshIconList(int index, List<AwardInfoDefinition> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var def = list[i];
				CommonIcon icon = null;
				if (index < _iconList.Count)
				{
					icon = _iconList[index];
					icon.gameObject.SetActive(true);
				}
				else
				{
					icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
					_iconList.Add(icon);
				}
				// Lets a drag that starts on an icon still scroll the reward view.
				if (icon.transform.GetComponent<UIDragScrollView>() == null)
				{
					icon.transform.AddComponent<UIDragScrollView>();
				}
				UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject, TipsTriggerType.DOWN);
				index++;
			}
			return index;
		}

		public override void Start()
        {

        }
	}
}
