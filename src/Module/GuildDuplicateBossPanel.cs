/*
 * Drives a guild boss challenge screen. It shows a scrolling list of boss levels and a detail area
 * for the selected boss: model, camp and profession icons, skills, health bar and rank list. It
 * also has controls for fighting, buying a shared buff, and opening log, award and help panels.
 * Awake caches the child widgets once, OnEnable and OnDisable attach and detach the matching
 * handlers, and Init calls InitInfo, which either renders from the boss handler's cached data or
 * requests it and waits for OnGuildDuplicateProcessBack. RefreshUI rebuilds the list when needed,
 * updates the fight counters and selects the current level, and SelectIndex fills the detail area
 * from the chosen GuildBossDefinition. Fights go through TryFight, which opens a settings panel
 * whose callback re-checks the captured level before asking the handler to start the fight.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    /// <summary>
    /// Boss progress (current level, use counts, buff count, blood percent) is not stored here but
    /// read from HotfixGuildManager.duplicateBossHandler on every refresh.
    /// </summary>
    public class GuildDuplicateBossPanel : IGameHotFixPanelInterface
    {
        //显示boss data
        public const uint ShowLevelId = 30;

        private HotfixCurrencyLoopScrollView _scrollView;
        /// <summary>
        /// Entry whose details are on screen. RefreshList resets it to null after a rebuild so the
        /// next RefreshUI goes through the full SelectIndex redraw.
        /// </summary>
        private HotfixCurrencyLoopBaseInfo _selectInfo;

        /// <summary>
        /// Level id the list was last built for. Zero means it has not been built since Init, which
        /// forces a rebuild.
        /// </summary>
        private uint isRefreshList;
        private Transform _bossInfo;

        private UILabel _numberLabel;
        private UILabel _numberLabel2;

        private UIModelView _model;
        private UISprite _campSprite;
        private UISprite _proSprite;

        private UIProgressBar _bloodBar;
        private UILabel _bloodLabel;
        private UILabel _nameLabel;
        private UILabel _desLabel;

        private UIPanel _mask;
        private GuildDuplicateBossRank _bossRank;
        private GameObject _logButton;
        private GameObject _awardButton;
        /// <summary>
        /// One slot per child of the BossInfo/Skill node, filled in order by SelectIndex.
        /// </summary>
        private List<GuildDuplicateBossSkillItem> _skillList = new List<GuildDuplicateBossSkillItem>();

        private Transform _commonShow;
        private Transform _fightShow;

        private UILabel _timesLabel;
        private UILabel _freeLabel;
        private UILabel _buffLabel;

        private UILabel _buffNumLabel;

        private UILabel _fightCostBtnLabel;
        private UILabel _fightFreeBtnLabel;
        private ItemIconLoad _fightBtnCostIcon;

        private GameObject _buffButton;
        private GameObject _buffDetailButton;
        private GameObject _fightButton;
        private GameObject _notifyButton;
        private GameObject _helpButton;

        /// <summary>
        /// Parameters handed to the fight settings panel; its isSkipFight value is read back when
        /// the fight is entered.
        /// </summary>
        private FightParam _param;
        private PrefabMount _prefabMount;
        /// <summary>
        /// Null until a first selection carrying extended data. RefreshRank, OnLogClick and
        /// OnAwardClick do nothing while it is null.
        /// </summary>
        private GuildBossDefinition _def;
        private ToggleButton _bgToggle;
        private TweenEnablePlay _tweenPlay1;
        private TweenEnablePlay _tweenPlay2;

        /// <summary>
        /// Current level captured when TryFight opens the settings panel. The enter callbacks
        /// compare it with the handler's level to refuse a fight if the boss changed meanwhile.
        /// </summary>
        private uint _levelId = 0;
        private UIDynamicLoader _bgLoader;
        private GuildIconAttrButton _attrButton;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            // Each list row is a copy of the mounted GuildDuplicateBoss prefab, bound to its
            // hot-fix item script by name.
            _scrollView = transform.Find("Tween/ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var item = _prefabMount.GetGameObject("GuildDuplicateBoss");
            item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "GuildDuplicateBoss";
            _scrollView.ConfigScrollView(item, ArrangeDirection.VERTICAL, 100, 86, 0, 1, false);
            _scrollView.immediatelyNum = 5;
            _scrollView.isImmediately = true;

            _awardButton = transform.Find("HuntGroup/AwardButton").gameObject;
            _logButton = transform.Find("HuntGroup/LogButton").gameObject;

            _commonShow = transform.Find("HuntGroup/CommonShow");
            _model = _commonShow.Find("Model").AddComponent<UIModelView>();

            _campSprite = _commonShow.transform.Find("CampSprite").GetComponent<UISprite>();
            _proSprite = _commonShow.transform.Find("ProSprite").GetComponent<UISprite>();

            // Sub-widgets such as this one, the skill items and the rank list are HotfixItems
            // created by type name. Their panel is cast back with "as", so the field is null if
            // the panel is of another type.
            HotfixItem attrButtonItem = _commonShow.transform.Find("GuildIcon").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildIconAttrButton).Name);
            _attrButton = attrButtonItem.panel as GuildIconAttrButton;
            _numberLabel = _commonShow.Find("NumberLabel").GetComponent<UILabel>();
            _numberLabel.text = string.Empty;
            _bossInfo = _commonShow.Find("BossInfo");
            _numberLabel2 = _bossInfo.Find("NumberLabel").GetComponent<UILabel>();
            _nameLabel = _bossInfo.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = _bossInfo.Find("DesLabel").GetComponent<UILabel>();

            // Creates one skill item per child node, so the number of skill slots follows the
            // prefab.
            Transform skill = _bossInfo.transform.Find("Skill");
            for (int i = 0; i < skill.childCount; i++)
            {
                HotfixItem hotfixItem = skill.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(GuildDuplicateBossSkillItem).Name);
                _skillList.Add(hotfixItem.panel as GuildDuplicateBossSkillItem);
            }

            _bloodBar = _bossInfo.Find("Bloodbar").GetComponent<UIProgressBar>();
            _bloodLabel = _bloodBar.transform.Find("BloodLabel").GetComponent<UILabel>();
            _mask = _bossInfo.Find("Mask").GetComponent<UIPanel>();
            // The defeated-boss mask draws above the boss info and starts hidden. SelectIndex and
            // RehreshBoss show it only for beaten bosses.
            _mask.addOrder = 3;
            _mask.gameObject.SetActive(false);

            HotfixItem rankShowItem = transform.Find("HuntGroup/RankShow").AddComponent<HotfixItem>();
            rankShowItem.InitWithHotfixName(typeof(GuildDuplicateBossRank).Name);
            _bossRank = rankShowItem.panel as GuildDuplicateBossRank;

            // The row prefab is assigned before InitSv is called to set up the rank scroll view.
            _bossRank.GuildDuplicateBossRankItem = _prefabMount.GetGameObject("GuildDuplicateBossRankItem");
            _bossRank.InitSv();
            _fightShow = _commonShow.Find("FightShow");

            _timesLabel = _fightShow.Find("NumLabel").GetComponent<UILabel>();
            _freeLabel = _fightShow.Find("FreeLabel").GetComponent<UILabel>();
            _fightButton = _fightShow.Find("FightButton").gameObject;
            _fightFreeBtnLabel = _fightShow.Find("FightButton/freeLabel").GetComponent<UILabel>();
            _fightCostBtnLabel = _fightShow.Find("FightButton/costLabel").GetComponent<UILabel>();
            _fightBtnCostIcon = _fightShow.Find("FightButton/costLabel/icon").AddComponent<ItemIconLoad>();
            _notifyButton = _fightShow.Find("NotifyButton").gameObject;

            _buffButton = _fightShow.Find("BuffButton").gameObject;
            _buffDetailButton = _fightShow.Find("BuffDetailButton").gameObject;
            _buffLabel = _fightShow.Find("BuffLabel").GetComponent<UILabel>();
            _buffNumLabel = _fightShow.Find("BuffIcon/BuffNumLabel").GetComponent<UILabel>();

            // Background loader whose fixed background id is switched by Init and SelectIndex.
            _bgLoader = transform.AddComponent<UIDynamicLoader>();
            _helpButton = transform.Find("Title/HelpButton").gameObject;

            _bgToggle = transform.Find("BgToggle").GetComponent<ToggleButton>();

            // These tweens are disabled when the player picks a row by hand and re-enabled in
            // OnDisable.
            _tweenPlay1 = transform.Find("BgToggle/Ordinary/LeftSprite").GetComponent<TweenEnablePlay>();
            _tweenPlay2 = transform.Find("BgToggle/Boss/LeftSprite").GetComponent<TweenEnablePlay>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Resetting isRefreshList to 0 makes the next RefreshUI rebuild the list and reselect
            // the current level each time the panel is opened.
            _bgLoader.Init("Dynamic/Bg", HotfixDynamicBgFixedId.GuildDuplicate);
            isRefreshList = 0;
            InitInfo();

        }

        private void RefreshBuffButton()
        {
            // The buy button hides once the buff award has been taken (GetTimes > 0). The label
            // shows ratio × buffNum × 100 rounded to a whole number, so ratio 0.01 with 3 buffs
            // gives 3. The label is left unchanged if the attribute definition is missing.
            var awardId = HotfixGuildManager.duplicateBossHandler.buffAwardId;
            AttributeDefinition attributeDef = AttributeDefined.GetInstance().GetAttributeDefinition(HotProjectDefined.guildBossBuffAttr);
            if (AwardManager.GetTimes(awardId) > 0)
            {
                _buffButton.SetActive(false);
            }
            else
            {
                _buffButton.SetActive(true);
            }
            if (attributeDef != null)
            {
                _buffLabel.text = string.Format(LangDefined.GetText("当前全员{0}{1}%"), AttributeDefined.GetInstance().GetName(attributeDef.baseType), (HotProjectDefined.guildBossBuffRatio * HotfixGuildManager.duplicateBossHandler.buffNum * 100).ToString("0"));
            }
        }
        private void InitInfo()
        {
            // Renders at once if the handler already holds the progress data. Otherwise it
            // requests the data, and OnGuildDuplicateProcessBack calls RefreshUI when the reply
            // arrives.
            if (HotfixGuildManager.duplicateBossHandler.isGetInfo)
            {
                RefreshUI();
            }
            else
            {
                HotfixGuildManager.duplicateBossHandler.RequestDuplicateProcess();
            }
        }
        private void RefreshList()
        {
            var curLevel = HotfixGuildManager.duplicateBossHandler.currentInfo.levelId;
            // Rebuilds only on the first call after Init, or when the current level is past
            // ShowLevelId and differs from the last build. While the level is at most ShowLevelId,
            // every level up to ShowLevelId is already listed, so nothing new would appear.
            if (isRefreshList == 0 || (curLevel > ShowLevelId && isRefreshList != curLevel))
            {
                var datasList = new List<HotfixCurrencyLoopBaseInfo>();
                int toIndex = 0;
                foreach (var item in GuildDuplicateDefined.GetInstance().guildBossDict)
                {
                    // Keeps every level up to ShowLevelId plus any level already reached. With
                    // current level 32 the list holds the defined levels 1 to 32 and leaves out 33
                    // onwards. Row order follows the dictionary's enumeration.
                    if (item.Value.levelId <= ShowLevelId || item.Value.levelId <= curLevel)
                    {
                        HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                        baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                        baseInfo.hotfixExtendedDict["info"] = item.Value;
                        baseInfo.uid = item.Value.levelId;
                        // Row position of the current level, so the list opens scrolled to it;
                        // stays 0 if the level is not found.
                        if (curLevel == item.Value.levelId)
                        {
                            toIndex = datasList.Count;
                        }
                        datasList.Add(baseInfo);
                    }
                }
                _scrollView.Init(datasList, toIndex, false);
                isRefreshList = curLevel;
                _selectInfo = null;
            }
        }

        private void RefreshUI()
        {
            RefreshBuffButton();
            RefreshList();

            // Once uses reach the free allowance, the button shows the diamond cost of the times
            // award instead of the free label, and the free-count label is hidden.
            _freeLabel.gameObject.SetActive(true);
            if (HotfixGuildManager.duplicateBossHandler.useTimes >= HotProjectDefined.guildBossFreeTimes)
            {
                _fightCostBtnLabel.gameObject.SetActive(true);
                _fightFreeBtnLabel.gameObject.SetActive(false);
                _fightBtnCostIcon.Init(2u);
                var awardId = HotfixGuildManager.duplicateBossHandler.timesAwardId;
                var awardDef = AwardDefined.GetInstance().GetAwardDefinition(awardId);
                var cost = AwardManager.GetAwardDiamondCost(awardDef.id);
                _fightCostBtnLabel.text = cost.ToString();
                _freeLabel.gameObject.SetActive(false);
            }
            else
            {

                _fightCostBtnLabel.gameObject.SetActive(false);
                _fightFreeBtnLabel.gameObject.SetActive(true);
            }
            // Remaining over maximum attempts: a maximum of 5 with 2 used gives "3/5".
            _timesLabel.text = (HotfixGuildManager.duplicateBossHandler.maxTimse - HotfixGuildManager.duplicateBossHandler.useTimes).ToString()
                + "/" + HotfixGuildManager.duplicateBossHandler.maxTimse.ToString();
            var levelId = HotfixGuildManager.duplicateBossHandler.currentInfo.levelId;
            _buffNumLabel.text = (HotProjectDefined.guildBossBuffRatio * HotfixGuildManager.duplicateBossHandler.buffNum * 100).ToString("0") + "%";
            // Selects the row of the current level, falling back to the last row if that level is
            // not listed. With an empty list the index stays -1 and nothing is selected.
            int index = _scrollView.datasList.FindIndex(p =>
            {
                return p.uid == levelId;
            });
            if (index == -1)
            {
                index = _scrollView.datasList.Count - 1;
            }
            if (index != -1)
            {
                HotfixCurrencyLoopBaseInfo loopBaseInfo = _scrollView.datasList[index];
                // A different row needs the full SelectIndex redraw. The same row only needs
                // RehreshBoss to update health and the defeated state.
                if (loopBaseInfo != _selectInfo)
                {
                    _scrollView.SelectIndex(index);
                    SelectIndex(loopBaseInfo);
                }
                else
                {
                    RehreshBoss();
                }
            }
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null)
            {
                // A manual pick stops both background tweens until OnDisable turns them back on.
                _tweenPlay1.enabled = false;
                _tweenPlay2.enabled = false;
                SelectIndex(item.Info);
            }
        }

        private void SelectIndex(HotfixCurrencyLoopBaseInfo baseInfo)
        {
            // Reselecting the entry already shown, or passing null, changes nothing.
            if (baseInfo != _selectInfo && baseInfo != null)
            {
                _selectInfo = baseInfo;
                if (_selectInfo.hotfixExtendedDict != null)
                {
                    _def = _selectInfo.hotfixExtendedDict["info"] as GuildBossDefinition;
                    _nameLabel.text = _def.bossName;
                    _desLabel.text = _def.des;
                    if (_def.levelId > ShowLevelId)
                    {
                        _bgLoader.Init("Dynamic/Bg", HotfixDynamicBgFixedId.GuildDuplicate2);
                        _numberLabel.gameObject.SetActive(false);
                        _numberLabel2.gameObject.SetActive(true);
                        _numberLabel2.text = (_def.levelId - ShowLevelId).ToString();
                        _bgToggle.selected = true;
                    }
                    else
                    {
                        _bgLoader.Init("Dynamic/Bg", HotfixDynamicBgFixedId.GuildDuplicate);
                        _numberLabel2.gameObject.SetActive(false);
                        _numberLabel.gameObject.SetActive(true);
                        _numberLabel.text = string.Format(LangDefined.GetText("第{0}关"), _def.levelId);
                        _bgToggle.selected = false;
                    }
                    // GetBloodPercent gives the health of the current boss; the checks further
                    // down override it to 0 or 1 for earlier or later levels. The "0.#" format
                    // keeps one decimal, so 0.4567 becomes "45.7%".
                    _bloodBar.value = HotfixGuildManager.duplicateBossHandler.GetBloodPercent();
                    _bloodLabel.text = (_bloodBar.value * 100).ToString("0.#") + "%";
                    // bossBgId is looked up as a monster. If the monster or its unit definition is
                    // missing, the model, icons and skill slots keep their previous content.
                    MonsterDefinition monsterDefinition = MonsterDefined.GetInstance().GetMonsterDefinition(_def.bossBgId);
                    if (monsterDefinition != null)
                    {
                        _model.InitNew(monsterDefinition.unitId, monsterDefinition.rank, 100f, null, null, "idle");
                        var unitDef = UnitDefined.GetInstance().GetUnitDefinition(monsterDefinition.unitId);
                        if(unitDef != null)
                        {
                            _campSprite.spriteName = UIUtil.GetCommonIconCamp(unitDef.camp);
                            _proSprite.spriteName = UIUtil.GetCommonIconProfessionNoBg(unitDef.profession);
                            var index = 0;
                            var rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(monsterDefinition.unitId, monsterDefinition.rank);
                            if (rankDef != null)
                            {
                                // Fills skill slots in order from the rank-up skill list, skipping
                                // zero skill ids and stopping at the slot count. Four skills with
                                // one zero id fill three slots, and the loop below hides the rest.
                                for (int i = 0; i < rankDef.skillList.Count; i++)
                                {
                                    var rankSkillDef = rankDef.skillList[i];
                                    if(index < _skillList.Count && rankSkillDef.skillId != 0)
                                    {
                                        _skillList[index].gameObject.SetActive(true);
                                        _skillList[index].Init( SkillDefined.GetInstance().GetSkillDefinition(rankSkillDef.skillId, 0));
                                        index++;
                                    }
                                }
                            }
                            for (int i = index; i < _skillList.Count; i++)
                            {
                                _skillList[i].gameObject.SetActive(false);
                            }
                        }
                    }
                    _attrButton.Init();
                    // A level below the current one, or the current one once it has ended, counts
                    // as defeated: empty bar, mask and grey model. A later level shows full
                    // health, and the current level keeps the handler's percent.
                    if (_def.levelId < HotfixGuildManager.duplicateBossHandler.currentInfo.levelId || HotfixGuildManager.duplicateBossHandler.IsEndCurrent())
                    {
                        _bloodBar.value = 0;
                        _bloodLabel.text = "0%";
                        _mask.gameObject.SetActive(true);
                        _model.isSetGray = true;
                        _model.SetGray(true);
                    }
                    else if (_def.levelId > HotfixGuildManager.duplicateBossHandler.currentInfo.levelId)
                    {
                        _bloodBar.value = 1;
                        _bloodLabel.text = "100%";
                        _model.isSetGray = false;
                        _model.SetGray(false);
                        _mask.gameObject.SetActive(false);
                    }
                    else
                    {
                        _model.isSetGray = false;
                        _model.SetGray(false);
                        _mask.gameObject.SetActive(false);
                    }
                }
                // RefreshRank uses _def, which still holds the previous definition if this entry
                // carried no extended data.
                RefreshRank();
                _fightShow.gameObject.SetActive(true);
                _notifyButton.SetActive(false);
                if (_def != null)
                {
                    // Fight controls appear only for the current level. The notify button also
                    // needs a non-empty getTypeList and a boss that has not ended.
                    if (_def.levelId != HotfixGuildManager.duplicateBossHandler.currentInfo.levelId)
                    {
                        _fightShow.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (HotfixGuildManager.duplicateBossHandler.currentInfo.getTypeList.Count > 0
                            && !HotfixGuildManager.duplicateBossHandler.IsEndCurrent())
                        {
                            _notifyButton.SetActive(true);
                        }
                    }
                }
            }
        }

        private void RehreshBoss()
        {
            // Uses the same health and defeated-state rules as SelectIndex but does not reload the
            // model, labels or skills. It runs when RefreshUI finds the selected row unchanged.
            if (_selectInfo != null && _selectInfo.hotfixExtendedDict != null)
            {
                _def = _selectInfo.hotfixExtendedDict["info"] as GuildBossDefinition;
                _bloodBar.value = HotfixGuildManager.duplicateBossHandler.GetBloodPercent();
                _bloodLabel.text = (_bloodBar.value * 100).ToString("0.#") + "%";
                if (_def.levelId < HotfixGuildManager.duplicateBossHandler.currentInfo.levelId || HotfixGuildManager.duplicateBossHandler.IsEndCurrent())
                {
                    _bloodBar.value = 0;
                    _bloodLabel.text = "0%";
                    _mask.gameObject.SetActive(true);
                    _model.isSetGray = true;
                    _model.SetGray(true);
                }
                else if (_def.levelId > HotfixGuildManager.duplicateBossHandler.currentInfo.levelId)
                {
                    _bloodBar.value = 1;
                    _bloodLabel.text = "100%";
                    _model.isSetGray = false;
                    _model.SetGray(false);
                    _mask.gameObject.SetActive(false);
                }
                else
                {
                    _model.isSetGray = false;
                    _model.SetGray(false);
                    _mask.gameObject.SetActive(false);
                }
            }
        }

        private void OnGuildDuplicateProcessBack()
        {
            // Reply to RequestDuplicateProcess from InitInfo.
            RefreshUI();
        }

        private void OnFightClick(GameObject go)
        {
            // Checks run in order: guild membership, then the hard cap on uses. Free attempts
            // (leftTimes > 0) then go straight to TryFight. A paid attempt needs the times award
            // definition, enough diamonds per VerifyBlueDiamond, and confirmation; with no award
            // definition the click does nothing.
            if (GuildManager.currentGuildInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请先加入社团"));
                return;
            }

            if(HotfixGuildManager.duplicateBossHandler.useTimes >= HotfixGuildManager.duplicateBossHandler.maxTimse)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("挑战次数已达上限"));
                return;
            }
            var awardId = HotfixGuildManager.duplicateBossHandler.timesAwardId;
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(awardId);
            if (HotfixGuildManager.duplicateBossHandler.leftTimes > 0)
            {
                TryFight();
            }
            else
            {
                if (awardDef != null)
                {
                    var cost = AwardManager.GetAwardDiamondCost(awardDef.id);
                    if(CostManager.VerifyBlueDiamond((uint)cost))
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}{1}挑战?"), cost, ItemFixedName.BlueDiamond), obj => {
                            TryFight(true);
                        });
                    }
                }
            }
        }

        private void TryFight(bool isAward = false)
        {
            // Remembers which boss the fight is meant for, because the settings panel stays open
            // while the boss state can change.
            _levelId = HotfixGuildManager.duplicateBossHandler.currentInfo.levelId;
            _param = new FightParam();
            _param.fightWayType = 6;
            _param.showEnemy = false;
            _param.goLabelDes = LangDefined.GetText("挑战");
            // Chooses which callback the settings panel calls: CostEnterFight buys an attempt
            // first, while EnterFight fights at once.
            if (isAward)
            {
                _param.goCallBack = CostEnterFight;
            }
            else
            {
                _param.goCallBack = EnterFight;

            }
            _param.isSaveMode = false;
            // The scene preview comes from a fixed section id when that section is defined;
            // otherwise sceneDef stays unset.
            var section = DuplicateDefined.GetInstance().GetSectionDefinition(10004);
            if (section != null)
            {
                _param.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(section.bgPreview);
            }
            UIManager.ShowModule("FightSettingPanel2", _param);
        }

        private void CostEnterFight(FightParam obj)
        {
            // Checked again because the boss may have changed or ended while the settings panel
            // was open; no attempt is bought in that case.
            if (_levelId != HotfixGuildManager.duplicateBossHandler.currentInfo.levelId || HotfixGuildManager.duplicateBossHandler.IsEndCurrent())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Boss已死亡"));
                return;
            }
            // Removing before adding keeps a single subscription however often a paid fight
            // starts. It stays attached until OnDisable.
            AwardManager.OnExchanged -= OnChallengeChange;
            AwardManager.OnExchanged += OnChallengeChange;
            // The fight itself starts in OnChallengeChange once the exchange result comes back.
            AwardManager.Exchange(HotfixGuildManager.duplicateBossHandler.timesAwardId, 1, true);
        }
        private void OnChallengeChange(AwardTimesInfo info)
        {
            // Only a result for the times award, with an attempt now left, starts the fight. Every
            // exchange result refreshes the panel.
            if (info.Id == HotfixGuildManager.duplicateBossHandler.timesAwardId && HotfixGuildManager.duplicateBossHandler.leftTimes > 0)
            {
                HotfixGuildManager.duplicateBossHandler.EnterFight(_levelId, _param.isSkipFight);
            }
            RefreshUI();
        }

        private void EnterFight(FightParam obj)
        {
            // Same stale-boss guard as CostEnterFight, for free attempts.
            if (_levelId != HotfixGuildManager.duplicateBossHandler.currentInfo.levelId || HotfixGuildManager.duplicateBossHandler.IsEndCurrent())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Boss已死亡"));
                return;
            }
            HotfixGuildManager.duplicateBossHandler.EnterFight(_levelId, _param.isSkipFight);
        }

        private void OnNotifyClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("GuildBossLimit"));
        }

        private void OnBuffClick(GameObject go)
        {
            // The buff can be bought once; GetTimes above 0 means it is already active. Only the
            // first cost entry is checked. If the player holds enough, the confirm alert calls
            // BuyBuff and OnBuyBuff later refreshes the button. Otherwise a get-items panel opens,
            // or a shortage tip shows if no panel is opened.
            var awardId = HotfixGuildManager.duplicateBossHandler.buffAwardId;
            if (AwardManager.GetTimes(awardId) > 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("Buff已激活"));
            }
            else
            {
                AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(awardId);
                if (awardDef.cost.Count > 0 && ItemManager.GetItemCount(awardDef.cost[0].id) >= awardDef.cost[0].count)
                {
                    ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(awardDef.cost[0].id);
                    if (itemDef != null)
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}{1}激活Buff?\n增加全员攻击1%"), awardDef.cost[0].count, itemDef.name), obj =>
                        {
                            HotfixGuildManager.duplicateBossHandler.BuyBuff();
                        });
                    }
                }
                else
                {
                    if (!CostManager.ShowGetPanel(awardDef.cost[0].id))
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗不足"));
                }
            }
        }

        private void OnGuildDuplicateFinish(BattleResultInfo obj)
        {
            // Closes the fight settings panel after a battle and reloads progress through
            // InitInfo.
            UIManager.HideModule("FightSettingPanel2");
            InitInfo();
        }

        private void OnBossStateBack()
        {
            // Boss state changed, so reload or re-render progress.
            InitInfo();
        }
        private void OnBuffNumChange()
        {
            // Attached to the same boss-state event as OnBossStateBack, so the buff percent label
            // follows the new buff count.
            _buffNumLabel.text = (HotProjectDefined.guildBossBuffRatio * HotfixGuildManager.duplicateBossHandler.buffNum * 100).ToString("0") + "%";
        }

        private void RefreshRank()
        {
            // Nothing is shown in the rank list until a boss has been selected.
            if (_def == null)
            {
                return;
            }
            _bossRank.Init(_def);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Detaches every handler OnEnable attaches, plus OnChallengeChange, which
            // CostEnterFight may have added, so a hidden panel reacts to no events. The tweens a
            // manual pick disabled are turned back on.
            AwardManager.OnExchanged -= OnChallengeChange;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateProcessBack -= OnGuildDuplicateProcessBack;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish -= OnGuildDuplicateFinish;
            HotfixGuildManager.duplicateBossHandler.OnBossStateBack -= OnBossStateBack;
            HotfixGuildManager.duplicateBossHandler.OnBossStateBack -= OnBuffNumChange;
            HotfixGuildManager.duplicateBossHandler.OnBuyBuff -= OnBuyBuff;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateBuffInfoBack -= OnBuffLogBack;
            _scrollView.OnItemSelectEvent -= OnItemSelectEvent;
            UIEventListener.Get(_buffButton).onClick -= OnBuffClick;
            UIEventListener.Get(_notifyButton).onClick -= OnNotifyClick;
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_buffDetailButton).onClick -= OnClickBuffDetailBtn;
            UIEventListener.Get(_awardButton).onClick -= OnAwardClick;
            UIEventListener.Get(_logButton).onClick -= OnLogClick;

            _tweenPlay1.enabled = true;
            _tweenPlay2.enabled = true;
        }

        private void OnBuyBuff()
        {
            // Reply to BuyBuff from the confirm alert in OnBuffClick.
            RefreshBuffButton();
        }

        public override void OnEnable()
        {
            // Each += here has a matching -= in OnDisable. OnBossStateBack gets two handlers: one
            // reloads progress and one updates the buff percent label.
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateProcessBack += OnGuildDuplicateProcessBack;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish += OnGuildDuplicateFinish;
            HotfixGuildManager.duplicateBossHandler.OnBossStateBack += OnBossStateBack;
            HotfixGuildManager.duplicateBossHandler.OnBossStateBack += OnBuffNumChange;
            UIEventListener.Get(_buffDetailButton).onClick += OnClickBuffDetailBtn;
            HotfixGuildManager.duplicateBossHandler.OnBuyBuff += OnBuyBuff;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateBuffInfoBack += OnBuffLogBack;
            _scrollView.OnItemSelectEvent += OnItemSelectEvent;
            UIEventListener.Get(_buffButton).onClick += OnBuffClick;
            UIEventListener.Get(_notifyButton).onClick += OnNotifyClick;
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_awardButton).onClick += OnAwardClick;
            UIEventListener.Get(_logButton).onClick += OnLogClick;
        }

        private void OnLogClick(GameObject go)
        {
            if(_def == null)
            {
                return;
            }
            // Locked levels above the current one show a tip instead of the log.
            if(_def.levelId >  HotfixGuildManager.duplicateBossHandler.currentInfo.levelId)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("关卡未解锁"));
                return;
            }
            UIManager.ShowModule("GuildDuplicateBossLogPanel", _def);
        }

        private void OnAwardClick(GameObject go)
        {
            if(_def == null)
            {
                return;
            }
            // Opens the award panel for the selected level, locked or not.
            UIManager.ShowModule("GuildDuplicateBossAwardPanel", _def);
        }

        private void OnClickBuffDetailBtn(GameObject go)
        {
            // The log panel opens only when the handler raises OnGuildDuplicateBuffInfoBack.
            HotfixGuildManager.duplicateBossHandler.ReqDuplicateBuffLog();
        }

        private void OnBuffLogBack(List<GuildDuplicateBuffLogInfo> obj)
        {
            // The received log list is not passed on; the panel is opened without arguments.
            UIManager.ShowModule("GuildDuplicateBossBuffLogPanel");
        }

        private void OnHelpClick(GameObject go)
        {
            // Help text comes from the text definition keyed "GuildDuplicateHelp".
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("GuildDuplicateHelp"));
        }

        public override void Start()
        {
        }

    }
}
