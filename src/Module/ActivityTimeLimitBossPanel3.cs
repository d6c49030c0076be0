/*
 * Shows a time-limited boss activity: the player's best damage, remaining challenges, rank, a
 * scrolling leaderboard, the boss model and a countdown, plus an optional carnival task entry.
 * Init looks up the boss definition and the first related activity of type carnival, runs each
 * Refresh step, and registers RefreshTime to run every second. OnEnable hooks the button clicks
 * and manager events, and OnDisable unhooks them. Rank, award and join events each re-run only the
 * matching refresh. A challenge opens a fight setup panel, and its go callback gives the fight
 * parameters to the shared boss handler, which is then asked to fight.
 */
using Qingame.Utils;
using Qingame.XLua.RegisterPanel;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	[XLuaRegisterPanel("ActivityTimeLimitBossPanel3")]
	public class ActivityTimeLimitBossPanel3 : IGameHotFixActivityPanelInterface
	{
		/// <summary>
		/// Row prefab taken from the PrefabMount; it is the template for every leaderboard entry in
		/// the loop scroll view.
		/// </summary>
		private GameObject ActivityTimeLimitBossRankItem3;
		private PrefabMount _prefabMount;
		private GameObject _detailBtn;
		private HotfixCurrencyLoopScrollView _sv;
		private UILabel _maxDamageLabel;
		private UILabel _rankLabel;
		private UILabel _challengeNumLabel;
		private UILabel _timeLabel;
		private GameObject _rankAwardBtn;
		private GameObject _challengeBtn;
		private UIModelView _model;
		/// <summary>
		/// Task entry hosted on the TaskItem child; it is shown only when RefreshChallengeList
		/// finds a normal carnival prize.
		/// </summary>
		private ActivityTimeLimitBossItem3 _item;
		private GameObject _taskButton;
		/// <summary>
		/// Boss settings for the current activity, looked up by id in Init; null leaves the model
		/// view unset.
		/// </summary>
		private ActivityTimeLimitBossDefinition _def;
		/// <summary>
		/// First related activity of type carnival, or null, which hides the task entry and its
		/// button.
		/// </summary>
		private ActivityInfo _carnivalInfo;

		public override void ActivityListInfoToReset()
		{
		}

		public override void Awake()
		{
			_prefabMount = transform.GetComponent<PrefabMount>();

			ActivityTimeLimitBossRankItem3 = _prefabMount.GetGameObject("ActivityTimeLimitBossRankItem3");
			_timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
			// The loop scroll view component is added here at runtime, and the Grid child below
			// only supplies its cell sizes and cells per line.
			_sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
			var grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
			if (grid != null)
			{
				// A maxPerLine of zero is replaced by one, so the view always gets at least one
				// cell per line; a grid with maxPerLine 3 passes 3 through unchanged.
				if (grid.maxPerLine == 0)
				{
					_sv.ConfigScrollView(ActivityTimeLimitBossRankItem3, ArrangeDirection.Horizontal, grid.cellWidth, grid.cellHeight, 0, 1);
				}
				else
				{
					_sv.ConfigScrollView(ActivityTimeLimitBossRankItem3, ArrangeDirection.Horizontal, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
				}
			}
			else
			{
				// Fallback cell size of 240 by 130, one per line, when the Grid child has no
				// UIGrid.
				_sv.ConfigScrollView(ActivityTimeLimitBossRankItem3, ArrangeDirection.Horizontal, 240, 130, 0, 1);
			}

			UIUtil.UpdatePanelOrder(_sv.transform.GetComponent<UIPanel>(), 1);
			_maxDamageLabel = transform.Find("MaxDamageNumLabel").GetComponent<UILabel>();
			_rankLabel = transform.Find("RankNumLabel").GetComponent<UILabel>();
			_challengeNumLabel = transform.Find("ChallengeNumLabel").GetComponent<UILabel>();
			_rankAwardBtn = transform.Find("RankAwardBtn").gameObject;
			_challengeBtn = transform.Find("ChallengeBtn").gameObject;
			_detailBtn = transform.Find("DetailBtn").gameObject;

			var t = transform.Find("TaskItem").AddComponent<HotfixItem>();
			t.InitWithHotfixName(typeof(ActivityTimeLimitBossItem3).Name);
			// The hosted panel is read back by a cast, so _item is null if HotfixItem hosts some
			// other type.
			_item = t.panel as ActivityTimeLimitBossItem3;
			_taskButton = transform.Find("TaskButton").gameObject;
		}

		public override void CompleteBg(GameObject go)
		{
		}

		public override void CompleteTitle(GameObject go)
		{
		}

		public override void Init(ActivityInfo info)
		{
			// The model view is added on the first Init only and reused by later calls.
			if (_model == null)
			{
				_model = transform.Find("Model").AddComponent<UIModelView>();
			}
			// Both lookups are cleared before being resolved again, so a panel reused for another
			// activity keeps nothing from the previous one.
			_def = null;
			_carnivalInfo = null;
			_def = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(info.id);
			// Relation ids are scanned in order and the first one that exists and has type
			// carnival wins.
			if (info.definition.relationIds != null && info.definition.relationIds.Length > 0)
			{
				for (int i = 0; i < info.definition.relationIds.Length; i++)
				{
					ActivityInfo temp = ActivityManager.GetActivityInfo(info.definition.relationIds[i]);
					if (temp != null && temp.definition.type == "carnival")
					{
						_carnivalInfo = temp;
						break;
					}
				}
			}
			RefreshChallengeList();
			RefreshBtnState();
			RefreshInfo();
			RefreshRankInfo();
			RefreshModel();
			RefreshTime();
			// Removing before adding keeps a single per-second callback even when Init runs
			// several times.
			Tick.RemoveSecondsInvoke(RefreshTime);
			Tick.AddSecondsInvoke(RefreshTime);
		}

		private void RefreshModel()
		{
			// Chain of lookups: definition, then challenge level, then its boss monster; any
			// missing link leaves the model untouched.
			if (_def != null && _def.ChallengeLevelId > 0)
			{
				var levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(10011, _def.ChallengeLevelId);
				if (levelDef != null && levelDef.bossId > 0)
				{
					var monsterDef = MonsterDefined.GetInstance().GetMonsterDefinition(levelDef.bossId);
					if (monsterDef != null)
					{
						this._model.InitNew(monsterDef.unitId, monsterDef.rank, 100, null, null, "idle");
					}
				}
			}
		}

		private void RefreshRankInfo()
		{
			var rankList = ActivityManager.GetRank(activityInfo.id);
			// Missing rank data, or data cached more than 300 seconds ago, triggers a new request;
			// the old cache is still shown meanwhile, and the reply comes back through OnRankRank,
			// which calls this method again.
			if (rankList == null || (TimeManager.GetServerLocalDateTime() - rankList.CacheTime).TotalSeconds > 300.0)
			{
				HotfixActivityManager.ReqRankInfo(activityInfo.id);
			}
			// A rank of zero or less counts as not ranked and shows the localized not-ranked text.
			if (rankList != null && rankList.rank > 0)
			{
				_rankLabel.text = rankList.rank.ToString();
			}
			else
			{
				_rankLabel.text = LangDefined.GetText("未上榜");
			}
			// Each entry is wrapped under the key "info", which
			// ActivityTimeLimitBossRankItem3.Init reads back.
			var list = new List<HotfixCurrencyLoopBaseInfo>();
			if (rankList != null && rankList.list != null)
			{
				for (int i = 0; i < rankList.list.Count; i++)
				{
					var item = new HotfixCurrencyLoopBaseInfo();
					item.hotfixExtendedDict = new Dictionary<string, object>();
					item.hotfixExtendedDict["info"] = rankList.list[i];
					list.Add(item);
				}
			}
			_sv.Init(list, -1);
		}

		private void SetBtnRedPoint(GameObject gameObject, bool idRed)
		{
			var redPoint = gameObject.transform.Find("RedPoint");
			if (redPoint != null)
			{
				redPoint.gameObject.SetActive(idRed);
			}
		}

		public void RefreshInfo()
		{
			var data = HotfixActivityManager.activityTimeLimitBossHandler.GetData(activityInfo.id);
			// N0 formats with the current culture's digit grouping and no decimals, e.g. 1234567
			// becomes 1,234,567 in an English culture.
			_maxDamageLabel.text = data.maxDamage.ToString("N0");
			int challengeCount = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(activityInfo.id);
			_challengeNumLabel.text = challengeCount.ToString();
		}

		private void RefreshChallengeList()
		{
			// Without a carnival activity both the task entry and its button are hidden and
			// nothing else runs.
			if (_carnivalInfo == null)
			{
				_item.gameObject.SetActive(false);
				_taskButton.SetActive(false);
				return;
			}
			_taskButton.SetActive(true);
			ActivityInfo pileInfo = null;
			List<PilePrizeInfo> list = null;
			var childList = _carnivalInfo.definition.childList;
			var sequence = ActivityRewardShowUtil.GetSequence(_carnivalInfo).ToString();
			// Keeps only the children whose passHotData matches the carnival's current sequence.
			childList = childList.FindAll(x => ActivityRewardShowUtil.IsEqualSequce(sequence, x.passHotData));

			PilePrizeInfo normalInfo = null;
			PilePrizeInfo superInfo = null;
			ActivityCarnivalDefinition activityCarnivalDefinition = null;
			for (int j = 0; j < childList.Count; j++)
			{
				var def = childList[j] as ActivityCarnivalDefinition;
				// Prize lists are fetched per related activity, and consecutive children with the
				// same relatedId reuse the last list. A missing related activity makes the list
				// null, and that child is skipped.
				if (pileInfo == null || pileInfo.id != def.relatedId)
				{
					pileInfo = ActivityManager.GetActivityInfo(def.relatedId);
					list = null;
					if (pileInfo != null)
					{
						list = ActivityManager.activityPilePrizeHandler.GetListById(pileInfo);
					}
				}
				if (list != null)
				{
					normalInfo = list.Find(p => p.subId == def.normalSubId);
					superInfo = list.Find(p => p.subId == def.superSubId);
					activityCarnivalDefinition = def;

					// The loop stops at the first child whose normal prize is still unclaimed. If
					// every one is claimed, the values from the last child that had a prize list
					// remain.
					if (normalInfo != null)
					{
						if (!normalInfo.hasGetAward)
						{
							break;
						}
					}
				}

			}
			// The item is shown and filled only when a normal prize was found; otherwise its
			// active state is left as it was.
			if (normalInfo != null)
			{
				_item.gameObject.SetActive(true);
				_item.Init(activityCarnivalDefinition, normalInfo, superInfo);
			}
		}

		private void RefreshBtnState()
		{
			int challengeCount = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(activityInfo.id);
			// The red point on the challenge button marks that challenges remain.
			bool idRed = challengeCount > 0;
			SetBtnRedPoint(_challengeBtn, idRed);
		}

		public override void OnDestory()
		{
			Tick.RemoveSecondsInvoke(RefreshTime);
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_challengeBtn).onClick += OnClickChallege;
			UIEventListener.Get(_rankAwardBtn).onClick += OnClickRankAwardBtn;
			UIEventListener.Get(_detailBtn).onClick += OnClickDetail;
			UIEventListener.Get(_taskButton).onClick += OnTaskClick;
			ActivityManager.OnJoinActivityEvent += OnJoinActivityResult;
			ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
			HotfixActivityManager.OnGetRankInfo += OnRankRank;
		}

		public override void OnDisable()
		{
			UIEventListener.Get(_challengeBtn).onClick -= OnClickChallege;
			UIEventListener.Get(_rankAwardBtn).onClick -= OnClickRankAwardBtn;
			UIEventListener.Get(_detailBtn).onClick -= OnClickDetail;
			UIEventListener.Get(_taskButton).onClick -= OnTaskClick;
			ActivityManager.OnJoinActivityEvent -= OnJoinActivityResult;
			ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
			HotfixActivityManager.OnGetRankInfo -= OnRankRank;
			// Also stops the per-second time refresh, which only Init adds back.
			Tick.RemoveSecondsInvoke(RefreshTime);
		}

		private void OnTaskClick(GameObject go)
		{
			UIManager.ShowModule(Enums.HotfixUIModuleName.ActivityTimeLimitBossTaskPanel, _carnivalInfo);
		}

		/// <summary>
		/// Any rank reply reloads the rank info, whatever activity id it carries.
		/// </summary>
		private void OnRankRank(uint arg1, uint? arg2)
		{
			RefreshRankInfo();
		}

		private void OnClickDetail(GameObject go)
		{
			UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
		}

		private void OnGetActivityAwardEvent(uint activityId, uint subId, string type)
		{
			// Only award events for the linked carnival rebuild the task entry.
			if (_carnivalInfo != null && activityId == _carnivalInfo.id)
			{
				RefreshChallengeList();
			}
		}

		private void OnClickRankAwardBtn(GameObject go)
		{
			UIManager.ShowModule(Enums.HotfixUIModuleName.TimeLimitBossRankAwardPanel2, activityInfo);
		}

		private void OnClickChallege(GameObject go)
		{
			int challengeCount = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(activityInfo.id);
			// With no challenges left a tip is shown and the fight setup panel is not opened.
			if (challengeCount <= 0)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("今日挑战次数已用尽"));
				return;
			}
			var fightParam = new FightParam(57, null, null);
			fightParam.isSaveMode = false;
			fightParam.extraInfo = activityInfo;
			// The setup panel carries this activity as extraInfo and calls OnChallegeFightClickGo
			// when the player confirms.
			fightParam.goCallBack = OnChallegeFightClickGo;
			UIManager.ShowModule("FightSettingPanel2", fightParam);
		}

		public void OnChallegeFightClickGo(FightParam fightParam)
		{
			// Parameters and activity are stored as shared state on the boss handler before
			// ReqFight is called.
			HotfixActivityManager.activityTimeLimitBossHandler.lastFightParamTemp = fightParam;
			HotfixActivityManager.activityTimeLimitBossHandler.activityInfo = activityInfo;
			HotfixActivityManager.activityTimeLimitBossHandler.ReqFight(activityInfo, false);
		}

		public void OnJoinActivityResult(uint activityId, uint subId, string type, int? parm)
		{
			// A join of this activity only updates the challenge red point; the labels set by
			// RefreshInfo are not touched here.
			if (activityId == activityInfo.id)
			{
				RefreshBtnState();
			}
		}

		private void RefreshTime()
		{
			// Runs once from Init and then every second through Tick until OnDisable or OnDestory
			// removes it.
			ActivityManager.GetActivityTimeDes(out var timeDes, activityInfo, true);
			_timeLabel.text = timeDes;
		}

		public override void Start()
		{
		}
	}
}
