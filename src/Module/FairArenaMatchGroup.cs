/*
 * Drives the fair-arena match block: it shows the current level's name, icon and player count, and
 * an enemy card once an opponent has been matched. Awake caches the child widgets. OnEnable and
 * OnDisable add and remove the button clicks and the FairArenaManager events, whose handlers
 * redraw the enemy card or the count. The count is polled on a timer that re-requests it from the
 * server while it is not cached. Match, refresh and fight clicks first check that the needed
 * defense formations exist, then call FairArenaManager's request methods. All match state is read
 * from FairArenaManager's static members; this item keeps only widget references.
 */
using System;
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.FairArena;
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Hotfix UI item for the match block; Init must run after Awake has cached the widgets.
    /// </summary>
    public class FairArenaMatchGroup : IGameHotFixItemInterface
    {
        #region UI

        private IconLoad _levelIcon;
        private UILabel _matchNameLabel;
        private UILabel _numLabel;

        private GameObject _matchButton;

        private Transform _enemy;
        private UILabel _scoreLabel;
        private UILabel _nameLabel;
        private GameObject _lookButton;
        private UILabel _scoreRatioLabel;

        /// <summary>
        /// Created on the first RefreshEnemyUI that has an enemy, then reused for every later
        /// enemy.
        /// </summary>
        private PlayerHeadIcon _icon;
        private Transform _titleShow;
        private Transform _honorShow;
        private GameObject _fightButton;
        private GameObject _refreshButton;
        private UILabel _timesLabel;

        #endregion

        public override void Awake()
        {
            // IconLoad is added here rather than found, so it is created anew each time Awake
            // runs.
            _levelIcon = transform.Find("LevelIcon").AddComponent<IconLoad>();
            _matchNameLabel = transform.Find("MatchNameLabel").GetComponent<UILabel>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();

            _matchButton = transform.Find("MatchButton").gameObject;

            // Enemy-card widgets sit under this node, so hiding it hides the whole card.
            _enemy = transform.Find("Enemy");
            _scoreLabel = _enemy.Find("ScoreLabel").GetComponent<UILabel>();
            _nameLabel = _enemy.Find("NameLabel").GetComponent<UILabel>();
            _lookButton = _enemy.Find("LookButton").gameObject;
            _scoreRatioLabel = _enemy.Find("ScoreRatioLabel").GetComponent<UILabel>();
            _fightButton = _enemy.Find("FightButton").gameObject;
            _refreshButton = _enemy.Find("RefreshButton").gameObject;

            _titleShow = _enemy.Find("TitleShowExtend");
            _honorShow = _enemy.Find("HonorShowExtend");
            // Remaining-refresh or cost text shown on the refresh button.
            _timesLabel = _refreshButton.transform.Find("TimesLabel").GetComponent<UILabel>();

        }

        /// <summary>
        /// Fills the level header and the enemy card, and starts the rank-count poll. If no guide
        /// is running and no main defense formation is saved, it shows an alert whose confirm opens
        /// the main-defense setup.
        /// </summary>
        public void Init()
        {
            // Clears any pending timer first, so repeated Init calls leave only one poll
            // scheduled.
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            var levelDef = FairArenaManager.levelDef;
            if (levelDef != null)
            {
                _matchNameLabel.text = levelDef.describe;
                _levelIcon.Init(HotfixAssetChildPath.IconTopArena, levelDef.iconId);

                var rankNum = 0;
                // IsRankNum returns false when the count is not cached; the label still shows
                // rankNum, and a request is sent so OnRankNumBack can fill it in later.
                var ret = FairArenaManager.IsRankNum(levelDef.rankId, out rankNum);
                _numLabel.text = string.Format(LangDefined.GetText("人数:{0}"), rankNum);
                if (!ret)
                {
                    FairArenaManager.ReqGetRankNum(levelDef.rankId);
                }

                // Scheduled only when levelDef exists, so with no level the count is never polled.
                Tick.AddTimeoutInvoke(TimeoutInvoke, 60);
            }

            RefreshEnemyUI();

            // The formation alert is suppressed during any guide so it does not interrupt one.
            if (!GuideManager.isGuiding && GuideManager.currentFuncGuide == null)
            {
                if (FairArenaManager.GetFormation((int) FightSettingMode.MAIN_DEFENSE) == null)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("必须先设置自己的防守阵容，才能参与"), o => { SiveFormation1(); });
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the enemy card when FairArenaManager holds an enemy and hides it otherwise. It is
        /// called from Init and after match and fight-over events.
        /// </summary>
        private void RefreshEnemyUI()
        {
            if (FairArenaManager.enemyInfo != null)
            {
                _enemy.gameObject.SetActive(true);
                _scoreLabel.text = FairArenaManager.enemyInfo.score.ToString();
                _nameLabel.text = FairArenaManager.enemyInfo.nickname;
                // The score ratio is formatted with "0.#", so 1.25 shows as 1.3 and 2 shows as 2.
                _scoreRatioLabel.text = string.Format(LangDefined.GetText("积分*{0}"), FairArenaManager.enemyInfo.scoreRatio.ToString("0.#"));

                if (_icon == null)
                {
                    _icon = AssetManager.AddUIComponent<PlayerHeadIcon>((_enemy.Find("Icon")).gameObject);
                }

                _icon.Init(FairArenaManager.enemyInfo.headImgId, FairArenaManager.enemyInfo.headBorder,
                    FairArenaManager.enemyInfo.headPath, 1);

                UIUtil.AddTitle(_titleShow, FairArenaManager.enemyInfo.titleId);
                HotfixUIUtil.AddHonor(_honorShow, FairArenaManager.enemyInfo.honorId);

                // While free refreshes remain it shows how many are left; for example, with 3 free
                // refreshes and 1 used it shows 2. Otherwise it shows the blue-diamond cost of a
                // paid refresh.
                if(HotProjectDefined.fairFreeRefreshTimes > FairArenaManager.refreshTimes)
                {
                    _timesLabel.text = string.Format(LangDefined.GetText("剩余次数:{0}"), (HotProjectDefined.fairFreeRefreshTimes - FairArenaManager.refreshTimes));
                }
                else
                {
                    _timesLabel.text = string.Format(LangDefined.GetText("消耗{0}:{1}"), ItemFixedName.BlueDiamond, HotProjectDefined.fairRefreshTimesCost);
                }
            }
            else
            {
                _enemy.gameObject.SetActive(false);
            }
        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Mirrors OnEnable so handlers are not doubled across enable cycles; the rank-count
            // timer is stopped too.
            UIEventListener.Get(_matchButton).onClick -= OnMatchClick;
            UIEventListener.Get(this._lookButton).onClick -= OnLookClick;
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            UIEventListener.Get(_refreshButton).onClick -= OnRefreshClick;

            FairArenaManager.OnMatch -= OnMatch;
            FairArenaManager.OnFightOver -= OnFightOver;
            FairArenaManager.OnRankNumBack -= OnRankNumBack;
            FairArenaManager.OnScorePush -= OnScorePush;
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_matchButton).onClick += OnMatchClick;
            UIEventListener.Get(this._lookButton).onClick += OnLookClick;
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            UIEventListener.Get(_refreshButton).onClick += OnRefreshClick;

            // These events come from FairArenaManager after server replies or pushes.
            FairArenaManager.OnMatch += OnMatch;
            FairArenaManager.OnFightOver += OnFightOver;
            FairArenaManager.OnRankNumBack += OnRankNumBack;
            FairArenaManager.OnScorePush += OnScorePush;
        }

        /// <summary>
        /// A score push can change the player's level, so it redraws the header the same way a
        /// rank-count reply does.
        /// </summary>
        private void OnScorePush()
        {
            OnRankNumBack();
        }

        /// <summary>
        /// Redraws the level header after the count arrives and restarts the poll: 60 seconds when
        /// the count is cached, 1 second when it still is not.
        /// </summary>
        private void OnRankNumBack()
        {
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            var levelDef = FairArenaManager.levelDef;
            if (levelDef != null)
            {
                _matchNameLabel.text = levelDef.describe;
                _levelIcon.Init(HotfixAssetChildPath.IconTopArena, levelDef.iconId);

                var rankNum = 0;
                var ret = FairArenaManager.IsRankNum(levelDef.rankId, out rankNum);
                _numLabel.text = string.Format(LangDefined.GetText("当前段位人数:{0}"), rankNum);
                if (ret)
                {
                    Tick.AddTimeoutInvoke(TimeoutInvoke, 60);
                }
                else
                {
                    Tick.AddTimeoutInvoke(TimeoutInvoke, 1);
                }
            }
        }

        /// <summary>
        /// Timer callback. If the count is missing it sends a request and relies on OnRankNumBack
        /// to schedule the next tick; otherwise it re-arms itself for another 60 seconds.
        /// </summary>
        private void TimeoutInvoke()
        {
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            var levelDef = FairArenaManager.levelDef;
            if (levelDef != null)
            {
                var rankNum = 0;
                if (!FairArenaManager.IsRankNum(levelDef.rankId, out rankNum))
                {
                    FairArenaManager.ReqGetRankNum(levelDef.rankId);
                }
                else
                {
                    Tick.AddTimeoutInvoke(TimeoutInvoke, 60);
                }
            }
        }

        private void OnFightOver(bool obj)
        {
            RefreshEnemyUI();
        }

        private void OnMatch()
        {
            RefreshEnemyUI();
        }

        /// <summary>
        /// Asks for a new opponent. A main defense formation is always required, and a fair defense
        /// formation as well when the level uses more than one team. The refresh is free while
        /// refreshTimes is below the free allowance; after that the player must confirm before a
        /// paid match request is sent.
        /// </summary>
        private void OnRefreshClick(GameObject obj)
        {

            if (FairArenaManager.GetFormation((int) FightSettingMode.MAIN_DEFENSE) == null)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("必须先设置自己的防守阵容，才能参与"), o => { SiveFormation1(); });
                return;
            }

            var levelDef = FairArenaManager.levelDef;
            if (levelDef != null)
            {
                // teamNum above 1 means the level uses multiple teams, which need the separate
                // fair-defense formation.
                if (levelDef.teamNum > 1 && FairArenaManager.GetFormation((int) FightSettingMode.FAIR_DEFENSE) == null)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("必须先设置自己的防守阵容，才能匹配对手"), o => { SiveFormation3(); });
                    return;
                }
            }

            if (FairArenaManager.refreshTimes < HotProjectDefined.fairFreeRefreshTimes)
            {
                FairArenaManager.ReqMatch(false);
                return;
            }

            var str=string.Format(LangDefined.GetText("是否花费{0}{1}刷新?"), HotProjectDefined.fairRefreshTimesCost,ItemFixedName.BlueDiamond);
            UIManager.ShowAlert("DefaultConfirmAlertPanel", str,  (o)=>
            {
                FairArenaManager.ReqMatch(true);
            });
        }

        /// <summary>
        /// Starts a challenge. It stops silently when the arena is not open or there is no enemy,
        /// and shows a tip when no attempts are left. It then opens the single-team or multi-team
        /// setup panel, depending on how many formations the enemy has.
        /// </summary>
        private void OnFightClick(GameObject obj)
        {
            if (!FairArenaManager.IsOpenTime(true))
            {
                return;
            }

            if (FairArenaManager.enemyInfo == null)
            {
                return;
            }

            // Blocks only when free attempts are used up and no bought ones remain; for example,
            // with 5 free, fightTimes 5 and buyTimes 0 it shows the tip.
            if (FairArenaManager.fightTimes >= HotProjectDefined.fairFreeTimes && FairArenaManager.buyTimes <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("挑战次数不足!"));
                return;
            }

            // A single enemy formation uses the main setup panel in MAIN_MONSTER mode; more
            // formations use the fair-arena formation panel in FAIR_MONSTER mode. Each path has
            // its own callback so ReqFight receives the matching mode.
            if (FairArenaManager.enemyInfo.formations.Count <= 1)
            {
                FightParam param = new FightParam();
                param.fightWayType = (int)FightSettingMode.MAIN_MONSTER;
                param.showEnemy = false;
                param.isSaveMode = false;
                param.goCallBack = OnCallBack;
                param.sceneDef=FairArenaManager.sceneDef;
                UIManager.ShowModule("FightSettingPanel2", param);
            }
            else
            {
                FightParam param = new FightParam();
                param.fightWayType = (int)FightSettingMode.FAIR_MONSTER;
                param.showEnemy = false;
                param.isSaveMode = false;
                param.goCallBack = OnCallBack3;
                param.sceneDef=FairArenaManager.sceneDef;
                UIManager.ShowModule(HotfixUIModuleName.FairArenaFormationPanel, param);
            }
        }

        /// <summary>
        /// Callback from the multi-team setup panel: sends the fight request in FAIR_MONSTER mode,
        /// with the panel's skip choice.
        /// </summary>
        private void OnCallBack3(FightParam obj)
        {
            FairArenaManager.ReqFight(obj.isSkipFight, (int)FightSettingMode.FAIR_MONSTER);
        }

        /// <summary>
        /// Callback from the single-team setup panel: the same request in MAIN_MONSTER mode.
        /// </summary>
        private void OnCallBack(FightParam obj)
        {
            FairArenaManager.ReqFight(obj.isSkipFight, (int)FightSettingMode.MAIN_MONSTER);
        }

        private void OnLookClick(GameObject obj)
        {
            if (FairArenaManager.enemyInfo != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.FairArenaLineupPanel,FairArenaManager.enemyInfo);
            }
        }

        /// <summary>
        /// Requests a first, free match only when no opponent is held; with an opponent already
        /// held it just shows a tip. Refreshing a held opponent goes through OnRefreshClick
        /// instead.
        /// </summary>
        private void OnMatchClick(GameObject obj)
        {
            if (FairArenaManager.GetFormation((int) FightSettingMode.MAIN_DEFENSE) == null)
            {
                 UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("必须先设置自己的防守阵容，才能参与"), o=>SiveFormation1());
                return;
            }

            if (FairArenaManager.enemyInfo == null)
            {
                var levelDef = FairArenaManager.levelDef;
                // With no levelDef the team-count check is skipped and the match request is still
                // sent.
                if (levelDef != null)
                {
                    if (levelDef.teamNum > 1 &&FairArenaManager.GetFormation((int)FightSettingMode.FAIR_DEFENSE) == null)
                    {
                         UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("必须先设置自己的防守阵容，才能匹配对手"), o=>SiveFormation3());
                        return;
                    }
                }
                FairArenaManager.ReqMatch(false);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("您已有匹配的对手"));
            }
        }

        /// <summary>
        /// Opens the multi-team formation panel in save mode for the fair defense formation.
        /// </summary>
        private void SiveFormation3()
        {
            FightParam param = new FightParam((int)FightSettingMode.FAIR_DEFENSE);
            param.goLabelDes = LangDefined.GetText("保存");
            param.sceneDef = FairArenaManager.sceneDef;
            param.isSaveMode = true;
            UIManager.ShowModule(HotfixUIModuleName.FairArenaFormationPanel, param);
        }

        /// <summary>
        /// Opens the single-team setup panel in save mode for the main defense formation.
        /// </summary>
        private void SiveFormation1()
        {
            FightParam param = new FightParam();
            param.fightWayType = (int)FightSettingMode.MAIN_DEFENSE;
            param.goLabelDes = LangDefined.GetText("保存");
            param.showEnemy = false;
            param.isSaveMode = true;
            param.sceneDef=FairArenaManager.sceneDef;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        public override void Start()
        {

        }

    }
}
