/*
 * Drives a snow-zone stage screen: Awake finds the child widgets, builds one platform list per
 * PlatformGroup child plus a fixed ground platform, and creates the player model and common group
 * as hotfix panels. Init(index) shows one platform group, sets the day label, refreshes trigger
 * states and the pending-reward grid, and places the model either at its start position or back
 * where it stood when the screen was last disabled, using the static _lastIndex and _lastPos.
 * Gesture handlers near two screen anchors steer and jump the model, and MoveDown, run on each
 * model move, picks the platform the model lands on. Trigger clicks go through ToTrigger, which
 * opens opponent, random-event or alert panels or calls Init with another index, while
 * SnowZoneManager events refresh the platform and reward views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class SnowZoneFight : IGameHotFixItemInterface
    {
        public GameObject SnowZoneGetItem;
        /// <summary>
        /// True when no FlagToggle was found; otherwise the toggle's selected state, which Init
        /// sets for indexes 0 and 1 only.
        /// </summary>
        public bool toggle { get { return _flagToggle == null ? true : _flagToggle.selected; } }
        /// <summary>
        /// Invoked at the end of every Init, after the new platform group is active, so a listener
        /// can react to the index change.
        /// </summary>
        public Action OnBgChange;
        public Action OnFightAll;
        /// <summary>
        /// Static, so it outlives this instance; starting at -1 means the first Init always takes
        /// the "index changed" branch and puts the model at its start position.
        /// </summary>
        public static int _lastIndex = -1;

        /// <summary>
        /// Passed as the duplicate type to every DuplicateDefined level and section lookup in this
        /// class.
        /// </summary>
        private const uint SnowDuplicateType = 10008;

        public override void Awake()
        {
            // Transform.Find returns null for a missing child, so any missing name here throws
            // when .gameObject or GetComponent is read.
            _refreshButton = transform.Find("RefreshButton").gameObject;

            _getSv = transform.Find("GetGroup/ScrollView").GetComponent<UIScrollView>();
            _getGrid = _getSv.transform.Find("Grid").GetComponent<UIGrid>();

            // The model is a hotfix panel; the as-cast leaves _model null if the panel is not a
            // SnowZoneFightModel, and almost every later method reads _model.
            var model = transform.Find("Model").AddComponent<HotfixItem>();
            model.InitWithHotfixName(typeof(SnowZoneFightModel).Name);
            _model = model.panel as SnowZoneFightModel;

            var groupTran = transform.Find("Group");
            groupTran.GetComponent<UIPanel>().addOrder = 2;
            // Screen-space anchor of the movement stick; On_TouchStart treats a touch within 60
            // pixels on both axes of this point as a move touch. It is computed once here from the
            // UI camera.
            _moveV3 = UIManager.camera.WorldToScreenPoint(groupTran.Find("0").position);
            // The stick knob that On_Swipe slides sideways and On_TouchUp recenters.
            _move = groupTran.Find("0/Move");

            // Screen-space anchor of the jump button, tested the same way as the stick but only
            // when the touch is not near the stick.
            _jumpV3 = UIManager.camera.WorldToScreenPoint(groupTran.Find("2").position);

            var pltTran = transform.Find("PlatformGroup");

            // Each child of PlatformGroup becomes one platform list; its position in _platforms is
            // the index that Init selects.
            for (int i = 0; i < pltTran.childCount; i++)
            {
                var tran = pltTran.GetChild(i);

                var platformGroup = new SnowZoneFightPlatformList();
                platformGroup.tf = tran;

                var count = tran.childCount;
                // Children are looked up as Line0, Line1, ... so every child of a group must
                // follow that naming; j becomes the platform's index, which ToTrigger receives as
                // pos and which offsets level ids in RefreshPlatformList.
                for (int j = 0; j < count; j++)
                {
                    var wgt = tran.Find("Line" + j).GetComponent<UIWidget>();
                    var plt = new SnowZoneFightPlatform();
                    plt.Init(wgt, j);
                    platformGroup.list.Add(plt);
                }

                _platforms.Add(platformGroup);
            }

            // Ground platform spanning x -640 to 640 at y -140; MoveDown falls back to it when
            // nothing else is under the model, and Init starts the model on it when the index
            // changes.
            _foundation = new SnowZoneFightPlatform();
            _foundation.pos = new Vector2(0, -140);
            _foundation.left = -640;
            _foundation.right = 640;

            // OnEnable and OnDisable both read _foundation.triggerList[0], so they rely on this
            // trigger having been added here.
            var trigger = SnowZoneFightTrigger.Create(transform, "NextTrigger");
            trigger.isCanTrigger = true;
            if (trigger != null)
            {
                _foundation.triggerList.Add(trigger);
            }

            // Horizontal limits for the model, 10 units inside each edge of the ground platform.
            _model.minX = -630;
            _model.maxX = 630;

            _flagToggle = transform.Find("FlagToggle").GetComponent<ToggleButton>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();

            // Selector on the next-step trigger; RefreshPlatformList switches it among items 1 to
            // 4 by index and progress.
            _itemSelector = transform.Find("NextTrigger/ItemSelector").AddComponent<ItemSelector>();
            _itemSelector.Init("Item", 1);

            // Start position, restored when the index changes or when a saved position matches no
            // platform.
            _modelPos = _model.transform.localPosition;

            _teamButton = transform.Find("TeamButton").gameObject;
            _goNext = transform.Find("GoNext").gameObject;
            var ctHotFixItem = transform.Find("CommonGroup").AddComponent<HotfixItem>();
            ctHotFixItem.InitWithHotfixName(typeof(SnowZoneCommonGroup).Name);
            commonGroup = ctHotFixItem.panel as SnowZoneCommonGroup;
        }

        /// <summary>
        /// index must be a valid position in _platforms, or the _platforms[_index] lookup throws;
        /// ToTrigger calls this again to move to another group.
        /// </summary>
        public void Init(int index)
        {
            _model.Init();

            _index = index;

            // levelId splits into a stage (tens) and a remainder; levelId 23 gives stage 2 and
            // remainder 3, so the label shows day 3.
            var stage = SnowZoneManager.levelId / 10;
            var temi = SnowZoneManager.levelId % 10;
            if (_index != 3)
            {
                _levelLabel.text = string.Format(LangDefined.GetText("第{0}天"), stage + 1);
            }
            else
            {
                // Only on index 3 does a zero remainder lower the day: levelId 30 gives stage 3
                // and shows day 3 instead of day 4.
                if (temi == 0)
                {
                    _levelLabel.text = string.Format(LangDefined.GetText("第{0}天"), stage);
                }
                else
                {
                    _levelLabel.text = string.Format(LangDefined.GetText("第{0}天"), stage + 1);
                }
            }

            HotfixPlayerPrefsUtil.SetSnowZoneIndex(_index);


            // The random panel opens on its own only on indexes 0 and 2, only with random buffs
            // available and exactly one pending random entry.
            if (SnowZoneManager.randomBuff.Count > 0 && SnowZoneManager.randomList.Count == 1)
            {
                //可以抽取buff
                if (_index == 0 || _index == 2)
                {
                    ShowRandomPanel(SnowZoneManager.randomList[0]);
                }
            }

            // Exactly one platform group is visible: the one at _index.
            for (int i = 0; i < _platforms.Count; i++)
            {
                if (i == _index)
                {
                    _platforms[i].tf.gameObject.SetActive(true);
                }
                else
                {
                    _platforms[i].tf.gameObject.SetActive(false);
                }
            }

            // MoveDown, GetPlatformByPos, RefreshPlatformList and OnTriggerClick all read
            // _platformList, so it must be set before the refresh and placement steps below.
            _platformList = _platforms[_index].list;


            RefreshPlatformList();
            RefreshGetList();

            _flagToggle.selected = _index <= 1;

            if (OnBgChange != null)
            {
                OnBgChange();
            }

            // Re-entering the same index restores the saved spot; any other index restarts on the
            // ground. Because _lastIndex is static, this survives the panel being rebuilt.
            if (_lastIndex != index)
            {
                _lastIndex = index;
                _model.nowPos = _foundation;
                _model.transform.localPosition = _modelPos;
            }
            else
            {
                // GetPlatformByPos can clamp or reset _lastPos, so it must run before _lastPos is
                // copied onto the model.
                var temPos = GetPlatformByPos();
                _model.nowPos = temPos;
                _model.transform.localPosition = _lastPos;
            }

            commonGroup.RefreshBuff(SnowZonePanel.ModeType_Snow);
            commonGroup.RefreshFirstList(SnowZonePanel.ModeType_Snow);
            commonGroup.RefreshRankList();
        }

        /// <summary>
        /// _lastPos packs the platform index in z, the platform's y in y and the model's x in x, as
        /// written by OnDisable. A platform matches on both index and y; x is then clamped into its
        /// span, so with left -200, right 50 and a saved x of 80 the model returns at x 50.
        /// </summary>
        private SnowZoneFightPlatform GetPlatformByPos()
        {
            for (int i = 0; i < _platformList.Count; i++)
            {
                var platform = _platformList[i];
                if (platform.index == _lastPos.z && platform.pos.y == _lastPos.y)
                {
                    if (_lastPos.x < platform.left)
                    {
                        _lastPos.x = platform.left;
                    }
                    else if (_lastPos.x > platform.right)
                    {
                        _lastPos.x = platform.right;
                    }

                    return platform;
                }
            }

            // No match means the saved spot is stale, so both the position and the platform fall
            // back to the start.
            _lastPos = _modelPos;
            return _foundation;
        }

        /// <summary>
        /// Rebuilds the list of rewards still to collect, merging awards that share type and id
        /// into one entry whose counts add up; two levels giving 10 each of the same item yield one
        /// entry of 20.
        /// </summary>
        private void RefreshGetList()
        {
            _getList.Clear();

            var levelDefs = SnowZoneDefined.GetInstance().GetLevelList(false);
            for (int i = 0; i < levelDefs.Count; i++)
            {
                var def = levelDefs[i];
                // Levels up to the current level count, as do later levels present in levelIds;
                // either way a level is skipped if it is at or below getLevelId or already in
                // getLevelList.
                if (def.levelId <= SnowZoneManager.levelId)
                {
                    if (def.levelId > SnowZoneManager.getLevelId && SnowZoneManager.getLevelList.IndexOf(def.levelId) == -1)
                    {
                        for (int j = 0; j < def.itemList.list.Count; j++)
                        {
                            var award = def.itemList.list[j];
                            var info = _getList.Find(p => { return p.type == award.type && p.id == award.id; });
                            if (info == null)
                            {
                                info = new ItemGetInfo();
                                info.type = award.type;
                                info.id = award.id;
                                _getList.Add(info);
                            }
                            info.count += award.count;
                        }
                    }
                }
                else
                {
                    if (SnowZoneManager.levelIds.IndexOf(def.levelId) != -1)
                    {
                        if (def.levelId > SnowZoneManager.getLevelId && SnowZoneManager.getLevelList.IndexOf(def.levelId) == -1)
                        {
                            for (int j = 0; j < def.itemList.list.Count; j++)
                            {
                                var award = def.itemList.list[j];
                                var info = _getList.Find(p => { return p.type == award.type && p.id == award.id; });
                                if (info == null)
                                {
                                    info = new ItemGetInfo();
                                    info.type = award.type;
                                    info.id = award.id;
                                    _getList.Add(info);
                                }
                                info.count += award.count;
                            }
                        }
                    }
                }
            }

            // Each BaseAwardAdd skill whose value1 parses as an id and value2 as a ratio scales
            // the type-5 entry with that id to count*(1+ratio), truncated; 20 with ratio 0.25
            // becomes 25. Several such skills compound, so two 0.5 ratios turn 20 into 45. Skills
            // whose values fail to parse are ignored.
            if (_getList.Count > 0)
            {
                var skillList = SnowZoneManager.skillList;
                for (int i = 0; i < skillList.Count; i++)
                {
                    var def = skillList[i].battleDef;
                    if (def != null)
                    {
                        if (def.type == SnowZoneSkillType.BaseAwardAdd)
                        {
                            uint id;
                            float ratio;
                            if (uint.TryParse(def.value1, out id) && float.TryParse(def.value2, out ratio))
                            {
                                var item = _getList.Find(p => { return p.type == 5 && p.id == id; });
                                if (item != null)
                                {
                                    item.count = (long)(item.count * (1 + ratio));
                                }
                            }
                        }
                    }
                }
            }
            else if (levelDefs.Count > 0)
            {
                // With nothing pending, the first level's awards are listed at count zero so the
                // grid still shows which items the zone gives.
                var def = levelDefs[0];
                for (int j = 0; j < def.itemList.list.Count; j++)
                {
                    var award = def.itemList.list[j];
                    var info = _getList.Find(p => { return p.type == award.type && p.id == award.id; });
                    if (info == null)
                    {
                        info = new ItemGetInfo();
                        info.type = award.type;
                        info.id = award.id;
                        _getList.Add(info);
                    }
                    info.count = 00;
                }
            }

            // Item views are pooled in _getItemList and matched to _getList by position; extra
            // views are created only when the list grows.
            for (int i = 0; i < _getList.Count; i++)
            {
                SnowZoneGetItem item = null;
                if (i < _getItemList.Count)
                {
                    item = _getItemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // As a value, SnowZoneGetItem here is the public prefab field; as a type on
                    // the line above and below, it is the hotfix item class.
                    var go = NGUITools.AddChild(_getGrid.gameObject, SnowZoneGetItem);
                    var hotfixItem = go.GetComponent<HotfixItem>();
                    hotfixItem.InitWithHotfixName(typeof(SnowZoneGetItem).Name);
                    item = hotfixItem.panel as SnowZoneGetItem;
                    _getItemList.Add(item);
                }
                item.Init(_getList[i]);
            }

            // Views beyond the current list length are hidden rather than destroyed so later
            // refreshes can reuse them.
            for (int i = _getList.Count; i < _getItemList.Count; i++)
            {
                _getItemList[i].gameObject.SetActive(false);
            }
            // Grid layout and scroll position are reset after every refresh so the rebuilt list
            // starts from the top.
            _getGrid.Reposition();
            _getSv.ResetPosition();
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Saves where the model stands into the static _lastPos so the next Init with the same
        /// index can put it back.
        /// </summary>
        public override void OnDisable()
        {
            if (_model.nowPos != null)
            {
                _lastPos.y = _model.nowPos.pos.y;
                _lastPos.x = _model.transform.localPosition.x;
                _lastPos.z = _model.nowPos.index;
            }
            _model.OnMove -= OnMove;
            UIEventListener.Get(_refreshButton).onClick -= OnRefreshClick;
            UIEventListener.Get(_teamButton).onClick -= OnTeamClick;

            // Trigger clicks are removed across every platform group, not only the active one,
            // because RefreshPlatformList may have attached them on any group shown earlier.
            for (int i = 0; i < _platforms.Count; i++)
            {
                var platformGroup = _platforms[i];
                for (int j = 0; j < platformGroup.list.Count; j++)
                {
                    var plt = platformGroup.list[j];
                    for (int o = 0; o < plt.triggerList.Count; o++)
                    {
                        UIEventListener.Get(plt.triggerList[o].trigger.gameObject).onClick -= OnTriggerClick;
                    }
                }
            }

            SnowZoneManager.OnFightOver -= OnFightOver;
            SnowZoneManager.OnGetFirstAward -= OnGetFirstAward;
            SnowZoneManager.OnSetRandom -= OnSetRandom;
            UIEventListener.Get(_foundation.triggerList[0].trigger).onClick -= OnFoundationClick;
        }

        /// <summary>
        /// Trigger click handlers are not attached here; RefreshPlatformList attaches them each
        /// time it runs.
        /// </summary>
        public override void OnEnable()
        {
            _model.OnMove += OnMove;
            UIEventListener.Get(_refreshButton).onClick += OnRefreshClick;


            UIEventListener.Get(_teamButton).onClick += OnTeamClick;

            SnowZoneManager.OnFightOver += OnFightOver;
            SnowZoneManager.OnGetFirstAward += OnGetFirstAward;
            SnowZoneManager.OnSetRandom += OnSetRandom;
            UIEventListener.Get(_foundation.triggerList[0].trigger).onClick += OnFoundationClick;
        }

        private void OnTeamClick(GameObject go)
        {
            TryFight(0);
        }

        /// <summary>
        /// Offers a restart only when the zone holds at least one hero; the request goes out only
        /// after the player confirms.
        /// </summary>
        private void OnRefreshClick(GameObject go)
        {
            if (SnowZoneManager.heroList.Count > 0)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否重新开始挑战?"), o =>
                {
                    SnowZoneManager.ReqRefrsh();
                });
            }
        }

        private void OnSetRandom(byte obj)
        {
            RefreshPlatformList();
        }

        private void OnGetFirstAward()
        {
            RefreshPlatformList();
        }

        /// <summary>
        /// True only when no random entry is pending and the current level has no unclaimed
        /// first-clear awards (its id is at or below getFirstLevelId, it has no definition, or its
        /// first list is empty).
        /// </summary>
        private bool IsNext()
        {
            if (SnowZoneManager.randomList.Count > 0)
            {
                return false;
            }
            if (SnowZoneManager.levelId > SnowZoneManager.getFirstLevelId)
            {
                var def = SnowZoneDefined.GetInstance().GetDef(SnowZoneManager.levelId, false);
                if (def != null)
                {
                    if (def.firstList.list.Count > 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void OnFightOver()
        {
            RefreshPlatformList();

            RefreshGetList();
        }
        //pos=-1,对于0层表示下一波;3层表示下一层(如果无解锁的先锋部队)
        //smallpos:对于非0层表示区别同一个面板中的小位置

        private void ToTrigger(int pos, int small)
        {
            // On indexes 0 and 2 a platform at index pos targets level levelId+pos+1; with levelId
            // 20, pos 2 opens level 23 if it is not cleared and not past the maximum.
            if (_index == 0 || _index == 2)
            {
                if (pos == -1)
                {
                    // Moving on from index 0 or 2 needs at least four cleared levels, the same
                    // rule that shows _goNext.
                    if (SnowZoneManager.levelIds.Count >= 4)
                    {
                        Init(_index + 1);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未解锁"), 1f);
                    }
                }
                else
                {
                    uint levelId = (uint)(pos + 1 + SnowZoneManager.levelId);
                    if (SnowZoneManager.levelIds.IndexOf(levelId) == -1)
                    {
                        //如果没打过
                        if (levelId <= SnowZoneDefined.GetInstance().snowMaxLevelId)
                        {
                            var levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(SnowDuplicateType, levelId);
                            var info = SnowZoneManager.GetOpponentInfo(levelId);
                            UIManager.ShowModule("SnowZoneOpponentPanel", levelDef, info, SnowZonePanel.ModeType_Snow);
                        }
                    }
                }
            }
            else if (_index == 1 || _index == 3)
            {
                if (pos == -1)
                {
                    // Moving on from index 1 or 3 needs no cleared levels in the current round and
                    // IsNext; at or past the maximum level the player is instead asked to confirm
                    // a restart.
                    if (SnowZoneManager.levelIds.Count == 0 && IsNext())
                    {
                        bool showMsg = false;

                        if (SnowZoneManager.levelId >= SnowZoneDefined.GetInstance().snowMaxLevelId)
                        {
                            showMsg = true;
                        }

                        if (showMsg)
                        {
                            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("您已通关,是否返回营地?"), o =>
                            {
                                SnowZoneManager.ReqRefrsh();
                            });
                        }
                        else
                        {
                            var index = _index + 1;
                            // The next index wraps to 0 once it reaches the number of platforms in
                            // the current group.
                            if (index >= _platformList.Count)
                            {
                                index = 0;
                            }
                            Init(index);
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未解锁"), 1f);
                    }
                }
                else if (pos == 0)
                {
                    if (small == 0)
                    {
                        if (SnowZoneManager.levelIds.Count > 0)
                        {
                            // The first trigger of platform 0 opens the level five above the
                            // current one, and only while some level is cleared.
                            var levelId = 5 + SnowZoneManager.levelId;
                            if (levelId <= SnowZoneDefined.GetInstance().snowMaxLevelId)
                            {
                                var levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(SnowDuplicateType, levelId);
                                var info = SnowZoneManager.GetOpponentInfo(levelId);
                                UIManager.ShowModule("SnowZoneOpponentPanel", levelDef, info, SnowZonePanel.ModeType_Snow);
                            }
                        }
                    }
                    else
                    {
                        // The second trigger of platform 0 claims first-clear awards for the
                        // current level when none are cleared this round and the awards are still
                        // unclaimed.
                        if (SnowZoneManager.levelIds.Count == 0)
                        {
                            if (SnowZoneManager.levelId > SnowZoneManager.getFirstLevelId)
                            {
                                var def = SnowZoneDefined.GetInstance().GetDef(SnowZoneManager.levelId, false);
                                if (def != null)
                                {
                                    if (def.firstList.list.Count > 0)
                                    {
                                        SnowZoneManager.ReqGetFirst(SnowZoneManager.levelId);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (pos == 1)
                {
                    // Platforms 1 and 2 open the first and second pending random entries, when
                    // that many exist.
                    if (SnowZoneManager.randomList.Count > 0)
                    {
                        ShowRandomPanel(SnowZoneManager.randomList[0]);
                    }
                }
                else if (pos == 2)
                {
                    if (SnowZoneManager.randomList.Count > 1)
                    {
                        ShowRandomPanel(SnowZoneManager.randomList[1]);
                    }
                }
            }
        }

        /// <summary>
        /// Types 1, 2 and 3 open the add-hero, reply and buff panels; any other value does nothing.
        /// Adding a hero is refused once the hero list has reached heroPool.
        /// </summary>
        private void ShowRandomPanel(byte type)
        {
            switch (type)
            {
                case 1:
                    if (SnowZoneManager.heroList.Count >= SnowZoneManager.heroPool)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("英雄池已满,无法添加"), 1f);
                        break;
                    }
                    UIManager.ShowModule("SnowZoneAddHeroPanel", SnowZonePanel.ModeType_Snow);
                    break;
                case 2:
                    UIManager.ShowModule("SnowZoneReplyPanel", SnowZonePanel.ModeType_Snow);
                    break;
                case 3:
                    UIManager.ShowModule("SnowZoneBuffPanel", SnowZonePanel.ModeType_Snow);
                    break;
            }
        }

        /// <summary>
        /// levelid travels in extraInfo and comes back in OnSaveCallBack; OnTeamClick passes 0,
        /// which turns the settings panel into save mode with a save button label and a snowSave
        /// flag in passHotData.
        /// </summary>
        private void TryFight(uint levelid)
        {
            var param = new FightParam();
            param.fightWayType = 103;
            param.showEnemy = false;
            param.goCallBack = OnSaveCallBack;
            param.extraInfo = levelid;

            param.isSaveMode = false;

            param.OnHandleItemFunc = OnHandleItemFunc;
            if (levelid == 0)
            {
                param.goLabelDes = LangDefined.GetText("保存");
                param.isSaveMode = true;

                ((BaseGameHotFixInfoExtend)param).passHotData["snowSave"] = "1";
            }
            // The fight scene preview comes from the section's bgPreview; without a section
            // definition sceneDef is left unset.
            var sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(SnowDuplicateType);
            if (sectionDef != null)
            {
                param.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);
            }
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        /// <summary>
        /// Nothing is sent unless HotFightSettingHandler.snowZoneInfo is set and extraInfo is a
        /// boxed uint; a positive level starts a battle, honouring isSkipFight, and 0 only saves
        /// the fight setting.
        /// </summary>
        private void OnSaveCallBack(FightParam obj)
        {
            UIManager.HideModule("FightSettingPanel2", true);
            if (HotFightSettingHandler.snowZoneInfo != null)
            {
                if (obj.extraInfo is uint)
                {
                    if ((uint)obj.extraInfo > 0)
                    {
                        SnowZoneManager.ReqBattle(HotFightSettingHandler.snowZoneInfo, obj.isSkipFight, (uint)obj.extraInfo);
                    }
                    else
                    {
                        SnowZoneManager.SaveFightSetting();
                    }

                }

            }
        }

        private UIScrollView _getSv;

        private GameObject _refreshButton;
        private UIGrid _getGrid;
        /// <summary>
        /// Pool of reward views, kept index-aligned with _getList by RefreshGetList.
        /// </summary>
        private List<SnowZoneGetItem> _getItemList = new List<SnowZoneGetItem>();

        private ToggleButton _flagToggle;

        private List<ItemGetInfo> _getList = new List<ItemGetInfo>();

        /// <summary>
        /// One entry per PlatformGroup child, in child order; Init's index selects among them.
        /// </summary>
        private List<SnowZoneFightPlatformList> _platforms = new List<SnowZoneFightPlatformList>();

        private SnowZoneFightPlatform _foundation;

        public SnowZoneCommonGroup commonGroup;

        private GameObject _goNext;

        /// <summary>
        /// Signed horizontal speed from the stick, set by On_Swipe and cleared on touch release.
        /// </summary>
        private float _horizontal;

        private void OnMove()
        {
            MoveDown();
        }

        private SnowZoneFightModel _model;

        /// <summary>
        /// Landing candidate found by one MoveDown call and checked again on the next, so the full
        /// platform scan runs only while no landing has happened.
        /// </summary>
        private SnowZoneFightPlatform _next = null;
        private List<SnowZoneFightPlatform> _platformList = new List<SnowZoneFightPlatform>();
        private UILabel _levelLabel;

        private Vector3 _moveV3;
        private Vector3 _jumpV3;

        private Gesture _moveGesture;
        private Transform _move;
        /// <summary>
        /// Largest distance the stick knob may move from center in either direction.
        /// </summary>
        private float _moveMax = 100;

        private Gesture _jumpGesture;

        private GameObject _teamButton;
        private ItemSelector _itemSelector;
        private int _index = 0;
        private Vector3 _modelPos;
        /// <summary>
        /// Static so the saved spot survives this instance; set by OnDisable and read by Init
        /// through GetPlatformByPos.
        /// </summary>
        private static Vector3 _lastPos;

        /// <summary>
        /// Walking past either edge of the current platform starts a fall with a tiny downward
        /// speed; a rising model (positive ySpeed) is left alone.
        /// </summary>
        private void MoveDown()
        {
            var pos = _model.transform.localPosition;
            if (_model.ySpeed == 0 && _model.xSpeed != 0)
            {
                if (pos.x > _model.nowPos.right || pos.x < _model.nowPos.left)
                {
                    _model.ySpeed = -0.001f;
                }
            }
            else if (_model.ySpeed < 0)
            {
                // A falling model lands on the cached platform once its x lies within that
                // platform's span and the platform's top is at or above the model, snapping y to
                // the top.
                if (_next != null)
                {
                    if (pos.x >= _next.left && pos.x <= _next.right)
                    {
                        if (_next.pos.y >= pos.y)
                        {
                            _model.transform.localPosition = new Vector3(_model.transform.localPosition.x, _next.pos.y, 0);
                            _model.ySpeed = 0;
                            _model.nowPos = _next;
                            _next = null;
                            return;
                        }
                    }
                }

                // Otherwise the highest platform strictly below the model whose span contains its
                // x becomes the candidate: at x 10, y 50, platforms at y 0 spanning -100 to 100
                // and at y -60 spanning -50 to 50 give the one at y 0. With none, the ground is
                // used.
                _next = null;
                for (int i = 0; i < _platformList.Count; i++)
                {
                    var candidate = _platformList[i];
                    if (pos.x >= candidate.left && pos.x <= candidate.right)
                    {
                        if (candidate.pos.y < pos.y)
                        {
                            if (_next == null)
                            {
                                _next = candidate;
                            }
                            else
                            {
                                if (_next.pos.y < candidate.pos.y)
                                {
                                    _next = candidate;
                                }
                            }
                        }
                    }
                }

                if (_next == null)
                {
                    _next = _foundation;
                }
            }
        }

        /// <summary>
        /// Only swipes with the same touch count as the stored move touch steer; the knob moves by
        /// the swipe's x delta and is clamped to plus or minus _moveMax.
        /// </summary>
        private void On_Swipe(Gesture pos)
        {
            if (_moveGesture != null)
            {
                if (_moveGesture.touchCount == pos.touchCount)
                {
                    var stickPos = _move.localPosition + new Vector3(pos.deltaPosition.x, 0);

                    if (stickPos.x > _moveMax)
                    {
                        stickPos.x = _moveMax;
                    }
                    else if (stickPos.x < -_moveMax)
                    {
                        stickPos.x = -_moveMax;
                    }

                    _move.localPosition = stickPos;

                    if (!_model.isJump)
                    {
                        // Nothing happens at or below szLowStage. From there up to szHighStage the
                        // speed rises linearly from szLowMinSteep toward szLowMaxSteep, so a point
                        // halfway between the stages gives the midpoint of the two; beyond it the
                        // high range is interpolated up to _moveMax the same way, or fixed at
                        // szHightMaxSteep when _moveMax is not above szHighStage.
                        int dir = stickPos.x < 0 ? -1 : 1;
                        var v = Math.Abs(stickPos.x);
                        if (v > HotProjectDefined.szLowStage)
                        {
                            float steep = 0;
                            bool isLow = false;
                            if (v < HotProjectDefined.szHighStage)
                            {
                                steep = (v - HotProjectDefined.szLowStage) / (HotProjectDefined.szHighStage - HotProjectDefined.szLowStage) * (HotProjectDefined.szLowMaxSteep - HotProjectDefined.szLowMinSteep) + HotProjectDefined.szLowMinSteep;
                                isLow = true;
                            }
                            else if (_moveMax > HotProjectDefined.szHighStage)
                            {
                                steep = (v - HotProjectDefined.szHighStage) / (_moveMax - HotProjectDefined.szHighStage) * (HotProjectDefined.szHightMaxSteep - HotProjectDefined.szHightMinSteep) + HotProjectDefined.szHightMinSteep;
                            }
                            else
                            {
                                steep = HotProjectDefined.szHightMaxSteep;
                            }
                            // Every stick update resets vertical speed and x deceleration and
                            // restarts the move, so the model keeps its speed while the stick is
                            // held.
                            if (steep != 0)
                            {
                                _horizontal = steep * dir;
                                _model.ySpeed = 0;
                                _model.xSpeed = _horizontal;
                                _model.isLow = isLow;

                                _model.xDeceleration = 0;

                                _model.Move();
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Releasing the move touch lets the model slow down through szXDeceleration and recenters
        /// the knob; releasing the jump touch starts vertical deceleration.
        /// </summary>
        private void On_TouchUp(Gesture obj)
        {
            if (_moveGesture != null)
            {
                if (_moveGesture.touchCount == obj.touchCount)
                {
                    _model.xDeceleration = HotProjectDefined.szXDeceleration;
                    _horizontal = 0;
                    _move.localPosition = new Vector3(0, 0, 0);
                    _moveGesture = null;
                }
            }
            if (_jumpGesture != null)
            {
                if (_jumpGesture.touchCount == obj.touchCount)
                {
                    _model.yDeceleration = HotProjectDefined.szYDeceleration;
                }
            }

        }

        /// <summary>
        /// A touch within 60 pixels of the stick anchor becomes the move touch; only if it misses
        /// the stick is the jump anchor tested, so the stick wins where both overlap.
        /// </summary>
        private void On_TouchStart(Gesture pos)
        {
            if (Math.Abs(_moveV3.x - pos.position.x) <= 60 && Math.Abs(_moveV3.y - pos.position.y) <= 60)
            {
                _moveGesture = pos;
            }
            else if (Math.Abs(_jumpV3.x - pos.position.x) <= 60 && Math.Abs(_jumpV3.y - pos.position.y) <= 60)
            {
                _jumpGesture = pos;
                // A jump starts only when the model is not already jumping, resetting y
                // deceleration and the jump timer.
                if (!_model.isJump)
                {
                    _model.ySpeed = HotProjectDefined.szJumpSteep;
                    _model.yDeceleration = 0;
                    _model.yTime = 0f;

                    _model.Move();
                }
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// On indexes 0 and 2, the platform at index k targets level levelId+k+1; with levelId 20,
        /// platforms 0 to 3 show levels 21 to 24.
        /// </summary>
        private void RefreshPlatformList()
        {
            if (_index == 0 || _index == 2)
            {
                _itemSelector.SelectItem(1);
                for (int i = 0; i < _platformList.Count; i++)
                {
                    var plt = _platformList[i];
                    var temLevelId = (uint)(plt.index + 1 + SnowZoneManager.levelId);
                    if (plt.triggerList.Count > 0)
                    {
                        // Removing before adding keeps at most one OnTriggerClick handler per
                        // trigger across repeated refreshes.
                        UIEventListener.Get(plt.triggerList[0].trigger.gameObject).onClick -= OnTriggerClick;
                        UIEventListener.Get(plt.triggerList[0].trigger.gameObject).onClick += OnTriggerClick;
                        if (temLevelId <= SnowZoneDefined.GetInstance().snowMaxLevelId)
                        {
                            plt.triggerList[0].trigger.gameObject.SetActive(true);
                            var def = plt.triggerList[0].def;
                            // The level definition and boss unit id are looked up only when the
                            // cached definition is missing or belongs to another level.
                            if (def == null || def.id != temLevelId)
                            {
                                def = DuplicateDefined.GetInstance().GetLevelDefinition(SnowDuplicateType, temLevelId);
                                plt.triggerList[0].def = def;
                                plt.triggerList[0].unitid = 0;
                                if (def.bossId != 0)
                                {
                                    var fDef = MonsterDefined.GetInstance().GetMonsterDefinition(def.bossId);
                                    if (fDef != null)
                                    {
                                        plt.triggerList[0].unitid = fDef.unitId;
                                    }
                                }
                            }
                            // Uncleared levels show item 1 and accept clicks; cleared ones show
                            // item 2 and do not.
                            if (SnowZoneManager.levelIds.IndexOf(temLevelId) == -1)
                            {
                                //未通关
                                plt.triggerList[0].itemSelector.SelectItem(1);
                                plt.triggerList[0].isCanTrigger = true;
                            }
                            else
                            {
                                plt.triggerList[0].itemSelector.SelectItem(2);
                                plt.triggerList[0].isCanTrigger = false;
                            }
                        }
                        else
                        {
                            // A platform past the maximum level is hidden, and the next-step
                            // selector switches to item 4.
                            plt.triggerList[0].trigger.gameObject.SetActive(false);
                            _itemSelector.SelectItem(4);
                        }
                    }
                }
            }
            else
            {
                if (_index == 1)
                {
                    _itemSelector.SelectItem(2);
                }
                else
                {
                    _itemSelector.SelectItem(3);
                }


                for (int i = 0; i < _platformList.Count; i++)
                {
                    var plt = _platformList[i];

                    if (plt.triggerList.Count > 0)
                    {
                        UIEventListener.Get(plt.triggerList[0].trigger.gameObject).onClick -= OnTriggerClick;
                        UIEventListener.Get(plt.triggerList[0].trigger.gameObject).onClick += OnTriggerClick;

                        if (plt.index == 0)
                        {
                            uint shownLevelId = 0;
                            {
                                UIEventListener.Get(plt.triggerList[1].trigger.gameObject).onClick -= OnTriggerClick;
                                UIEventListener.Get(plt.triggerList[1].trigger.gameObject).onClick += OnTriggerClick;
                                // With no cleared levels this round, the first trigger shows as
                                // done and the second offers first-clear awards when the level has
                                // any, clickable only while getFirstLevelId is below the current
                                // level.
                                if (SnowZoneManager.levelIds.Count == 0)
                                {
                                    shownLevelId = SnowZoneManager.levelId;
                                    plt.triggerList[0].itemSelector.SelectItem(2);
                                    plt.triggerList[0].isCanTrigger = false;
                                    if (plt.triggerList.Count == 2)
                                    {
                                        if (SnowZoneDefined.GetInstance().GetDef(SnowZoneManager.levelId, false).firstList.list.Count > 0)
                                        {
                                            plt.triggerList[1].trigger.gameObject.SetActive(true);
                                            if (SnowZoneManager.getFirstLevelId < SnowZoneManager.levelId)
                                            {
                                                plt.triggerList[1].itemSelector.SelectItem(1);
                                                plt.triggerList[1].isCanTrigger = true;
                                            }
                                            else
                                            {
                                                plt.triggerList[1].itemSelector.SelectItem(2);
                                                plt.triggerList[1].isCanTrigger = false;
                                            }
                                        }
                                        else
                                        {
                                            plt.triggerList[1].trigger.gameObject.SetActive(false);
                                        }
                                    }
                                }
                                else
                                {
                                    // Once any level is cleared, the first trigger targets the
                                    // level five above the current one and the second trigger is
                                    // hidden.
                                    shownLevelId = 5 + SnowZoneManager.levelId;
                                    plt.triggerList[0].itemSelector.SelectItem(1);
                                    plt.triggerList[0].isCanTrigger = true;
                                    if (plt.triggerList.Count == 2)
                                    {
                                        plt.triggerList[1].trigger.gameObject.SetActive(false);
                                    }
                                    var levelDef = plt.triggerList[0].def;
                                    if (levelDef == null || levelDef.id != shownLevelId)
                                    {
                                        levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(SnowDuplicateType, shownLevelId);
                                        plt.triggerList[0].def = levelDef;
                                        plt.triggerList[0].unitid = 0;
                                        if (levelDef.bossId != 0)
                                        {
                                            var def = MonsterDefined.GetInstance().GetMonsterDefinition(levelDef.bossId);
                                            if (def != null)
                                            {
                                                plt.triggerList[0].unitid = def.unitId;
                                            }
                                        }
                                    }
                                }

                            }

                            // shownLevelId holds the current level or the one five ahead. Reaching the
                            // zone's maximum switches the next-trigger look to 4.
                            if (shownLevelId >= SnowZoneDefined.GetInstance().snowMaxLevelId)
                            {
                                _itemSelector.SelectItem(4);
                            }
                        }
                        else
                        {
                            if (SnowZoneManager.levelIds.Count == 0)
                            {
                                // Platform i reads randomList[i-1], so platform 1 shows the first
                                // pending entry and platform 2 the second; the loop position i is
                                // used, not the platform's own index.
                                if (SnowZoneManager.randomList.Count >= i)
                                {
                                    plt.triggerList[0].trigger.gameObject.SetActive(true);
                                    plt.triggerList[0].itemSelector.SelectItem(SnowZoneManager.randomList[i - 1]);
                                    plt.triggerList[0].isCanTrigger = true;
                                }
                                else
                                {
                                    plt.triggerList[0].isCanTrigger = false;
                                }

                                // The IsGet marker on the selected item is shown when the trigger
                                // cannot be clicked.
                                var item = plt.triggerList[0].itemSelector.GetSelectItem();
                                if (item != null)
                                {
                                    var get = item.transform.Find("IsGet");
                                    if (get != null)
                                    {
                                        get.gameObject.SetActive(!plt.triggerList[0].isCanTrigger);
                                    }
                                }
                            }
                            else
                            {
                                plt.triggerList[0].trigger.gameObject.SetActive(false);
                            }

                        }
                    }

                }
            }

            // _goNext appears under the same rules ToTrigger checks before leaving the index.
            _goNext.SetActive(false);

            if (_index == 0 || _index == 2)
            {
                if (SnowZoneManager.levelIds.Count >= 4)
                {
                    _goNext.SetActive(true);
                }
            }
            else
            {
                if (SnowZoneManager.levelIds.Count == 0)
                {
                    if (IsNext())
                    {
                        _goNext.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// The ground trigger is routed as a trigger on the ground platform's own index, with small
        /// 0.
        /// </summary>
        private void OnFoundationClick(GameObject go)
        {
            ToTrigger(_foundation.index, 0);
        }

        /// <summary>
        /// Matches the clicked object against every trigger of the active group and passes the
        /// platform index and the trigger's position within it.
        /// </summary>
        private void OnTriggerClick(GameObject go)
        {
            for (int i = 0; i < _platformList.Count; i++)
            {
                for (int j = 0; j < _platformList[i].triggerList.Count; j++)
                {
                    if (_platformList[i].triggerList[j].trigger == go.transform)
                    {
                        ToTrigger(_platformList[i].index, j);
                    }
                }
            }
        }

        /// <summary>
        /// Each hero row in the fight settings shows its zone health: dead heroes show 0, living
        /// ones their stored ratio, both with mana at half; heroes unknown to the zone show full
        /// health.
        /// </summary>
        private void OnHandleItemFunc(FightSettingHeroListItem item)
        {
            var info = item.Info as HeroInfo;
            var zoneHeroInfo = SnowZoneManager.GetHeroInfo(info.uid);
            if (zoneHeroInfo != null)
            {

                if (zoneHeroInfo.isDie)
                {
                    item.isDied = true;
                    item.hpRatio = 0;
                }
                else
                {
                    item.isDied = false;
                    item.hpRatio = zoneHeroInfo.hpRatio;
                }
                item.mpRatio = 0.5f;
            }
            else
            {
                item.isDied = false;
                item.hpRatio = 1;
            }

            //进度条会一直保持上次的值，打过一次之后再展示的进度条不是设置默认的百分比，把名字藏；来保证不要和进度条混在一块
            var icon = ClassPrivateTool.GetPrivateField(item, "_icon") as CommonIcon;

            icon.nameLabel = string.Empty;
        }
    }
}
