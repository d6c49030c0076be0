/*
 * Shows a time-limited boss activity: the boss model, a one-off test fight with its reward, a list
 * of damage-milestone rewards, the player's best damage, remaining attempts and rank. Awake caches
 * child widgets by hierarchy path and Init fills them, so Init must run after Awake. Init resolves
 * the boss definition and a related pile-prize activity, then runs each Refresh method;
 * ActivityListInfoToReset reruns it. OnEnable and OnDisable subscribe and unsubscribe button
 * clicks, manager events and a per-second timer, and each event refreshes only the parts it
 * affects. The test and challenge buttons open a fight-setting panel whose callback sends the
 * fight request.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Refresh methods read the activity id from base.activityInfo, while _def and _pilePrizeInfo
    /// are resolved from the info passed to Init.
    /// </summary>
    internal class ActivityTimeLimitBossPanel : IGameHotFixActivityPanelInterface
    {
        private PrefabMount _prefabMount;

        /// <summary>
        /// Icons are created on demand by GetAwardIcon and kept across refreshes. Icons beyond the
        /// current reward count are hidden rather than destroyed.
        /// </summary>
        private List<CommonIcon> _testAwardIcons = new List<CommonIcon>();

        /// <summary>
        /// Rows are created on demand by GetChallengeItem and reused. Rows beyond the current list
        /// length are deactivated.
        /// </summary>
        private List<TimeLimitBossDamageItem> _challengeItems = new List<TimeLimitBossDamageItem>();

        private UnityEngine.GameObject detailBtn;

        private UnityEngine.Transform _testGroup;

        private UnityEngine.GameObject _testBtn;

        private UnityEngine.GameObject _getTestBtn;

        private UILabel _testGetLabel;

        private UIGrid _testAwardGrid;

        private UnityEngine.Transform _challengeGroup;

        private UIGrid _challengeGrid;

        private UIScrollView _challengeSv;

        private UILabel _maxDamageLabel;

        private UILabel _rankLabel;

        private UILabel _challengeNumLabel;

        private UILabel _timeLabel;

        private UnityEngine.GameObject _rankBtn;

        private UnityEngine.GameObject _rankAwardBtn;

        private UnityEngine.GameObject _challengeBtn;

        private UnityEngine.GameObject _ItemPrefab;

        private ActivityTimeLimitBossDefinition _def;

        /// <summary>
        /// The related activity, taken from the first relation id, whose pile-prize entries fill
        /// the challenge list. OnGetActivityAwardEvent compares incoming ids against its id.
        /// </summary>
        private ActivityInfo _pilePrizeInfo;

        /// <summary>
        /// Starts at the lowest float value and is set to Time.time whenever RefreshRankInfo sends
        /// a rank request.
        /// </summary>
        private float lastReqTime = -3.40282347E+38f;

        private UIModelView _model;

        /// <summary>
        /// Scratch list, cleared and refilled on each RefreshChallengeList so the handler's own
        /// list is never sorted in place.
        /// </summary>
        private List<PilePrizeInfo> _listSort = new List<PilePrizeInfo>();

        public override void Awake()
        {
            // Every Find path must match the prefab hierarchy; a missing child makes Find return
            // null and the chained GetComponent or gameObject access throws.
            _prefabMount = base.transform.GetComponent<PrefabMount>();
            _ItemPrefab = _prefabMount.GetGameObject("TimeLimitBossDamageItem");
            _timeLabel = base.transform.Find("TimeLabel").GetComponent<UILabel>();
            _testGroup = base.transform.Find("TestGroup");
            _testBtn = _testGroup.Find("TestBtn").gameObject;
            _getTestBtn = _testGroup.Find("GetBtn").gameObject;
            _testGetLabel = _getTestBtn.transform.Find("Label").GetComponent<UILabel>();
            _testAwardGrid = _testGroup.Find("Icons").GetComponent<UIGrid>();
            _challengeGroup = base.transform.Find("ChallengeGroup");
            _challengeGrid = _challengeGroup.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _challengeSv = _challengeGroup.Find("Scroll View").GetComponent<UIScrollView>();
            // Passes the scroll view's own UIPanel with an offset of 1, so the list's draw order
            // is set relative to this panel.
            UIUtil.UpdatePanelOrder(_challengeSv.transform.GetComponent<UIPanel>(), 1);
            _maxDamageLabel = _challengeGroup.Find("MaxDamageNumLabel").GetComponent<UILabel>();
            _rankLabel = _challengeGroup.Find("RankNumLabel").GetComponent<UILabel>();
            _challengeNumLabel = _challengeGroup.Find("ChallengeNumLabel").GetComponent<UILabel>();
            _rankBtn = _challengeGroup.Find("RankBtn").gameObject;
            _rankAwardBtn = _challengeGroup.Find("RankAwardBtn").gameObject;
            _challengeBtn = _challengeGroup.Find("ChallengeBtn").gameObject;
            detailBtn = base.transform.Find("detailBtn").gameObject;
        }

        public override void Init(ActivityInfo info)
        {
            // The model view is added only on the first Init; later Inits reuse the same
            // component.
            if (_model == null)
            {
                _model = base.transform.Find("Model").AddComponent<UIModelView>();
            }

            _def = null;
            _pilePrizeInfo = null;
            _def = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(info.id);
            // Requires at least one relation id in the activity definition, otherwise indexing
            // throws.
            _pilePrizeInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[0]);
            // Runs after _pilePrizeInfo is assigned, because the challenge list is built from it.
            RefreshChallengeList();
            RefreshTestAward();
            string timeDes;
            ActivityManager.GetActivityTimeDes(out timeDes, info);
            _timeLabel.text = timeDes;
            RefreshBtnState();
            RefreshInfo();
            RefreshRankInfo();
            RefreshModel();
        }

        /// <summary>
        /// Looks up the challenge level under the fixed key 10011u, takes its boss id, and loads
        /// that monster's unit and rank playing "idle". If the definition, level, boss id or
        /// monster is missing, nothing is loaded and whatever model was shown before stays.
        /// </summary>
        private void RefreshModel()
        {
            if (_def != null && _def.ChallengeLevelId != 0)
            {
                LevelDefinition levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(10011u, _def.ChallengeLevelId);
                if (levelDefinition != null && levelDefinition.bossId != 0)
                {
                    MonsterDefinition monsterDefinition = MonsterDefined.GetInstance().GetMonsterDefinition(levelDefinition.bossId);
                    if (monsterDefinition != null)
                    {
                        _model.InitNew(monsterDefinition.unitId, monsterDefinition.rank, 100f, null, null, "idle");
                    }
                }
            }
        }

        /// <summary>
        /// Shows the cached rank right away and also requests a fresh one when none is cached or
        /// the cache is older than 300 seconds. The reply raises OnGetRankInfo, which calls this
        /// method again; if the reply updates CacheTime, the second pass sees an age under 300 and
        /// sends no new request.
        /// </summary>
        private void RefreshRankInfo()
        {
            RankInfoList<RankInfo> rank = ActivityManager.GetRank(base.activityInfo.id);
            if (rank == null || (TimeManager.GetServerLocalDateTime() - rank.CacheTime).TotalSeconds > 300.0)
            {
                lastReqTime = UnityEngine.Time.time;
                HotfixActivityManager.ReqRankInfo(base.activityInfo.id, 1, null, null);
            }

            // A rank of 0 is treated like no rank and shows the unranked text.
            if (rank != null && rank.rank != 0)
            {
                _rankLabel.text = rank.rank.ToString();
            }
            else
            {
                _rankLabel.text = LangDefined.GetText("未上榜");
            }
        }

        /// <summary>
        /// Objects without a UIWidget are left unchanged.
        /// </summary>
        private void SetBtnGray(UnityEngine.GameObject gameObject, bool isGray)
        {
            UIWidget widget = gameObject.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.SetGray(isGray);
            }
        }

        private void SetBtnRedPoint(UnityEngine.GameObject gameObject, bool idRed)
        {
            UnityEngine.Transform redPoint = gameObject.transform.Find("RedPoint");
            if (redPoint != null)
            {
                redPoint.gameObject.SetActive(idRed);
            }
        }

        /// <summary>
        /// idx must not exceed the list count: an index equal to Count creates and appends a new
        /// icon, and a smaller index returns the existing one. Callers step idx up from 0, so the
        /// list grows one icon at a time.
        /// </summary>
        private CommonIcon GetAwardIcon(List<CommonIcon> commonIcons, UnityEngine.Transform parent, int idx)
        {
            if (commonIcons.Count == idx)
            {
                CommonIcon commonIcon = AssetManager.AddUIComponent<CommonIcon>(parent);
                commonIcons.Add(commonIcon);
                return commonIcon;
            }

            return commonIcons[idx];
        }

        /// <summary>
        /// Same grow-by-one rule as GetAwardIcon. A freshly instantiated prefab whose HotfixItem
        /// has no TimeLimitBossDamageItem panel yet is bound to that type by name, then read back.
        /// </summary>
        private TimeLimitBossDamageItem GetChallengeItem(List<TimeLimitBossDamageItem> itemsList, UnityEngine.Transform parent, int idx)
        {
            if (itemsList.Count == idx)
            {
                UnityEngine.GameObject gameObject = NGUITools.AddChild(parent, _ItemPrefab);
                TimeLimitBossDamageItem timeLimitBossDamageItem = gameObject.GetComponent<HotfixItem>().panel as TimeLimitBossDamageItem;
                if (timeLimitBossDamageItem == null)
                {
                    gameObject.GetComponent<HotfixItem>().InitWithHotfixName(typeof(TimeLimitBossDamageItem).Name);
                    timeLimitBossDamageItem = gameObject.GetComponent<HotfixItem>().panel as TimeLimitBossDamageItem;
                }

                itemsList.Add(timeLimitBossDamageItem);
                return timeLimitBossDamageItem;
            }

            return itemsList[idx];
        }

        /// <summary>
        /// "N0" formats the best damage with group separators and no decimals, for example 1234567
        /// becomes "1,234,567" under an English culture. LastFightCount is the same count that
        /// gates the challenge button.
        /// </summary>
        public void RefreshInfo()
        {
            ActivityTimeLimitBossData data = HotfixActivityManager.activityTimeLimitBossHandler.GetData(base.activityInfo.id);
            _maxDamageLabel.text = data.maxDamage.ToString("N0");
            int lastFightCount = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(base.activityInfo.id);
            _challengeNumLabel.text = lastFightCount.ToString();
        }

        /// <summary>
        /// Looks the definition up again from base.activityInfo instead of using _def.
        /// firstPassprizeNum is read at the same index as firstPassprizeId, so it must be at least
        /// as long. All shown icons are marked selected once the test reward is claimed.
        /// </summary>
        private void RefreshTestAward()
        {
            int i = 0;
            ActivityTimeLimitBossDefinition defByActivityId = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(base.activityInfo.id);
            bool hasGetTestAward = HotfixActivityManager.activityTimeLimitBossHandler.HasGetTestAward(base.activityInfo.id);
            if (defByActivityId.firstPassprizeId != null)
            {
                for (; i < defByActivityId.firstPassprizeId.Length; i++)
                {
                    CommonIcon awardIcon = GetAwardIcon(_testAwardIcons, _testAwardGrid.transform, i);
                    awardIcon.SetSize(100, 100);
                    UIUtil.UpdateIconShow(awardIcon, defByActivityId.firstPassprizeId[i], 5, defByActivityId.firstPassprizeNum[i], isShowBetter: false, awardIcon.gameObject);
                    awardIcon.isSelect = hasGetTestAward;
                }
            }

            // i carries on from the filling loop, so only icons past the reward count are hidden;
            // with no rewards every cached icon is hidden.
            while (i < _testAwardIcons.Count)
            {
                _testAwardIcons[i].gameObject.SetActive(value: false);
                i++;
            }
        }

        /// <summary>
        /// Copies the related activity's entries, sorts them with SortQuset, binds them to rows in
        /// order, and hides leftover rows. The grid is repositioned before the scroll view is
        /// reset, so the reset uses the new layout.
        /// </summary>
        private void RefreshChallengeList()
        {
            List<PilePrizeInfo> listById = ActivityManager.activityPilePrizeHandler.GetListById(_pilePrizeInfo);
            _listSort.Clear();
            foreach (PilePrizeInfo item in listById)
            {
                _listSort.Add(item);
            }

            _listSort.Sort(SortQuset);
            int i;
            for (i = 0; i < _listSort.Count; i++)
            {
                PilePrizeInfo info = _listSort[i];
                TimeLimitBossDamageItem challengeItem = GetChallengeItem(_challengeItems, _challengeGrid.transform, i);
                challengeItem.gameObject.SetActive(value: true);
                challengeItem.Init(info);
            }

            for (; i < _challengeItems.Count; i++)
            {
                _challengeItems[i].gameObject.SetActive(value: false);
            }

            _challengeGrid.Reposition();
            _challengeSv.ResetPosition();
        }

        /// <summary>
        /// Orders claimable entries first, then unclaimed before claimed, then by ascending subId.
        /// Example: claimable subId 5 comes before claimed subId 1. Unclaimed, not claimable subId
        /// 3 also comes before claimed subId 1, because the claimed check runs before subId.
        /// </summary>
        private int SortQuset(PilePrizeInfo left, PilePrizeInfo right)
        {
            if (left.CanGetAward && !right.CanGetAward)
            {
                return -1;
            }

            if (!left.CanGetAward && right.CanGetAward)
            {
                return 1;
            }

            if (left.hasGetAward && !right.hasGetAward)
            {
                return 1;
            }

            if (!left.hasGetAward && right.hasGetAward)
            {
                return -1;
            }

            if (left.Definition.subId < right.Definition.subId)
            {
                return -1;
            }

            if (left.Definition.subId > right.Definition.subId)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// The test button shows a red dot until the test fight is won. The claim button is grayed
        /// unless the reward can be claimed and shows a red dot when it can. Its label switches to
        /// the claimed text once claimed. The challenge button shows a red dot while attempts
        /// remain.
        /// </summary>
        private void RefreshBtnState()
        {
            bool hasTestWin = HotfixActivityManager.activityTimeLimitBossHandler.HasTestWin(base.activityInfo.id);
            bool canGetTestAward = HotfixActivityManager.activityTimeLimitBossHandler.CanGetTestAward(base.activityInfo.id);
            SetBtnRedPoint(_testBtn, !hasTestWin);
            SetBtnGray(_getTestBtn, !canGetTestAward);
            SetBtnRedPoint(_getTestBtn, canGetTestAward);
            if (HotfixActivityManager.activityTimeLimitBossHandler.HasGetTestAward(base.activityInfo.id))
            {
                _testGetLabel.text = LangDefined.GetText("已领取");
            }
            else
            {
                _testGetLabel.text = LangDefined.GetText("领取");
            }

            bool idRed = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(base.activityInfo.id) > 0;
            SetBtnRedPoint(_challengeBtn, idRed);
        }

        /// <summary>
        /// Rebuilds the whole panel from the current activity info.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            Init(base.activityInfo);
        }

        public override void CompleteBg(UnityEngine.GameObject go)
        {
        }

        public override void CompleteTitle(UnityEngine.GameObject go)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so re-enabling the panel
        /// does not stack handlers. RefreshTime is registered to run every second.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_rankBtn).onClick += OnClickRank;
            UIEventListener.Get(_getTestBtn).onClick += OnClickGetTest;
            UIEventListener.Get(_challengeBtn).onClick += OnClickChallege;
            UIEventListener.Get(_rankAwardBtn).onClick += OnClickRankAwardBtn;
            UIEventListener.Get(_testBtn).onClick += OnClickTest;
            UIEventListener.Get(detailBtn).onClick += OnClickDetail;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityResult;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotfixActivityManager.OnGetRankInfo += OnRankRank;
            Tick.AddSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_rankBtn).onClick -= OnClickRank;
            UIEventListener.Get(_getTestBtn).onClick -= OnClickGetTest;
            UIEventListener.Get(_challengeBtn).onClick -= OnClickChallege;
            UIEventListener.Get(_rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UIEventListener.Get(_testBtn).onClick -= OnClickTest;
            UIEventListener.Get(detailBtn).onClick -= OnClickDetail;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityResult;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.OnGetRankInfo -= OnRankRank;
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Both arguments are ignored, so any rank reply refreshes the rank label.
        /// </summary>
        private void OnRankRank(uint arg1, uint? arg2)
        {
            RefreshRankInfo();
        }

        private void OnClickDetail(UnityEngine.GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ActivityTimeLimitBossHelp"));
        }

        /// <summary>
        /// Matches the related pile-prize activity's id, not this panel's activity id, because the
        /// claimable rewards belong to that activity.
        /// </summary>
        private void OnGetActivityAwardEvent(uint activityId, uint subId, string type)
        {
            if (activityId == _pilePrizeInfo.id)
            {
                RefreshChallengeList();
            }
        }

        /// <summary>
        /// Opens fight settings for fight type 104. Pressing go there calls OnTestFightClickGo,
        /// which requests the test fight.
        /// </summary>
        private void OnClickTest(UnityEngine.GameObject go)
        {
            FightParam fightParam = new FightParam(104)
            {
                isSaveMode = false,
                extraInfo = base.activityInfo,
                goCallBack = OnTestFightClickGo
            };
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        public void OnTestFightClickGo(FightParam fightParam)
        {
            // Sends the fight request for the test fight.
            HotfixActivityManager.activityTimeLimitBossHandler.ReqFight(base.activityInfo, test: true);
        }

        private void OnClickRankAwardBtn(UnityEngine.GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.TimeLimitBossRankAwardPanel, base.activityInfo);
        }

        /// <summary>
        /// With no attempts left, a tip is shown and the fight-setting panel is not opened.
        /// </summary>
        private void OnClickChallege(UnityEngine.GameObject go)
        {
            if (HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(base.activityInfo.id) <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日挑战次数已用尽"));
                return;
            }

            FightParam fightParam = new FightParam(57)
            {
                isSaveMode = false,
                extraInfo = base.activityInfo,
                goCallBack = OnChallegeFightClickGo
            };
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        public void OnChallegeFightClickGo(FightParam fightParam)
        {
            // Stores the chosen fight parameters on the handler before sending the request, so
            // they are available once the fight request is handled.
            HotfixActivityManager.activityTimeLimitBossHandler.lastFightParamTemp = fightParam;
            HotfixActivityManager.activityTimeLimitBossHandler.ReqFight(base.activityInfo);
        }

        /// <summary>
        /// Refreshes only button states; the best-damage and attempt labels are updated by
        /// RefreshInfo, which this handler does not call.
        /// </summary>
        public void OnJoinActivityResult(uint activityId, uint subId, string type, int? parm)
        {
            if (activityId == base.activityInfo.id)
            {
                RefreshBtnState();
            }
        }

        private void OnClickGetTest(UnityEngine.GameObject go)
        {
            // A request is sent only while the reward is claimable, so clicking the grayed button
            // does nothing.
            if (HotfixActivityManager.activityTimeLimitBossHandler.CanGetTestAward(base.activityInfo.id))
            {
                HotfixActivityManager.activityTimeLimitBossHandler.ReqGetTestAward(base.activityInfo);
            }
        }

        private void OnClickRank(UnityEngine.GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.TimeLimitBossDamageRankPanel, base.activityInfo);
        }

        /// <summary>
        /// Called every second by Tick while the panel is enabled, so the remaining-time text stays
        /// current.
        /// </summary>
        private void RefreshTime()
        {
            string timeDes;
            ActivityManager.GetActivityTimeDes(out timeDes, base.activityInfo);
            _timeLabel.text = timeDes;
        }
    }
}
