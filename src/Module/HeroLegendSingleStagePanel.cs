/*
 * Shows one legendary-hero stage: its name and description, a completion flag, the boss model, a
 * bar for remaining enemy HP, first-clear rewards and an optional helper hero. Init stores the
 * stage node in _def and draws everything from it and from HeroLegendManager's selected data.
 * OnEnable wires the fight button and two manager events, and OnDisable removes them. Clicking
 * fight checks attempts and eligibility, loads the saved formation and opens the opponent panel
 * with two callbacks. The fight callback counts usable heroes and then either opens the formation
 * panel, asks for confirmation or sends the fight request. OnHeroCanFight and OnHandleItemFunc are
 * hooks handed to the formation panel for per-hero rules and display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Dialog;
using Dalnoro.App.Friends;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using hot;
using Dalnoro.Module;
using Dalnoro.App.Fight;
using System.Linq;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Prefs;

namespace Dalnoro.Module
{
    class HeroLegendSingleStagePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Reward icons, reused across refreshes: GetItem grows this list one icon at a time, and
        /// RefreshAwardShow hides any icons past the current reward count.
        /// </summary>
        private ListCache<CommonIcon> list = new ListCache<CommonIcon>(null);

        public UIModelView model;
        public Transform completeFlag;
        public UIPanel beforeModelPanel;

        /// <summary>
        /// The stage being shown, set by Init; nearly every method reads its fields without a null
        /// check, so Init must run before anything else reads it.
        /// </summary>
        public HeroLegendLevelNodeDefintion _def;

        public UIProgressBar hpbar;        //血量条
        public UILabel hpLabel;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private GameObject _fightBtn;
        private UIScrollView _ScrollViewSv;
        private UIGrid _ScrollViewGrid;

        private Transform addHeroGroup;
        private CommonIcon AddheroIcon;
        private Transform iconPos;

        public override void Awake()
        {
            // 这两个界面add，以免层级显示问题导致有显示bug
            beforeModelPanel = transform.Find("HeroLegendLevelDetail/BeforePanel").GetComponent<UIPanel>();
            UIUtil.UpdatePanelOrder(beforeModelPanel, 1);
            completeFlag = transform.Find("HeroLegendLevelDetail/BeforePanel/finshState");
            // The model view is added as a component here rather than fetched, so the model child
            // object needs no view of its own in the prefab.
            model = transform.Find("HeroLegendLevelDetail/model").AddComponent<UIModelView>();
            
            hpbar = transform.Find("HeroLegendLevelDetail/BeforePanel/HpBar").GetComponent<UIProgressBar>();
            hpLabel = transform.Find("HeroLegendLevelDetail/BeforePanel/HpBar/perLabel").GetComponent<UILabel>();

            _nameLabel = transform.Find("HeroLegendLevelDetail/BeforePanel/_nameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("HeroLegendLevelDetail/BeforePanel/_desLabel").GetComponent<UILabel>();
            _fightBtn = transform.Find("HeroLegendLevelDetail/BeforePanel/_fightBtn").gameObject;

            _ScrollViewSv = transform.Find("award/_Scroll View").GetComponent<UIScrollView>();
            _ScrollViewGrid = transform.Find("award/_Scroll View/Grid").GetComponent<UIGrid>();

            addHeroGroup = transform.Find("HeroLegendLevelDetail/BeforePanel/AddHeroGroup");
            iconPos = transform.Find("HeroLegendLevelDetail/BeforePanel/AddHeroGroup/Icon");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The cast uses 'as', so any other argument leaves _def null, and the two refresh
            // calls below then fail on their first field access.
            _def = obj as HeroLegendLevelNodeDefintion;
            RefreshUI();
            RefreshAddHero();
        }

        public void RefreshAddHero()
        {
            // A delpHero of zero means the stage has no helper hero, so the whole helper group is
            // hidden.
            if (_def.delpHero == 0)
            {
                addHeroGroup.gameObject.SetActive(false);
                return;
            }

            addHeroGroup.gameObject.SetActive(true);
            // The icon is built once and kept; each opening shows this stage's helper hero in it.
            if (AddheroIcon == null)
            {
                AddheroIcon = GameObjectPoolManager.iconCache.AddComponent(iconPos.gameObject);
            }
            HeroInfo info = HeroLegendManager.GetMonsterHero(_def.delpHero);
            AddheroIcon.Init(info);
        }

        private void RefreshUI()
        {
            _nameLabel.text = _def.dupName;
            _desLabel.text = _def.dupDes;
            if (_def.limit > 0)
            {
                // Appended only when limit is positive, so a limit of 0 leaves the plain
                // description.
                _desLabel.text += string.Format(LangDefined.GetText("\n({0}级及以上英雄可挑战)"),_def.limit);
            }
            
            completeFlag.gameObject.SetActive(false);

            var nodeData = HeroLegendManager.GetSelectData().LevelDatas.Find(p => p.dupId == _def.dupId);
            string state = "";
            // The stage counts as finished if its own record is passed, or if the selected
            // difficulty has moved past this node's; with curDiffcut 3 and difficulty 2 it is
            // finished even with no record at all.
            bool isFinish = (nodeData != null && nodeData.isPass) || (HeroLegendManager.GetSelectData().curDiffcut > _def.difficulty);
            if (isFinish)
            {
                completeFlag.gameObject.SetActive(true);
                state = "";
            }
            else
            {
                // Only unfinished stages pass "idle" to the model below; finished stages pass an
                // empty state.
                state = "idle";
            }

            // The button's visibility comes from eligibility (checked without tips), while the
            // gray look comes only from attempts left, so a gray button can still be clicked and
            // OnClickFight then shows the no-attempts tip.
            bool canFight = CanFightLevel(_def, false);
            bool hasFightTime = HeroLegendManager.GetSelectData().GetFightTime() > 0;
            _fightBtn.GetComponent<UIWidget>().SetGray(!hasFightTime);
            _fightBtn.gameObject.SetActive(canFight);

            var levelConfig = DuplicateDefined.GetInstance().GetLevelDefinition(_def.sectionId, _def.levelId);
            var monster = VirtualDreamLandDoorGroup.GetBoss(levelConfig);
            if (monster != null)
            {
                model.InitNew(monster.unitId, monster.rank, 70, null, null, state);
                // Only a passed record grays the model; a stage finished by a higher difficulty
                // keeps its normal colours.
                if (nodeData != null && nodeData.isPass)
                {
                    model.isSetGray = true;
                }
                else
                {
                    model.isSetGray = false;
                }
            }
            // 调整进度条
            if (isFinish)
            {
                // Any finished stage shows an empty bar, whatever HP values are stored.
                hpLabel.text = "0%";
                hpbar.value = 0;
            }
            else if (nodeData == null || nodeData.heroPathPVEEnenmyInfo == null || nodeData.heroPathPVEEnenmyInfo.Count == 0)
            {
                // With no record or no enemy data, the enemies are treated as untouched, so the
                // bar is full.
                hpLabel.text = "100%";
                hpbar.value = 1;
            }
            else
            {
                // HP is summed over all enemies in long, so large per-enemy values do not overflow
                // int.
                long totalHp = 0;
                long curHp = 0;
                for (int i = 0; i < nodeData.heroPathPVEEnenmyInfo.Count; i++)
                {
                    totalHp += nodeData.heroPathPVEEnenmyInfo[i].hpMax;
                    curHp += nodeData.heroPathPVEEnenmyInfo[i].hp;
                }
                // Mathf.Max has no long overload, so this uses float division with a divisor of at
                // least 1; current 1 of total 3 gives 33.33, shown as "33.3%" with a bar value of
                // about 0.333.
                float value = curHp * 100L / UnityEngine.Mathf.Max(1, totalHp);
                hpLabel.text = value.ToString("#0.0") + "%";
                hpbar.value = value / 100;
            }

            // Rewards are refreshed only when the level config exists; otherwise the icons from
            // the previous stage stay as they were.
            if (levelConfig != null)
            {
                RefreshAwardShow(levelConfig);
            }
        }

        private void RefreshAwardShow(LevelDefinition levelDef)
        {
            List<DropDefinition> awardDatas = new List<DropDefinition>();
            // Only first-clear drops are collected; each id in firstDrops may expand into several
            // drop definitions, and all of them are appended in order.
            if (levelDef.firstDrops != null)
            {
                for (int i = 0; i < levelDef.firstDrops.Length; i++)
                {
                    awardDatas.AddRange(DropDefined.GetInstance().GetDropDefinitionList(levelDef.firstDrops[i]));
                }
            }

            ShowAwardParm param = new ShowAwardParm();
            List<uint> itemId = new List<uint>();
            List<long> itemNum = new List<long>();
            // Builds parallel id and count arrays, so index i in both refers to the same drop.
            for (int i = 0; i < awardDatas.Count; i++)
            {
                var data = awardDatas[i];
                itemId.Add(data.GetDropDefinitionSpecificData().itemId);
                itemNum.Add(data.GetDropDefinitionSpecificData().number);
            }
            param.itemId = itemId.ToArray();
            param.itemNum = itemNum.ToArray();
            param.title = LangDefined.GetText("奖励预览");
            param.des = "";
            // Icons are requested with i counting up from 0, which keeps GetItem's cache index
            // equal to the reward index.
            for (int i = 0; i < param.itemId.Length; i++)
            {
                CommonIcon icon = GetItem(i);
                icon.gameObject.SetActive(true);
                // Added so that dragging on an icon still scrolls the reward list.
                icon.transform.GetOrAddHComponent<UIDragScrollView>();
                UIUtil.UpdateIconShow(
                    icon,
                    param.itemId[i],
                    5,
                    param.itemNum[i],
                    false,
                    icon.gameObject,
                    TipsTriggerType.Click,
                    2);
            }

            var _icons = list.GetList();
            // Icons left over from a stage with more rewards are hidden rather than destroyed, so
            // they can be reused later.
            for (int i = param.itemId.Length; i < _icons.Count; i++)
            {
                if (_icons[i] != null)
                {
                    _icons[i].gameObject.SetActive(false);
                }
            }

            // If the rewards are wider than the panel, both pivots go left so the list starts at
            // the first item; for example 6 cells of width 100 in a 500-wide panel give 600 > 500.
            // Otherwise the rewards are centered.
            if (param.itemId.Length * _ScrollViewGrid.cellWidth > _ScrollViewSv.panel.width)
            {
                _ScrollViewGrid.pivot = UIWidget.Pivot.Left;
                _ScrollViewSv.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                _ScrollViewGrid.pivot = UIWidget.Pivot.Center;
                _ScrollViewSv.contentPivot = UIWidget.Pivot.Center;
            }
            // The grid is laid out again after the pivot change, and the scroll view is then reset
            // to match the new content.
            _ScrollViewGrid.Reposition();
            _ScrollViewSv.ResetPosition();
        }

        private bool CanFightLevel(HeroLegendLevelNodeDefintion _def, bool showTips)
        {
            return HeroLegendManager.CanFightLevel(_def, showTips);
        }

        public CommonIcon GetItem(int i)
        {
           
            // Returns the cached icon if index i exists; otherwise it creates a new icon under the
            // grid and appends it. This places it at index i only when i equals Count, which the
            // callers keep.
            if (list.Count > i)
            {
                return list[i];
            }

            var nameItem = GameObjectPoolManager.iconCache.AddComponent(_ScrollViewGrid.gameObject);
            list.Add(nameItem);
            return nameItem;
        }

        public override void OnClose(GameObject button = null)
        {
           
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors OnEnable exactly, so each enable/disable cycle leaves at most one
            // subscription per handler.
            UIEventListener.Get(_fightBtn).onClick -= OnClickFight;
            HeroLegendManager.OnFightEnd -= OnFightEnd;
            HeroLegendManager.OnSelectInfoRefresh -= OnInit;
        }

        public override void OnEnable()
        {
            // Cleared on every enable so an old fight result cannot make the next data refresh
            // close this panel.
            _isFightEnd = false;
            UIEventListener.Get(_fightBtn).onClick += OnClickFight;
            HeroLegendManager.OnFightEnd += OnFightEnd;
            HeroLegendManager.OnSelectInfoRefresh += OnInit;
        }

        private bool _isFightEnd = false;
        private void OnFightEnd(bool obj)
        {
            // The flag marks the next OnInit, raised by a select-info refresh, as the one that may
            // close the panel if this fight finished the stage.
            _isFightEnd = true;
            RefreshUI();
        }

        private void OnInit()
        {
            // 可能是数据刷新的时候出面之前引导造成界面没关
            if (_def != null && _isFightEnd)
            {
                // The flag is cleared in both branches, so later refreshes only redraw the panel
                // and never close it.
                _isFightEnd = false;
                var nodeData = HeroLegendManager.GetSelectData().LevelDatas.Find(p => p.dupId == _def.dupId);
                // Uses the same finished test as RefreshUI; when it holds, the panel closes
                // instead of redrawing.
                if ((nodeData != null && nodeData.isPass) || (HeroLegendManager.GetSelectData().curDiffcut > _def.difficulty))
                {
                    UIManager.HideModule(HotfixUIModuleName.HeroLegendSingleStagePanel, true);
                    return;
                }

            }
            _isFightEnd = false;
            RefreshUI();
        }

        public override void Start()
        {
        }
        private void OnClickFight(GameObject go)
        {
            // Attempts are checked before eligibility, so with zero attempts only that tip
            // appears.
            if (HeroLegendManager.GetSelectData().GetFightTime() <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("没有剩余挑战次数"));
                return;
            }
            // The second argument asks the manager to show its own tip when the stage cannot be
            // fought.
            if (!CanFightLevel(_def, true))
            {
                return;
            }

            HeroLegendDiffcultDefintion diffcultDef = HeroLegendManager.GetSelectData().diffcultDef;
            bool isCurCycle = HeroLegendManager.IsCurCycle(HeroLegendManager.GetSelectData().TimeId);
            var itemlist = diffcultDef.nodes.FindAll(p=>p.deep == _def.deep);
            // heroPos is this node's index among the nodes of the same depth in the difficulty
            // definition; IndexOf gives -1 if the node is not among them.
            int heroPos = itemlist.IndexOf(_def);

            // Helper-hero stages load the formation saved under SpFormation; other stages load the
            // one saved under the difficulty id.
            if (_def.delpHero != 0)
            {
                HeroLegendManager.ReadFightSetting(heroPos, HeroLegendManager.SpFormation, isCurCycle);
            }
            else
            {
                HeroLegendManager.ReadFightSetting(heroPos, diffcultDef.id, isCurCycle);
            }

            // 打开可布阵界面
            UIManager.ShowModule(nameof(HeroLegendOpponentPanel), new object[] {
                (Action)OnClickFightCallBack,
                _def,
                (Action)OnClickSaveCallback
            });
        }

        private void OnClickFightCallBack()
        {
            // Runs after the opponent panel confirms the fight; it counts the formation slots that
            // can really fight before deciding what to do next.
            var settingInfo = HotFightSettingHandler.HeroLegendSetting.info;
            bool isCurCycle = HeroLegendManager.IsCurCycle(HeroLegendManager.GetSelectData().TimeId);
            int fightCount = 0;
            for (int i = 0; i < settingInfo.list.Count; i++)
            {
                var item = settingInfo.list[i];
                // A slot with uid 0 is the helper hero's slot; it counts only when the stage has a
                // helper and that helper is still alive.
                if (item.uid == 0)
                {
                    bool isAddHeroLevel = _def.delpHero != 0;
                    item.unitId = _def.delpHero;  // 一定要赋值，要不然增援时拿不到英雄
                    bool isAddHeroLive = HeroLegendManager.GetAddHeroIsLive(_def, HeroLegendManager.GetSelectData());
                    if (isAddHeroLevel && isAddHeroLive)
                    {
                        fightCount++;
                    }
                }
                else if (item.uid > HeroLegendManager.AddHeroOffset)
                {
                    // A uid above AddHeroOffset is a friend's hero, and subtracting the offset
                    // gives the friend id checked against today's used friends; for example,
                    // AddHeroOffset plus 42 gives friend 42.
                    if (!HeroLegendManager.helpHeroData.usedFirend.Contains(item.uid - HeroLegendManager.AddHeroOffset))
                    {
                        fightCount++;
                    }
                }
                else
                {
                    // An own hero counts only if it is found, passes CheckInFetter and the stage's
                    // entry rule, and either has no stored run data or has an hpRatio above 0.
                    HeroInfo info = HeroManager.GetInfoByUid(item.uid);
                    if (info != null && HotHeroManager.CheckInFetter(info, false))
                    {
                        // 当前英雄的可布阵状态是否正常
                        bool canFight = HeroLegendManager.IsHeroCanFightIn(info, _def);
                        HeroPathHeroInfo heroInfo = HeroLegendManager.GetHeroInfo(item.uid, isCurCycle);
                        if (canFight)
                        {
                            if (heroInfo == null || heroInfo.hpRatio > 0)
                            {
                                fightCount++;
                            }
                        }
                    }
                }
            }

            // Read once here and passed to every fight request below.
            bool skip = PrefsManager.GetFightFuncSkip(202);
            // With six or more usable heroes all checks are skipped and the request is sent
            // straight away.
            if (fightCount < 6)
            {
                // 1，没有设置
                // 2. 设置了，但没有满
                // 3. 已满，但有战死英雄，可以去设置英雄界面改变
                if (fightCount == 0)
                {
                    // With nothing usable, the formation panel is opened in save mode, built the
                    // same way as in OnClickSaveCallback, and no fight is sent.
                    UIManager.ShowFloatTips(LangDefined.GetText("请先设置阵容"));
                    FightParam param = new FightParam();
                    param.fightWayType = 202;
                    param.showEnemy = false;
                    param.goCallBack = OnSaveCallBack;
                    param.isSaveMode = true;
                    param.OnHandleItemFunc = OnHandleItemFunc;
                    param.OnHeroCanFight = OnHeroCanFight;
                    // 设置场景
                    param.levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(_def.sectionId, _def.levelId);
                    if (param.levelDefinition != null)
                    {
                        var sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(param.levelDefinition.sectionId);
                        param.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);
                    }
                    else
                    {
                        param.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    }
                    if (param.emptyHotObject == null)
                    {
                        param.emptyHotObject = new Dictionary<string, object>();
                    }
                    param.emptyHotObject["HeroLegend"] = _def;
                    UIManager.ShowModule("FightSettingPanel2", param);
                    return;
                }
                else if (fightCount < HeroLegendManager.GetAllCanFightHero(_def).Count
                    - (_def.delpHero == 0 || HeroLegendManager.GetAddHeroIsLive(_def, HeroLegendManager.GetSelectData()) ? 0 : 1)
                    && !TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime(107)))
                {
                    // Reached when fewer heroes are usable than GetAllCanFightHero returns, minus
                    // one if the stage's helper is dead, and the no-alert mark under key 107 is
                    // not from today; for example 5 available with a dead helper gives a threshold
                    // of 4, so 3 usable heroes raise this alert.
                    var tips = LangDefined.GetText("队伍中存在尚未出战的英雄，是否确认战斗");
                    AlertInfo info = new AlertInfo();
                    info.title = LangDefined.GetText("提示");
                    info.extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)107, (uint)0, true };
                    info.message = tips;
                    info.OnConfirm = (p) =>
                    {
                        
                        // On confirm, this does the same as the direct path at the end of the
                        // method.
                        HeroLegendManager.ReqFightNode(_def.dupId, skip);
                        UIManager.HideModule(HotfixUIModuleName.HeroPathPVEOpponentPanel, true);
                    };
                    UIManager.ShowAlert(nameof(CanSetStateAlertPanel), info);
                    return;
                }
            }


            // Reached with six or more usable heroes, or with a partial team that passes the check
            // above.
            HeroLegendManager.ReqFightNode(_def.dupId, skip);
            UIManager.HideModule(HotfixUIModuleName.HeroPathPVEOpponentPanel, true);
        }

        private void OnClickSaveCallback()
        {
            // 直接打开布阵界面，与布阵界面唯一不同，不能放回主界面
            FightParam param = new FightParam();
            // The formation panel is opened in save mode with both hooks below; the scene comes
            // from the level's section preview background, or is picked at random if the level
            // config is missing.
            param.fightWayType = 202;
            param.showEnemy = false;
            param.goCallBack = OnSaveCallBack;
            param.isSaveMode = true;
            param.OnHandleItemFunc = OnHandleItemFunc;
            param.OnHeroCanFight = OnHeroCanFight;
            param.levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(_def.sectionId, _def.levelId);
            if (param.levelDefinition != null)
            {
                var sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(param.levelDefinition.sectionId);
                param.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);
            }
            else
            {
                param.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            }
            if (param.emptyHotObject == null)
            {
                param.emptyHotObject = new Dictionary<string, object>();
            }
            // The stage node travels to the formation panel under the key "HeroLegend".
            param.emptyHotObject["HeroLegend"] = _def;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        private bool OnHeroCanFight(HeroInfo info, bool isShowTips)
        {
            // Helper heroes are always allowed.
            if (HotHeroInfo.GetHeroLegendAddHero(info))
            {
                return true;
            }
            // A non-zero role id marks a friend's hero: only one may be placed at a time, and a
            // friend already used today is refused. Other heroes follow the normal stage rule.
            if (HotHeroInfo.GetHeroLegendRoleId(info) != 0)
            {
                // 检测是否已上阵其他好友武将
                int sum = 0;
                // Counts friend heroes already in the current formation (uid above AddHeroOffset),
                // so a second one is refused.
                foreach (HeroInfo heroInfo in FightManager.fightSetting.GetHeroList())
                {
                    if (heroInfo != null && heroInfo.uid > HeroLegendManager.AddHeroOffset)
                    {
                        sum++;
                    }
                }
                if (sum >= 1)
                {
                    if (isShowTips)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("同时只能使用一个好友英雄"));
                    }
                    return false;
                }

                // 检测好友武将使用状态
                if (HeroLegendManager.helpHeroData.usedFirend.Contains(HotHeroInfo.GetHeroLegendRoleId(info)))
                {
                    // Tips appear only when the caller asks for them; the result is the same
                    // either way.
                    if (isShowTips)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("本日已使用过增援"));
                    }
                    return false;
                }

                return true;
            }
            else
            {
                // Heroes that are neither helper nor friend are decided by the manager's
                // normal-hero rule for this stage.
                return HeroLegendManager.CanNomalHeroFight(info, _def, isShowTips);
            }
        }

        private void OnSaveCallBack(FightParam obj)
        {
        }

        /// <summary>
        /// Formation-list hook that sets each item's HP, death state and markers from this run's
        /// saved data.
        /// </summary>
        public void OnHandleItemFunc(FightSettingHeroListItem item)
        {
            HeroPathHeroInfo opHeroInfo = null;
            bool isCurCycle = HeroLegendManager.IsCurCycle(HeroLegendManager.GetSelectData().TimeId);
            // Run data comes from the selected record's current cycle when IsCurCycle says so.
            opHeroInfo = HeroLegendManager.GetHeroInfo(item.Info.uid, isCurCycle);

            // Own heroes take HP from their stored run data, and a dead one shows 0; with no run
            // data they show full HP and alive. mpRatio is set only when run data exists.
            if (item.Info.uid != 0)
            {
                if (opHeroInfo != null)
                {
                    if (opHeroInfo.isDie)
                    {
                        item.isDied = true;
                        item.hpRatio = 0f;
                    }
                    else
                    {
                        item.isDied = false;
                        item.hpRatio = opHeroInfo.hpRatio;
                    }

                    item.mpRatio = 0.5f;
                }
                else
                {
                    item.isDied = false;
                    item.hpRatio = 1f;
                }
                }
                else
                {
                    //显示增援英雄
                    var nodeData = HeroLegendManager.GetSelectData().LevelDatas.Find(p => p.dupId == _def.dupId);
                    if (nodeData != null)
                    {
                        // The helper's HP is stored on a 10000 scale: 2500 gives 0.25, and 0 marks
                        // the helper as dead.
                        float ratio = nodeData.helpHeroHp / 10000f;
                        item.hpRatio = ratio;
                        item.isDied = nodeData.helpHeroHp == 0;
                    }
                    else
                    {
                        item.isDied = false;
                        item.hpRatio = 1f;
                    }
                }


                // The item's icon is fetched by its private field name, so this depends on that
                // field keeping the name "_icon".
                CommonIcon icon = item.GetPrivateField("_icon") as CommonIcon;


                // The name is cleared for every item; only friend heroes get it back further down.
                icon.nameLabel = string.Empty;

                Transform addQute = item.transform.Find("isAdd2");
                // The "isAdd2" marker is shown only on the helper hero.
                if (item.Info != null && HotHeroInfo.GetHeroLegendAddHero(item.Info))
                {
                    addQute.gameObject.SetActive(true);
                }
                else
                {
                    addQute.gameObject.SetActive(false);
                }


                uint roldId = HotHeroInfo.GetHeroLegendRoleId(item.Info);
                if (roldId != 0)
                {
                    // Friend heroes have their HP value overwritten with -1, replacing whatever
                    // was set above.
                    item.hpRatio = -1;

                    // The friend's name comes from the friends list and is left empty when that
                    // friend is not found.
                    UILabel label = item.transform.Find("FirendHero")?.GetComponent<UILabel>();
                    label.gameObject.SetActive(true);
                    var info = FriendsManager.GetMyFriendInfo(roldId);
                    if (info != null)
                    {
                        label.text = info.name;
                    }
                    else
                    {
                        label.text = "";
                    }
                    // 显示名字
                    icon.nameLabel = item.Info.name;

                    // 标识已上阵
                    if (HeroLegendManager.helpHeroData.usedFirend.Contains(roldId))
                    {
                        (item.GetPrivateField("_lockSprite") as GameObject).gameObject.SetActive(true);
                        (item.GetPrivateField("_icon") as CommonIcon).SetGray(true);
                    }
                }
        }
    }
}
