/*
 * Drives the panel for a time-limited boss activity. Awake caches the child widgets and sets up a
 * horizontal looping scroll view. Init binds the panel to an activity, finds its boss definition
 * and its first related carnival activity, then fills the reward list, the challenge red point,
 * best damage and remaining fights, rank, boss model, privilege purchase state and countdown, and
 * starts a per-second timer. OnEnable and OnDisable add and remove the click and manager-event
 * handlers that refresh parts of the panel again. Buying the privilege takes two steps: a join
 * request first, then a pay call once the matching join event arrives.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalnoro.Module
{
    using System;
    using UnityEngine;
    using Dalnoro.App.Activity;
    using Dalnoro.App.Fight;
    using Dalnoro.App.UI;
    using Dalnoro.Defined;
    using Dalnoro.Hotfix;
    using Dalnoro.Enums;
    using Dalnoro.Mount;
    using Dalnoro.App.Award;
    using Dalnoro.Channel;
    using Dalnoro.App.Property;
    using Dalnoro.App.TimeDate;
    using Dalnoro.App.Util;
    using Qingame.Utils;
    using Dalnoro.App.Rank;

    public class ActivityTimeLimitBossPanel2 : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Cell template taken from the PrefabMount; every scroll view row is built from it.
        /// </summary>
        private GameObject ActivityTimeLimitBossItem2;
        private PrefabMount _prefabMount;
        private GameObject _detailBtn;
        private HotfixCurrencyLoopScrollView _sv;
        private UILabel _maxDamageLabel;
        private UILabel _rankLabel;
        private UILabel _challengeNumLabel;
        private UILabel _timeLabel;
        private GameObject _rankBtn;
        private GameObject _rankAwardBtn;
        private GameObject _challengeBtn;
        private GameObject _buyButton;
        private UILabel _costLabel;
        private GameObject _activation;
        private UIModelView _model;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first buy click always passes the five-second
        /// throttle in OnBuyClick.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;

        /// <summary>
        /// Set when OnBuyClick sends its join request, and cleared by Init or by the matching join
        /// event. OnJoinActivity starts payment only while it is true, so joins started elsewhere
        /// do not trigger a payment.
        /// </summary>
        private bool _isWaitBuy;
        /// <summary>
        /// Boss definition for the current activity, looked up in Init. It can be null, and
        /// RefreshModel checks for that.
        /// </summary>
        private ActivityTimeLimitBossDefinition _def;
        /// <summary>
        /// Activity named by the first relation id of the boss activity, or null when there is
        /// none. RefreshStare and RefreshChallengeList hide or empty their parts when it is null.
        /// </summary>
        private ActivityInfo _carnivalInfo;
        public override void ActivityListInfoToReset()
        {
         
        }

        public override void Awake()
        {
            this._prefabMount = base.transform.GetComponent<PrefabMount>();
            this.ActivityTimeLimitBossItem2 = this._prefabMount.GetGameObject("ActivityTimeLimitBossItem2");
            this._timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
            // The looping scroll view is added at runtime to the existing ScrollView child, so
            // each Awake adds a new component.
            this._sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = this._sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell size comes from the Grid child. A maxPerLine of 0 is passed as 1, and a grid of
            // 3 is passed as 3. With no grid, cells fall back to 240 by 130 with one per line.
            if (grid != null)
            {
                if (grid.maxPerLine == 0)
                {
                    this._sv.ConfigScrollView(this.ActivityTimeLimitBossItem2, ArrangeDirection.Horizontal, grid.cellWidth, grid.cellHeight, 0f, 1);
                }
                else
                {
                    this._sv.ConfigScrollView(this.ActivityTimeLimitBossItem2, ArrangeDirection.Horizontal, grid.cellWidth, grid.cellHeight, 0f, grid.maxPerLine);
                }
            }
            else
            {
                this._sv.ConfigScrollView(this.ActivityTimeLimitBossItem2, ArrangeDirection.Horizontal, 240, 130, 0f, 1);
            }
            UIUtil.UpdatePanelOrder(this._sv.transform.GetComponent<UIPanel>(), 1);
            this._maxDamageLabel = this.transform.Find("MaxDamageNumLabel").GetComponent<UILabel>();
            this._rankLabel = this.transform.Find("RankNumLabel").GetComponent<UILabel>();
            this._challengeNumLabel = this.transform.Find("ChallengeNumLabel").GetComponent<UILabel>();
            _rankBtn = this.transform.Find("RankBtn").gameObject;
            _rankAwardBtn = this.transform.Find("RankAwardBtn").gameObject;
            _challengeBtn = this.transform.Find("ChallengeBtn").gameObject;
            this._detailBtn = this.transform.Find("DetailBtn").gameObject;
            this._buyButton = transform.Find("BuyButton").gameObject;
            this._costLabel = _buyButton.transform.Find("Label").GetComponent<UILabel>();
            this._activation = transform.Find("Activation").gameObject;
        }

        /// <summary>
        /// Shows either the buy button or the activation marker, based on the first child
        /// definition of the carnival. A found award with the privilege open shows the marker. A
        /// found award without it shows the button with a price. No carnival or no award definition
        /// hides both.
        /// </summary>
        private void RefreshStare()
        {
            if (_carnivalInfo == null)
            {
                this._buyButton.SetActive(false);
                this._activation.SetActive(false);
                return;
            }
            ActivityCarnivalDefinition def = _carnivalInfo.definition.childList[0] as ActivityCarnivalDefinition;
            AwardDefinition award = AwardDefined.GetInstance().GetAwardDefinition(def.awardId);
            if (award != null) {
                //这里调用开启了特权礼包的接口
                if (ActivityManager.activityCarnival.IsOpenPrivilege(_carnivalInfo.id)) {
                    this._buyButton.SetActive(false);
                    this._activation.SetActive(true);
                } else {
                    this._buyButton.SetActive(true);
                    this._activation.SetActive(false);
                    // Price text comes from the pay definition linked to the award id, formatted
                    // for the channel's country code.
                    _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(
                        Dalnoro.Channel.ChannelManager.GetCountryCode
                        (), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.awardId));
                }
            } else {
                this._buyButton.SetActive(false);
                this._activation.SetActive(false);
            }

        }

        public override void CompleteBg(GameObject go)
        {
         
        }

        public override void CompleteTitle(GameObject go)
        {
         
        }

        /// <summary>
        /// Can run more than once on the same panel. The model view is added only the first time
        /// and reused after that.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            this._isWaitBuy = false;
            if (_model == null)
            {
                _model = this.transform.Find("Model").AddComponent<UIModelView>();
            }
            // Both fields are cleared first so values from an earlier activity cannot remain when
            // the new lookups find nothing.
            _def = null;
            _carnivalInfo = null;
            _def = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(info.id);

            if (info.definition.relationIds != null && info.definition.relationIds.Length > 0) {
                _carnivalInfo = Dalnoro.App.Activity.ActivityManager.GetActivityInfo(info.definition.relationIds[0]);
            }
            // _carnivalInfo and _def must be set before these calls, because the reward list,
            // model and purchase state read them.
            this.RefreshChallengeList();
            this.RefreshBtnState();
            this.RefreshInfo();
            RefreshRankInfo();
            RefreshModel();
            RefreshStare();
            RefreshTime();
            // Removing before adding keeps repeated Init calls from registering RefreshTime twice.
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Walks a chain of lookups: challenge level id, the level under the TimeLimitBossChallenge
        /// parent type, its bossId, then the monster definition, which gives the unit and rank used
        /// for the idle model. If any step is zero or missing, the model is left as it was.
        /// </summary>
        private void RefreshModel()
        {
            if (_def != null && _def.ChallengeLevelId != 0)
            {
                LevelDefinition challengeLevelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition((uint)DuplicateParentType.TimeLimitBossChallenge, _def.ChallengeLevelId);
                if (challengeLevelDefinition != null && challengeLevelDefinition.bossId != 0)
                {
                    MonsterDefinition monsterDefinition = MonsterDefined.GetInstance().GetMonsterDefinition(challengeLevelDefinition.bossId);
                    if (monsterDefinition != null)
                    {
                        _model.InitNew(monsterDefinition.unitId, monsterDefinition.rank, 100, null, null, "idle");
                    }
                }
            }
        }

        /// <summary>
        /// Shows the cached rank and asks for a new one when there is no cache or it is older than
        /// 300 seconds. For example, a cache 301 seconds old sends a request while the old rank
        /// stays on screen. OnRankRank runs this again when the answer arrives.
        /// </summary>
        private void RefreshRankInfo()
        {
            RankInfoList<RankInfo> rankInfos = ActivityManager.GetRank(activityInfo.id);
            if (rankInfos == null || (TimeManager.GetServerLocalDateTime() - rankInfos.CacheTime).TotalSeconds > 300) {
                HotfixActivityManager.ReqRankInfo(this.activityInfo.id, 1, null, null, true);
            }
            // A rank of 0 counts as unranked, the same as having no cache, and shows the localized
            // text instead.
            if (rankInfos != null && rankInfos.rank != 0)
            {
                _rankLabel.text = rankInfos.rank.ToString();
                return;
            }
            _rankLabel.text = LangDefined.GetText("未上榜");
        }

        private void SetBtnRedPoint(GameObject gameObject, bool idRed)
        {
            // The RedPoint child is optional; a button without one is left unchanged.
            Transform redPoint = gameObject.transform.Find("RedPoint");
            if (redPoint != null)
            {
                redPoint.gameObject.SetActive(idRed);
            }
        }

        public void RefreshInfo()
        {
            ActivityTimeLimitBossData data = HotfixActivityManager.activityTimeLimitBossHandler.GetData(this.activityInfo.id);
            // N0 formatting adds group separators and no decimals, so 1234567 shows as 1,234,567
            // with the current culture's separator.
            _maxDamageLabel.text = data.maxDamage.ToString("N0");
            int times = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(this.activityInfo.id);
            this._challengeNumLabel.text = times.ToString();
        }

        /// <summary>
        /// Builds one scroll row per carnival child whose passHotData matches the activity's
        /// current sequence. Each row holds "def", and also "normalInfo" and "superInfo" when the
        /// related activity's pile prize list has entries with the matching normal or super subId.
        /// A child whose related activity or list cannot be found gets no row. A null carnival
        /// clears the view.
        /// </summary>
        private void RefreshChallengeList()
        {
            if (this._carnivalInfo == null)
            {
                this._sv.Init(null,-1);
                return;
            }
            ActivityInfo relatedActivityInfo = null;
            List<PilePrizeInfo> pilePrizeInfos = null;
            List<BaseChildActivityDefinition> defList = this._carnivalInfo.definition.childList;
            string sequence = ActivityRewardShowUtil.GetSequence(_carnivalInfo).ToString();
            defList = defList.FindAll(x => {
                return ActivityRewardShowUtil.IsEqualSequce(sequence, x.passHotData);
            });
            List<HotfixCurrencyLoopBaseInfo> hotfixCurrencyLoopBaseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < defList.Count; i++)
            {
                ActivityCarnivalDefinition definition = defList[i] as ActivityCarnivalDefinition;
                // Only reuses the lookup when neighbouring children share a relatedId. The id
                // order 5, 5, 7, 5 does three lookups.
                if (relatedActivityInfo == null || relatedActivityInfo.id != definition.relatedId)
                {
                    relatedActivityInfo = Dalnoro.App.Activity.ActivityManager.GetActivityInfo(definition.relatedId);
                    // Reset so that a missing related activity cannot reuse the previous
                    // activity's prize list.
                    pilePrizeInfos = null;
                    if (relatedActivityInfo != null)
                    {
                        pilePrizeInfos = Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.GetListById(relatedActivityInfo);
                    }
                }
                if (pilePrizeInfos != null)
                {
                    PilePrizeInfo pilePrizeInfo = pilePrizeInfos.Find(p => p.subId == definition.normalSubId);
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["def"] = definition;
                    if (pilePrizeInfo != null)
                    {
                        info.hotfixExtendedDict["normalInfo"] = pilePrizeInfo;
                    }
                    pilePrizeInfo = pilePrizeInfos.Find(p => p.subId == definition.superSubId);
                    if (pilePrizeInfo != null)
                    {
                        info.hotfixExtendedDict["superInfo"] = pilePrizeInfo;
                    }
                    hotfixCurrencyLoopBaseInfos.Add(info);
                }
            }
            this._sv.Init(hotfixCurrencyLoopBaseInfos,-1);
        }

        private void RefreshBtnState()
        {
            // The red point shows only while at least one fight remains.
            bool redPoint = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(this.activityInfo.id) > 0;
            SetBtnRedPoint(_challengeBtn, redPoint);
        }

        public override void OnDestory()
        {
            // The per-second timer is static, so it must be removed here or it keeps calling into
            // a destroyed panel.
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void OnEnable()
        {
            // Each handler added here has a matching removal in OnDisable. Adding without removing
            // would stack duplicate handlers on every enable.
            UIEventListener.Get(_rankBtn).onClick += OnClickRank;
            UIEventListener.Get(_challengeBtn).onClick += OnClickChallege;
            UIEventListener.Get(_rankAwardBtn).onClick += OnClickRankAwardBtn;
            UIEventListener.Get(_detailBtn).onClick += OnClickDetail;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityResult;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotfixActivityManager.OnGetRankInfo += OnRankRank;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;
            UIEventListener.Get(_buyButton).onClick += this.OnBuyClick;

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_rankBtn).onClick -= OnClickRank;
            UIEventListener.Get(_challengeBtn).onClick -= OnClickChallege;
            UIEventListener.Get(_rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UIEventListener.Get(_detailBtn).onClick -= OnClickDetail;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityResult;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotfixActivityManager.OnGetRankInfo -= OnRankRank;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;
            // The countdown timer is also stopped here; only Init adds it again.
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_buyButton).onClick -= this.OnBuyClick;
            // Also drops a pending purchase listener that OnBuyClick may have added.
            ActivityManager.OnJoinActivityEvent -= this.OnJoinActivity;
        }
        /// <summary>
        /// Rejects the click when the privilege is already active, or when under five seconds of
        /// server time have passed since the last accepted click. With clicks at t, t+3 and t+6,
        /// the second is rejected and the third goes through. The handler is removed before it is
        /// added so repeated clicks never subscribe twice. The join request uses the first child's
        /// subId and awardId.
        /// </summary>
        private void OnBuyClick(GameObject go) {
            if (ActivityManager.activityCarnival.IsOpenPrivilege(_carnivalInfo.id))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已激活"), 1f);
                return;
            }
            if ((TimeManager.GetServerLocalDateTime() - _lastClickTime).TotalSeconds < 5) {
                UIManager.ShowFloatTips(LangDefined.GetText("购买过于频繁"), 1f);
                return;
            }
            _lastClickTime = TimeManager.GetServerLocalDateTime();
            ActivityCarnivalDefinition def = _carnivalInfo.definition.childList[0] as ActivityCarnivalDefinition;
            _isWaitBuy = true;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
            ActivityManager.OnJoinActivityEvent += OnJoinActivity;
            ActivityManager.ReqJoinActivity(_carnivalInfo.id, def.subId, (int)def.awardId, null, false, null);

        }
        /// <summary>
        /// Reacts only to a join on the carnival while a purchase is waiting. It unsubscribes and
        /// clears the flag before paying, so one join leads to at most one PaySend.
        /// </summary>
        private void OnJoinActivity(uint activityId, uint arg2, string arg3, int? arg4) {
            if (activityId == _carnivalInfo.id && _isWaitBuy) {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivity;
                _isWaitBuy = false;
                //这里转派支付流程
                ActivityCarnivalDefinition data = _carnivalInfo.definition.childList[0] as ActivityCarnivalDefinition;
                ChannelManager.PaySend(data.awardId);
            }
        }
        private void OnAwardValueChanged(AwardTimesInfo obj)
        {
            // Any award change runs the purchase-state check again, so the button and marker
            // follow the privilege state.
            this.RefreshStare();
        }
        private void OnRankRank(uint arg1, uint? arg2)
        {
            // The event arguments are ignored; the rank is read again from the manager's cache.
            RefreshRankInfo();
        }

        private void OnClickDetail(GameObject go)
        {
            // DesPanel receives the activity's name and description as a two-string array.
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }

        private void OnGetActivityAwardEvent(uint activityId, uint subId, string type)
        {
            // Only award claims on the carnival change the reward rows, so other activities are
            // ignored.
            if (_carnivalInfo != null && activityId == _carnivalInfo.id) {
                RefreshChallengeList();
            }
        }
        private void OnClickRankAwardBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.TimeLimitBossRankAwardPanel, activityInfo);
        }

        private void OnClickChallege(GameObject go)
        {
            // The same remaining-fight count drives this check and the challenge red point.
            int times = HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(this.activityInfo.id);
            if (times <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日挑战次数已用尽"), 1f);
            }
            else
            {
                // Opens the fight setup panel in non-save mode, with the boss activity as extra
                // info. OnChallegeFightClickGo is called when the player confirms.
                EHotFixDuplicateType dupType = EHotFixDuplicateType.ActivityTimeLimitBoss;
                FightParam fightParam = new FightParam((uint)dupType, null, null);
                fightParam.isSaveMode = false;
                fightParam.extraInfo = activityInfo;
                fightParam.goCallBack = OnChallegeFightClickGo;
                UIManager.ShowModule("FightSettingPanel2", fightParam);
            }
        }

        public void OnChallegeFightClickGo(FightParam fightParam)
        {
            // The confirmed parameters are stored on the handler before ReqFight, so the handler
            // holds this confirmation's setup when the request is sent.
            HotfixActivityManager.activityTimeLimitBossHandler.lastFightParamTemp = fightParam;
            HotfixActivityManager.activityTimeLimitBossHandler.ReqFight(activityInfo, false);
        }

        public void OnJoinActivityResult(uint activityId, uint subId, string type, int?arg)
        {
            // Only joins on this boss activity change the remaining count that the red point
            // reflects.
            if (activityId == this.activityInfo.id)
            {
                RefreshBtnState();
            }
        }

        private void OnClickRank(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.TimeLimitBossDamageRankPanel, activityInfo);
        }

        private void RefreshTime()
        {
            // Called once at Init and then every second by the Tick timer. The activity's time
            // text is written straight into the label.
            string timeStr;

            ActivityManager.GetActivityTimeDes(out timeStr, this.activityInfo, true);
            this._timeLabel.text = timeStr;
        }

        public override void Start()
        {

        }
    }
}
