/*
 * Panel that lists the challenge entries of a parent activity and offers to buy or shows the
 * activated state. Init takes the parent ActivityInfo, shows its description, sets the buy state
 * and fills a recycling scroll view with one entry per matching child definition. Each entry
 * carries the child definition under "def" and, when found, its normal and super PilePrizeInfo
 * under "normalInfo" and "superInfo". The super infos are also gathered into _superInfos, which
 * the buy click passes with the activity to the activation panel. While enabled, a server push for
 * this activity rebuilds both the state and the list.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	public class ActivityTimeLimitBossTaskPanel : IGameHotFixPanelInterface
	{
		private GameObject ActivityTimeLimitBossTaskItem;
		private HotfixCurrencyLoopScrollView _sv;
		private PrefabMount _prefabMount;
		private UILabel _desLabel;
		private GameObject _buyButton;
		private UILabel _costLabel;
		private GameObject _activation;
		private ActivityInfo _carnivalInfo;
		private List<PilePrizeInfo> _superInfos = new List<PilePrizeInfo>();

		public override void Awake()
		{
			maskClickClose = true;
			_prefabMount = GetComponent<PrefabMount>();
			ActivityTimeLimitBossTaskItem = _prefabMount.GetGameObject("ActivityTimeLimitBossTaskItem");
			_sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

			UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

			// The prefab's grid supplies the cell size. A maxPerLine of 0 is replaced by 1 in that
			// argument, and without a grid a 240 by 130 cell with 1 is used.
			if (grid != null)
			{
				if (grid.maxPerLine == 0)
				{
					_sv.ConfigScrollView(ActivityTimeLimitBossTaskItem, ArrangeDirection.Bottom, grid.cellWidth, grid.cellHeight, 0, 1, false);
				}
				else
				{
					_sv.ConfigScrollView(ActivityTimeLimitBossTaskItem, ArrangeDirection.Bottom, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, false);
				}
			}
			else
			{
				_sv.ConfigScrollView(ActivityTimeLimitBossTaskItem, ArrangeDirection.Bottom, 240, 130, 0, 1, false);
			}

			UIUtil.UpdatePanelOrder(_sv.transform.GetComponent<UIPanel>(), TypeSortingOrder.ORDER_1);

			_desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
			_buyButton = transform.Find("BuyButton").gameObject;
			_costLabel = _buyButton.transform.Find("Label").GetComponent<UILabel>();
			_activation = transform.Find("Activation").gameObject;
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			_superInfos.Clear();

			_carnivalInfo = obj as ActivityInfo;

			if (_carnivalInfo != null)
			{
				_desLabel.text = _carnivalInfo.definition.des;
				RefreshStare();
				RefreshChallengeList();
			}
		}

		private void RefreshChallengeList()
		{
			_superInfos.Clear();

			if (_carnivalInfo == null)
			{
				_sv.Init(null);
				return;
			}

			ActivityInfo carnival = null;
			List<PilePrizeInfo> list = null;

			List<BaseChildActivityDefinition> defList = _carnivalInfo.definition.childList;

			// Children are kept only if ActivityRewardShowUtil.IsEqualSequce matches their
			// passHotData against the parent's current sequence in string form.
			string sequence = ActivityRewardShowUtil.GetSequence(_carnivalInfo).ToString();

			defList = defList.FindAll(x =>
			{
				return ActivityRewardShowUtil.IsEqualSequce(sequence, x.passHotData);
			});

			List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();

			for (int i = 0; i < defList.Count; i++)
			{
				ActivityCarnivalDefinition def = defList[i] as ActivityCarnivalDefinition;

				// Consecutive children with the same relatedId reuse the looked-up activity and
				// prize list. For example, related ids 5, 5, 7 cause two lookups.
				if (carnival == null || carnival.id != def.relatedId)
				{
					carnival = ActivityManager.GetActivityInfo(def.relatedId);
					list = null;

					if (carnival != null)
					{
						list = ActivityManager.activityPilePrizeHandler.GetListById(carnival);
					}
				}

				// A child whose related activity or prize list is missing adds no entry, so infos
				// can be shorter than defList.
				if (list != null)
				{
					PilePrizeInfo normalInfo = list.Find(p => p.subId == def.normalSubId);
					HotfixCurrencyLoopBaseInfo challengeInfo = new HotfixCurrencyLoopBaseInfo();

					challengeInfo.hotfixExtendedDict = new Dictionary<string, object>();
					challengeInfo.hotfixExtendedDict["def"] = def;

					if (normalInfo != null)
					{
						challengeInfo.hotfixExtendedDict["normalInfo"] = normalInfo;
					}

					// Each super prize found is collected in list order, and this collection is
					// what OnBuyClick hands to the activation panel.
					PilePrizeInfo superInfo = list.Find(p => p.subId == def.superSubId);

					if (superInfo != null)
					{
						challengeInfo.hotfixExtendedDict["superInfo"] = superInfo;
						_superInfos.Add(superInfo);
					}

					infos.Add(challengeInfo);
				}
			}

			_sv.Init(infos);
		}

		private void RefreshStare()
		{
			if (_carnivalInfo == null)
			{
				_buyButton.SetActive(false);
				_activation.SetActive(false);
				return;
			}

			AwardDefinition awardInfoDef = null;
			// The buy state is read from the first child definition only, so childList must not be
			// empty. Its awardId selects both the award and the pay definition used for the price.
			ActivityCarnivalDefinition def = _carnivalInfo.definition.childList[0] as ActivityCarnivalDefinition;
			awardInfoDef = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);

			if (awardInfoDef != null)
			{
				// With the privilege already open, the activated marker replaces the buy button.
				// Otherwise the button shows the price converted for the player's country code.
				if (ActivityManager.activityCarnival.IsOpenPrivilege(_carnivalInfo.id))
				{
					_buyButton.SetActive(false);
					_activation.SetActive(true);
				}
				else
				{
					_buyButton.SetActive(true);
					_activation.SetActive(false);
					_costLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.awardId));
				}
			}
			else
			{
				_buyButton.SetActive(false);
				_activation.SetActive(false);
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
			UIEventListener.Get(_buyButton).onClick -= OnBuyClick;
			ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
		}

		/// <summary>
		/// Click and push handlers live only between OnEnable and OnDisable, so a hidden panel
		/// ignores both.
		/// </summary>
		public override void OnEnable()
		{
			UIEventListener.Get(_buyButton).onClick += OnBuyClick;
			ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
		}

		private void OnServicePushActivityChange(uint activityId, bool arg2)
		{
			// This reads _carnivalInfo.id, so Init must have received an ActivityInfo before any
			// push arrives.
			if (activityId == _carnivalInfo.id)
			{
				RefreshStare();
				RefreshChallengeList();
			}
		}

		private void OnBuyClick(GameObject go)
		{
			// An already activated privilege shows a tip instead of opening the activation panel.
			// That panel receives an object array of the activity and the collected super prizes.
			if (ActivityManager.activityCarnival.IsOpenPrivilege(_carnivalInfo.id))
			{
				UIManager.ShowFloatTips(LangDefined.GetText("已激活"));
				return;
			}

			UIManager.ShowModule(HotfixUIModuleName.ActivityTimeLimitBossActivationPanel, new object[] {_carnivalInfo, _superInfos});
		}

		public override void Start()
		{
		}
	}
}
