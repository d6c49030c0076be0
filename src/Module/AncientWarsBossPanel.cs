/*
 * Shows one ancient-wars boss: its model, health or damage progress, drop, reward and kill-reward
 * icons, camp restraint and a horizontal damage ranking, and it routes the fight and award
 * buttons. Awake finds the child widgets and sets up the ranking loop view once. Init takes an
 * AncientWarsBossInfo, resolves its rank type and then rebuilds each section from that info. Small
 * bosses and big bosses share the panel but differ in labels, the progress bar and award handling.
 * OnEnable and OnDisable add and remove the same button and manager handlers, and hurt pushes are
 * collected by a half-second timeout before the health and prize sections are redrawn.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class AncientWarsBossPanel : IGameHotFixPanelInterface
    {
        #region Object
        private UIModelView _model;
        private UILabel _stateLabel;
        private UIProgressBar _bar;
        private UILabel _proLabel;
        private GameObject _fightButton;
        private UIScrollView _fightSv;
        private UIGrid _fightGrid;
        private UIScrollView _awardSv;
        private UIGrid _awardGrid;
        private UILabel _killLabel;
        private UIScrollView _killSv;
        private UIGrid _killGrid;
        private UISprite _awardButton;
        private UILabel _awardLabel;
        private UILabel _awardTypeLabel;
        private UILabel _noRankLabel;
        private ItemSelector _campSelector;
        private UILabel _campLabel;

        private HotfixCurrencyLoopScrollView _rankSv;

        private PrefabMount _prefabMount;
        #endregion
        /// <summary>
        /// Boss being shown. Init sets it, and OnInitBack compares it by reference to decide
        /// whether a rebuild is needed.
        /// </summary>
        private AncientWarsBossInfo _info;
        /// <summary>
        /// Icon lists that survive refreshes: each refresh reuses entries by index, takes new ones
        /// from the icon cache when it runs short, and hides extra entries instead of removing
        /// them.
        /// </summary>
        private ListCache<CommonIcon> _fightIconList = new ListCache<CommonIcon>(null);
        private ListCache<CommonIcon> _awardIconList = new ListCache<CommonIcon>(null);
        private ListCache<CommonIcon> _killIconList = new ListCache<CommonIcon>(null);
        /// <summary>
        /// Prize definition whose icons are currently drawn. RefreshAwardPrize rebuilds the award
        /// and kill icons only when the newly chosen definition is a different object. Init clears
        /// it, so a non-null definition is redrawn on every Init.
        /// </summary>
        private AncientWarsPrizeDefinition _prizeDef;
        /// <summary>
        /// Resolved in Init. Its uid keys the cached rank data and filters OnRankListBack
        /// responses.
        /// </summary>
        private AncientWarsRankType _rankType;
        #region Override
        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = this.transform.GetComponent<PrefabMount>();
            // The model view is added as a component at runtime rather than looked up on the
            // child.
            _model = this.transform.Find("Model").AddComponent<UIModelView>();
            _stateLabel = this.transform.Find("StateLabel").GetComponent<UILabel>();
            _bar = this.transform.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = this.transform.Find("ProLabel").GetComponent<UILabel>();
            _fightButton = this.transform.Find("FightButton").gameObject;
            _fightSv = this.transform.Find("FightSv").GetComponent<UIScrollView>();
            _fightGrid = _fightSv.transform.Find("Grid").GetComponent<UIGrid>();
            _awardSv = this.transform.Find("AwardSv").GetComponent<UIScrollView>();
            _awardGrid = _awardSv.transform.Find("Grid").GetComponent<UIGrid>();
            _awardButton = this.transform.Find("AwardButton").GetComponent<UISprite>();
            _awardLabel = _awardButton.transform.Find("AwardLabel").GetComponent<UILabel>();
            _killSv = this.transform.Find("KillSv").GetComponent<UIScrollView>();
            _killGrid = _killSv.transform.Find("Grid").GetComponent<UIGrid>();
            _killLabel = this.transform.Find("killLabel").GetComponent<UILabel>();
            _campSelector = this.transform.Find("CampGrid").AddComponent<ItemSelector>();
            // The selector is filled later by RefreshRepressCamp through SelectItem with the
            // definition's repressCamp list.
            _campSelector.Init("Camp", 1);
            _campLabel = this.transform.Find("CampLabel").GetComponent<UILabel>();
            _awardTypeLabel = this.transform.Find("AwardTypeLabel").GetComponent<UILabel>();
            _noRankLabel = this.transform.Find("NoRankLabel").GetComponent<UILabel>();

            _rankSv = transform.Find("RankSv").AddComponent<HotfixCurrencyLoopScrollView>();
            // Row template from the PrefabMount. Its hotfixName binds each cell to the
            // AncientWarsBossRankItem script.
            var item = _prefabMount.GetGameObject("AncientWarsBossRankItem");
            item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "AncientWarsBossRankItem";
            var rankGrid = _rankSv.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell size is copied from the child grid when it exists; otherwise it falls back to
            // 100 by 120.
            if (rankGrid != null)
                _rankSv.ConfigScrollView(item, ArrangeDirection.Horizontal, rankGrid.cellWidth, rankGrid.cellHeight, 0);
            else
                _rankSv.ConfigScrollView(item, ArrangeDirection.Horizontal, 100, 120, 0);
            _rankSv.immediatelyNum = 5;
            _rankSv.isImmediately = true;
        }

        /// <summary>
        /// Clears _prizeDef, then returns without touching the UI unless obj is an
        /// AncientWarsBossInfo with a definition. The refresh calls do not overlap: for big bosses,
        /// RefreshFixedUI sets the state and award button and RefreshUI only the damage text. For
        /// small bosses, RefreshFixedUI sets the reward title and bar visibility and RefreshUI the
        /// rest. RefreshRank runs last because it may send a request whose answer arrives later.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _prizeDef = null;
            _info = obj as AncientWarsBossInfo;
            if (_info == null || _info.def == null)
                return;
            // The rank type is looked up from the boss's camp and index. Only its uid is used
            // afterwards.
            _rankType = AncientWarsRankManager.GetTypeInfo(3, _info.camp, _info.index, 0);
            RefreshFightPrize();
            RefreshRepressCamp();
            RefreshAwardPrize();
            RefreshUI();
            RefreshFixedUI();
            RefreshRank();
        }

        /// <summary>
        /// Cached rank data is drawn at once. Otherwise the list is emptied and a request is sent;
        /// OnRankListBack redraws when the matching uid comes back.
        /// </summary>
        private void RefreshRank()
        {
            if (AncientWarsRankManager.HasRankListData(_rankType.uid))
            {
                RefreshRankList();
            }
            else
            {
                _rankSv.Init(null);
                AncientWarsRankManager.RequestRankList(new List<AncientWarsRankType>() { _rankType }, true, true);
            }
        }

        /// <summary>刷新排行数据</summary>
        private void RefreshRankList()
        {
            if (_rankType != null)
            {
                var rankList = AncientWarsRankManager.GetRankList<RankInfo>((RankType)_rankType.uid);
                // A missing or empty list shows the no-rank label and clears the loop view.
                if (rankList == null || rankList.list == null || rankList.list.Count <= 0)
                {
                    _noRankLabel.gameObject.SetActive(true);
                    _rankSv.Init(null);
                    return;
                }
                _noRankLabel.gameObject.SetActive(false);

                List<HotfixCurrencyLoopBaseInfo> _showList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < rankList.list.Count; i++)
                {
                    // Only entries with a positive score become rows. If every entry has score 0,
                    // the view is empty while the no-rank label stays hidden.
                    if (rankList.list[i].score > 0)
                    {
                        var tempInfo = new HotfixCurrencyLoopBaseInfo();
                        tempInfo.hotfixExtendedDict = new Dictionary<string, object>();
                        // Stored under the key "info", which AncientWarsBossRankItem.Init reads
                        // back.
                        tempInfo.hotfixExtendedDict["info"] = rankList.list[i];
                        _showList.Add(tempInfo);
                    }
                }
                _rankSv.Init(_showList);
            }
        }

        /// <summary>排行数据返回</summary>
        private void OnRankListBack(uint rankType)
        {
            // The event carries the rank type uid, so responses for other rankings are ignored.
            if (_rankType != null && _rankType.uid == rankType)
            {
                RefreshRankList();
            }
        }

        /// <summary>
        /// Sets the parts that do not change with hp or claim state. Big bosses always keep the
        /// fight button visible and the bar hidden, and their ungreyed award button opens the hurt
        /// award panel (see OnAwardClick).
        /// </summary>
        private void RefreshFixedUI()
        {
            if (_info.def.type == AncientWarsDefined.AncientWarsSmallBoss)
            {
                _awardTypeLabel.text = LangDefined.GetText("攻掠奖励");
                _bar.gameObject.SetActive(true);
            }
            else
            {
                _fightButton.SetActive(true);
                _stateLabel.text = LangDefined.GetText("攻掠中");
                _awardLabel.text = LangDefined.GetText("查看");
                _bar.gameObject.SetActive(false);
                _awardButton.SetGray(false);
            }
        }

        /// <summary>
        /// Small boss, defeated: shows an empty bar with "0/hpMax", hides the fight button, and
        /// makes the award button claimable or greyed depending on isGeted. Small boss, alive:
        /// shows the hp ratio. For example, hp 300 and hpMax 1200 give bar 0.25 and text
        /// "300/1200".
        /// </summary>
        private void RefreshUI()
        {
            if (_info.def.type == AncientWarsDefined.AncientWarsSmallBoss)
            {
                if (_info.isWin)
                {
                    _stateLabel.text = LangDefined.GetText("已攻掠");
                    _bar.value = 0;
                    _proLabel.text = "0/" + _info.hpMax;
                    _fightButton.SetActive(false);
                    if (_info.isGeted)
                    {
                        _awardButton.SetGray(true);
                        _awardLabel.text = LangDefined.GetText("已领取");
                    }
                    else
                    {
                        _awardButton.SetGray(false);
                        _awardLabel.text = LangDefined.GetText("领取");
                    }
                }
                else
                {
                    _fightButton.SetActive(true);
                    _stateLabel.text = LangDefined.GetText("攻掠中");
                    var hpMax = _info.hpMax;
                    // An hpMax of 0 would divide by zero, so the bar is shown full with no text.
                    if (hpMax == 0)
                    {
                        _proLabel.text = string.Empty;
                        _bar.value = 1;
                    }
                    else
                    {
                        var hp = _info.hp;
                        _bar.value = (float)hp / (float)hpMax;
                        _proLabel.text = hp + "/" + hpMax;
                    }
                    // The award cannot be claimed while the boss is still alive, so the button
                    // stays greyed.
                    _awardButton.SetGray(true);
                    _awardLabel.text = LangDefined.GetText("未攻掠");
                }
            }
            else
            {
                // Big bosses have no hp display, only the accumulated damage formatted into the
                // progress label.
                _proLabel.text = string.Format(LangDefined.GetText("伤害:{0}"), _info.bossHurt);
            }
        }

        /// <summary>
        /// Small bosses use the single PrizeBoss definition for prizeId. Big bosses pick, in list
        /// order, the first PrizeBossHurt entry whose param1 exceeds bossHurt as the next stage.
        /// For example, with thresholds 1000, 5000 and 20000 and damage 6000, the 20000 entry is
        /// picked. With damage 25000 none exceeds it, so the last entry is shown as the final
        /// stage.
        /// </summary>
        private void RefreshAwardPrize()
        {
            AncientWarsPrizeDefinition prizeDef = null;
            if (_info.def.type == AncientWarsDefined.AncientWarsSmallBoss)
            {
                prizeDef = AncientWarsDefined.GetInstance().GetPrizeDef(AncientWarsDefined.PrizeBoss, _info.def.prizeId);
            }
            else if (_info.def.type == AncientWarsDefined.AncientWarsBoss)
            {
                var prizeList = AncientWarsDefined.GetInstance().GetPrizeDefList(AncientWarsDefined.PrizeBossHurt, _info.def.prizeId);
                for (int i = 0; i < prizeList.Count; i++)
                {
                    var def = prizeList[i];
                    if (def.param1 > _info.bossHurt)
                    {
                        prizeDef = def;
                        break;
                    }
                }
                // No threshold above the current damage means every stage is reached, so the last
                // entry is used.
                if (prizeDef == null && prizeList.Count > 0)
                {
                    prizeDef = prizeList[prizeList.Count - 1];
                    _awardTypeLabel.text = string.Format(LangDefined.GetText("最终阶段奖励: {0}"), prizeDef.param1);
                }
                else if (prizeDef != null)
                {
                    _awardTypeLabel.text = string.Format(LangDefined.GetText("下阶段奖励: {0}"), prizeDef.param1);
                }
            }
            var awardIndex = 0;
            var killIndex = 0;
            // When the chosen definition is the same object, nothing is redrawn. Repeated hurt
            // pushes below the next threshold therefore leave the icons alone.
            if (_prizeDef != prizeDef)
            {
                _prizeDef = prizeDef;
                if (prizeDef != null)
                {
                    // getList fills the award grid and killList fills the kill grid. Each loop
                    // leaves its index at its item count, so the loops below hide only the surplus
                    // icons.
                    for (; awardIndex < prizeDef.getList.list.Count; awardIndex++)
                    {
                        AwardInfoDefinition info = prizeDef.getList.list[awardIndex];
                        CommonIcon icon = null;
                        if (awardIndex < _awardIconList.Count)
                        {
                            icon = _awardIconList[awardIndex];
                            // Reused icons get a UIDragScrollView if they lack one, so dragging
                            // over an icon still scrolls its view.
                            if (icon.GetComponent<UIDragScrollView>() == null)
                            {
                                icon.AddComponent<UIDragScrollView>();
                            }
                            icon.gameObject.SetActive(true);
                        }
                        else
                        {
                            icon = GameObjectPoolManager.iconCache.AddComponent(_awardGrid.gameObject);
                            icon.AddComponent<UIDragScrollView>();
                            _awardIconList.Add(icon);
                        }
                        icon.SetSize(75, 75);
                        UIUtil.UpdateIcon(icon, info.id, info.type, info.count, false, isTrigger: true, tipsType: TipsTriggerType.itemTips);
                    }
                    for (; killIndex < prizeDef.killList.list.Count; killIndex++)
                    {
                        AwardInfoDefinition info = prizeDef.killList.list[killIndex];
                        CommonIcon icon = null;
                        if (killIndex < _killIconList.Count)
                        {
                            icon = _killIconList[killIndex];
                            if (icon.GetComponent<UIDragScrollView>() == null)
                            {
                                icon.AddComponent<UIDragScrollView>();
                            }
                            icon.gameObject.SetActive(true);
                        }
                        else
                        {
                            icon = GameObjectPoolManager.iconCache.AddComponent(_killGrid.gameObject);
                            icon.AddComponent<UIDragScrollView>();
                            _killIconList.Add(icon);
                        }
                        icon.SetSize(75, 75);
                        UIUtil.UpdateIcon(icon, info.id, info.type, info.count, false, isTrigger: true, tipsType: TipsTriggerType.itemTips);
                    }
                }
                var awardList = _awardIconList.GetList();
                for (int i = awardIndex; i < awardList.Count; i++)
                {
                    if (awardList[i] != null)
                        awardList[i].gameObject.SetActive(false);
                }
                var killList = _killIconList.GetList();
                for (int i = killIndex; i < killList.Count; i++)
                {
                    if (killList[i] != null)
                        killList[i].gameObject.SetActive(false);
                }
                // The kill title is shown only when at least one kill reward was drawn, which
                // includes the case where prizeDef is null.
                if (killIndex == 0)
                {
                    _killLabel.gameObject.SetActive(false);
                }
                else
                {
                    _killLabel.gameObject.SetActive(true);
                }
                // Grids are repositioned and scroll views reset after their child counts change.
                _awardGrid.Reposition();
                _awardSv.ResetPosition();
                _killGrid.Reposition();
                _killSv.ResetPosition();
            }
        }

        /// <summary>
        /// With restraint camps, the selector shows them and the label shows the description of the
        /// repressEffect skill, or stays empty when that skill is not found. Without them, the
        /// selector is hidden and a fixed localized text is shown.
        /// </summary>
        private void RefreshRepressCamp()
        {
            if (_info.def.repressCamp != null && _info.def.repressCamp.Count > 0)
            {
                _campSelector.gameObject.SetActive(true);
                var skillDef = SkillDefined.GetInstance().GetSkillDefinition(_info.def.repressEffect, 0);
                if (skillDef != null)
                {
                    _campLabel.text = skillDef.des;
                }
                else
                {
                    _campLabel.text = string.Empty;
                }
                _campSelector.SelectItem(_info.def.repressCamp);
                _campSelector.GetComponent<UIGrid>().Reposition();
            }
            else
            {
                _campLabel.text = LangDefined.GetText("无阵营克制");
                _campSelector.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Finds the level from def.param1 and def.param2, shows its boss monster's model when
        /// bossId is nonzero, and lists the combined drop lists of all the level's drop ids. Empty
        /// drop entries are skipped and do not advance index, so the trailing loop hides every icon
        /// past the last shown drop.
        /// </summary>
        private void RefreshFightPrize()
        {
            var index = 0;
            var levelDef = DuplicateDefined.GetInstance().GetLevelDefinition((uint)_info.def.param1, (uint)_info.def.param2);
            if (levelDef != null)
            {
                if (levelDef.bossId != 0)
                {
                    var monsterDef = MonsterDefined.GetInstance().GetMonsterDefinition(levelDef.bossId);
                    if (monsterDef != null)
                    {
                        _model.InitNew(monsterDef.unitId, monsterDef.rank, 60);
                    }
                }
                if (levelDef.drops != null)
                {
                    var allDropList = new List<DropDefinition>();
                    for (int i = 0; i < levelDef.drops.Length; i++)
                    {
                        var dropList = DropDefined.GetInstance().GetDropDefinitionList(levelDef.drops[i]);
                        if (dropList != null)
                            allDropList.AddRange(dropList);
                    }
                    for (int i = 0; i < allDropList.Count; i++)
                    {
                        var dropDef = allDropList[i];
                        if (!dropDef.isEmpty)
                        {
                            var item = dropDef.GetDropDefinitionSpecificData();
                            CommonIcon icon = null;
                            if (index < _fightIconList.Count)
                            {
                                icon = _fightIconList[index];
                                if (icon.GetComponent<UIDragScrollView>() == null)
                                {
                                    icon.AddComponent<UIDragScrollView>();
                                }
                                icon.gameObject.SetActive(true);
                            }
                            else
                            {
                                icon = GameObjectPoolManager.iconCache.AddComponent(_fightGrid.gameObject);
                                icon.AddComponent<UIDragScrollView>();
                                _fightIconList.Add(icon);
                            }
                            icon.SetSize(75, 75);
                            UIUtil.UpdateIcon(icon, item.itemId, item.type, item.number, false, isTrigger: true, tipsType: TipsTriggerType.itemTips);
                            index++;
                        }
                    }
                }
            }
            var list = _fightIconList.GetList();
            for (int i = index; i < list.Count; i++)
            {
                if (list[i] != null)
                    list[i].gameObject.SetActive(false);
            }
            _fightGrid.Reposition();
            _fightSv.ResetPosition();
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Undoes each OnEnable subscription and also cancels a pending hurt refresh, so
        /// PushTimeoutInvoke cannot run on a disabled panel.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            UIEventListener.Get(_awardButton.gameObject).onClick -= OnAwardClick;
            AncientWarsManager.OnGetAwardBack -= OnGetAwardBack;
            AncientWarsManager.OnHurtPush -= OnHurtPush;
            AncientWarsRankManager.OnRankListBack -= OnRankListBack;
            AncientWarsManager.OnInitBack -= OnInitBack;
            Tick.RemoveTimeoutInvoke(PushTimeoutInvoke);
        }

        /// <summary>
        /// Only subscribes; the shown state comes from Init, not from these handlers.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            UIEventListener.Get(_awardButton.gameObject).onClick += OnAwardClick;
            AncientWarsManager.OnGetAwardBack += OnGetAwardBack;
            AncientWarsManager.OnHurtPush += OnHurtPush;
            AncientWarsRankManager.OnRankListBack += OnRankListBack;
            AncientWarsManager.OnInitBack += OnInitBack;
        }

        /// <summary>
        /// After the manager reinitializes, the boss is fetched again by camp and index. Init
        /// reruns only when a different object comes back, because the same reference means the
        /// shown data is already current.
        /// </summary>
        private void OnInitBack()
        {
            if (_info != null)
            {
                var info = AncientWarsManager.GetBossInfo(_info.camp, _info.index);
                if (info != null && _info != info)
                {
                    Init(info);
                }
            }
        }

        /// <summary>
        /// Pushes for other bosses are ignored. A defeated boss is redrawn at once. Then any
        /// pending refresh is replaced by one due in 0.5 seconds, so a burst of pushes leads to a
        /// single redraw 0.5 seconds after the last one.
        /// </summary>
        private void OnHurtPush(uint camp, uint index)
        {
            if (_info.camp != camp || _info.index != index)
                return;
            if (_info.isWin)
            {
                RefreshUI();
            }
            Tick.RemoveTimeoutInvoke(PushTimeoutInvoke);
            Tick.AddTimeoutInvoke(PushTimeoutInvoke, 0.5f);
        }

        /// <summary>
        /// Big bosses also refresh the reward stage, since new damage may pass a threshold.
        /// </summary>
        private void PushTimeoutInvoke()
        {
            RefreshUI();
            if (_info.def.type == AncientWarsDefined.AncientWarsBoss)
            {
                RefreshAwardPrize();
            }
        }

        /// <summary>
        /// Only the small boss view depends on the claim flag, so big bosses need no redraw.
        /// </summary>
        private void OnGetAwardBack()
        {
            if (_info.def.type == AncientWarsDefined.AncientWarsSmallBoss)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// A small boss is claimed only when it is beaten and not yet claimed. For a big boss, the
        /// hurt award panel opens with this boss info.
        /// </summary>
        private void OnAwardClick(GameObject go)
        {
            if (_info.def.type == AncientWarsDefined.AncientWarsSmallBoss)
            {
                if (_info.isWin && !_info.isGeted)
                {
                    AncientWarsManager.ReqGetBossAward(_info);
                }
            }
            else
            {
                UIManager.ShowModule(HotfixUIModuleName.AncientWarsHurtAwardPanel, _info);
            }
        }

        /// <summary>
        /// Checks run in order: boss not beaten; current camp nonzero, where 0 means the period has
        /// ended; current camp equals the boss camp; remaining attempts above 0, with a different
        /// message depending on whether the player has signed in today. Only then does the fight
        /// settings panel open, with EnterFight as its confirm callback.
        /// </summary>
        private void OnFightClick(GameObject go)
        {
            if (!_info.isWin)
            {
                int index;
                var campNew = AncientWarsManager.GetCampNew(out index);
                if (campNew == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"));
                    return;
                }
                else if (campNew != _info.camp)
                {
                    if (_info.def != null)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}已结束"), _info.def.areaName));
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("当前Bosss已结束"));
                    }
                    return;
                }
                else if (AncientWarsManager.GetLeftTimes() <= 0)
                {
                    if (!AncientWarsManager.isSignToday)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("挑战次数不足,签到可获取挑战次数"));
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("挑战次数不足,无法挑战"));
                    }
                    return;
                }
                var fightParam = new FightParam();
                fightParam.fightWayType = 58;
                fightParam.showEnemy = false;
                fightParam.goLabelDes = LangDefined.GetText("战斗");
                fightParam.goCallBack = EnterFight;
                fightParam.isSaveMode = false;
                UIManager.ShowModule("FightSettingPanel2", fightParam);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("怪物已攻掠"));
            }
        }

        /// <summary>
        /// isWin is checked again because _info can be replaced or updated between opening the
        /// settings panel and confirming it.
        /// </summary>
        private void EnterFight(FightParam info)
        {
            if (!_info.isWin)
            {
                AncientWarsManager.ReqFightBoss(_info, info.isSkipFight);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("怪物已攻掠"));
            }
        }

        public override void Start()
        {

        }
        #endregion
    }
}
