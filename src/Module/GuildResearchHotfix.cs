/*
 * Drives the research panel in a basic and an extended mode, each drawn by a child panel built in
 * Awake, while this class owns the detail view of the selected item, its costs and its upgrade
 * button. Init picks the mode from a saved preference when extended research is open, and the
 * toggle switches the mode and saves it. Selecting an item in either child panel fills the detail
 * view through RefreshSelect and RefreshUp. Upgrade clicks check lock, level and item counts
 * before sending a request, and server replies refresh the view. In basic mode a held button
 * chains upgrades, and each server reply schedules the next step.
 */
using Qingame;
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Only one of _basics and _extend is active at a time, matching _isExtend; handlers for events
    /// of the inactive mode return without acting.
    /// </summary>
    public class GuildResearchHotfix : IGameHotFixItemInterface
    {

        private GameObject _commonShow;
        private GameObject _resourcesBar;
        private GameObject _helpButton;
        /// <summary>
        /// Both child panels are created from hotfix items in Awake, raise OnItemSelect, and are
        /// re-initialised with the selected tab's 1-based pro value.
        /// </summary>
        private GuildResearchExtend _extend;
        private GuildResearchBasice _basics;
        #region 成就 和修炼通功
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UILabel _nextLevelLabel;
        /// <summary>
        /// One row per child of ShowGrid; RefreshUp shows as many rows as the displayed level
        /// definition has attributes and hides the rest.
        /// </summary>
        private List<GuildResearchDesItem> _desItemlist;
        private UIGrid _showGrid;
        private UIGrid _costGrid;
        private GameObject _researchShow;
        private UISprite _researchBtn;
        /// <summary>
        /// One slot per child of CostGrid, so a level can never show more costs than the prefab has
        /// slots.
        /// </summary>
        private List<GuildResearchCost> _costList;
        private UILabel _researchLabel;
        private UIDynamicLoader _bgLoader;

        private IconLoad _selectIconTex;
        private GameObject _selectLock;

        private TabBar _proTabBar;
        private ToggleButton _toggleButton;
        private float _continuityInterval = 0.2f;//长按间隔 s
        /// <summary>
        /// Set by RefreshSelect; IsUnlock, OnResearchClick and OnReqGuildResearchBack read its
        /// info, so they rely on an item having been selected first.
        /// </summary>
        private GuildResearchItem _curSelectItem;
        #endregion
        /// <summary>
        /// True in extended mode; it decides which child panel, definitions table and server call
        /// each method uses.
        /// </summary>
        private bool _isExtend = false;
        /// <summary>
        /// Stays true while the upgrade button is held in basic mode; a click, a release, a switch
        /// to extended mode or a disable clears it.
        /// </summary>
        private bool _isContinuityUp;
        /// <summary>
        /// Records when the long press started and is not updated per step, so only the first
        /// repeat waits out the interval.
        /// </summary>
        private float _continuityTime;
        /// <summary>
        /// Looks up every widget once and adds the helper components; Init, RefreshUp and all
        /// handlers assume these fields are set, so Awake must run before any of them.
        /// </summary>
        public override void Awake()
        {
            _costList = new List<GuildResearchCost>();
            _desItemlist = new List<GuildResearchDesItem>();

            Transform title = transform.Find("Title");
            _commonShow = transform.Find("CommonShow").gameObject;
            _helpButton = title.Find("TopTween/TextButton").gameObject;
            _resourcesBar = title.transform.Find("TopTween/ResourcesPos").gameObject;
            #region 成就 和修炼通功
            _nameLabel = _commonShow.transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = _commonShow.transform.Find("LevelLabel").GetComponent<UILabel>();
            _selectIconTex = _commonShow.transform.Find("SelectedItem/Icon").AddComponent<IconLoad>();
            _selectLock = transform.Find("CommonShow/SelectedItem/Lock").gameObject;
            _nextLevelLabel = _commonShow.transform.Find("NextLevelLabel").GetComponent<UILabel>();
            _showGrid = _commonShow.transform.Find("ShowGrid").GetComponent<UIGrid>();

            _researchShow = transform.Find("ResearchShow").gameObject;
            _researchBtn = _researchShow.transform.Find("ResearchButton").GetComponent<UISprite>();
            _costGrid = _researchShow.transform.Find("ScrollView/CostGrid").GetComponent<UIGrid>();

            // The cost slots are the grid's existing children; no slots are created later.
            for (int i = 0; i < _costGrid.transform.childCount; i++)
            {
                _costList.Add(_costGrid.transform.GetChild(i).AddComponent<GuildResearchCost>());
            }
            _researchLabel = _researchShow.transform.Find("ResearchLabel").GetComponent<UILabel>();
            _bgLoader = transform.AddComponent<UIDynamicLoader>();

            _proTabBar = transform.Find("ProTabBar/Grid").AddComponent<TabBar>();
            _proTabBar.Initialize("Button", 0);

            // Both child panels are created by type name through HotfixItem and taken from its
            // panel property; the as cast leaves the field null if the panel has another type.
            HotfixItem tempHotfixItem = transform.Find("Basics").AddComponent<HotfixItem>();
            tempHotfixItem.InitWithHotfixName(typeof(GuildResearchBasice).Name);
            _basics = tempHotfixItem.panel as GuildResearchBasice;

            // Rows are looked up by the names Item0, Item1 and so on up to the child count, so
            // every child of ShowGrid must follow that naming.
            for (int i = 0; i < _showGrid.transform.childCount; i++)
            {
                GuildResearchDesItem desItem = _showGrid.transform.Find("Item" + i).AddComponent<GuildResearchDesItem>();
                _desItemlist.Add(desItem);
            }

            tempHotfixItem = transform.Find("Extend").AddComponent<HotfixItem>();
            tempHotfixItem.InitWithHotfixName(typeof(GuildResearchExtend).Name);
            _extend = tempHotfixItem.panel as GuildResearchExtend;
            _toggleButton = transform.Find("ToggleButton").GetComponent<ToggleButton>();
            #endregion
        }
        /// <summary>
        /// Shows the resource toolbar for the given item ids under _resourcesBar; a null or empty
        /// array returns at once and leaves any existing toolbar untouched.
        /// </summary>
        private void AddBar(params uint[] costIds)
        {
            if (costIds == null || costIds.Length == 0)
            {
                return;
            }
            List<ResourcesBarItemInfo> tempInfos = ComponentUtil.CreateResourceBar(costIds);
            ResourcesToolBarInfo redInfo = new ResourcesToolBarInfo();
            redInfo.parent = _resourcesBar;
            redInfo.infoList = tempInfos;
            UIManager.ShowWidget("ResourcesToolBar", "GuildResearchPanelResourcesToolBar", redInfo, "tl", 0, 0);
        }

        /// <summary>
        /// Public setup that the caller runs after Awake. Extended mode is possible only when
        /// ResearchExtendManager reports it open, and then the saved preference decides; otherwise
        /// basic mode is forced and the toggle is hidden. OnToggleClick writes the same preference
        /// key.
        /// </summary>
        public void Init()
        {
            _isExtend = false;
            if (ResearchExtendManager.IsOpen())
            {
                _toggleButton.gameObject.SetActive(true);
                _isExtend = PrefsManager.GetBool("App.ResearchExtend", false);
            }
            else
            {
                _isExtend = false;
                _toggleButton.gameObject.SetActive(false);
            }

            if (_isExtend)
            {
                _basics.gameObject.SetActive(false);
                _extend.gameObject.SetActive(true);
            }
            else
            {
                _extend.gameObject.SetActive(false);
                _basics.gameObject.SetActive(true);
            }
            _toggleButton.selected = _isExtend;
            _bgLoader.Init("Dynamic/Bg", DynamicBgFixedId.ResearchBack);
            // Index 0 maps to pro 1 in OnProSelectChanged.
            _proTabBar.SelectIndex = 0;
            RefreshAll();
        }

        /// <summary>
        /// Shows one resource toolbar for the active mode. It walks the definitions dictionary,
        /// takes the first group whose first definition has at least one level, passes that level's
        /// cost ids to AddBar and stops. If no group qualifies, no toolbar is shown.
        /// </summary>
        private void RefreshAll()
        {
            if (_isExtend)
            {
                //全部研修这里用来刷新底部资源条，不是刷新界面
                foreach (var item in ResearchExtendDefined.GetInstance().GetResarchDefDic())
                {
                    List<GuildResearchDefinition> defList = item.Value;
                    if (defList.Count > 0)
                    {
                        if (defList[0].subList.Count > 0)
                        {
                            AddBar(defList[0].subList[0].costIdArr);
                            return;
                        }
                    }
                }
            }
            else
            {
                //全部研修这里用来刷新底部资源条，不是刷新界面
                foreach (var item in GuildResearchDefined.GetInstance().GetResarchDefDic())
                {
                    List<GuildResearchDefinition> defList = item.Value;
                    if (defList.Count > 0)
                    {
                        if (defList[0].subList.Count > 0)
                        {
                            AddBar(defList[0].subList[0].costIdArr);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the item before calling RefreshUp, because IsUnlock runs inside RefreshUp and
        /// reads _curSelectItem. The research area is shown first, and RefreshUp hides it again
        /// when the item is at max level. The icon comes from the active mode's show definition for
        /// the item's pro and research id.
        /// </summary>
        private void RefreshSelect(GuildResearchItem item)
        {
            GuildResearchLevelInfo info = item.info;
            _nextLevelLabel.gameObject.SetActive(false);
            _researchShow.SetActive(true);
            _curSelectItem = item;
            RefreshUp(info, item.currentLevel);

            if (_isExtend)
            {
                var tempShowDef = ResearchExtendDefined.GetInstance().GetResearchShowDef(info.pro, info.researchId);
                _selectIconTex.Init("Icon/ResearchSystem", tempShowDef.icon);
            }
            else
            {
                var def = GuildResearchDefined.GetInstance().GetResearchShowDef(info.pro, info.researchId);
                _selectIconTex.Init("Icon/ResearchSystem", def.icon);
            }
        }

        /// <summary>
        /// Fills name, level, attribute rows, costs and lock state for a research at the given
        /// level. OnReqGuildResearchBack passes the level returned by the server, while the lock
        /// check uses the stored item's own level.
        /// </summary>
        public void RefreshUp(GuildResearchLevelInfo info, uint currentLevel)
        {
            uint _maxAchievelevel = info.def.maxLevel;
            _nameLabel.text = info.def.name;
            _levelLabel.text = currentLevel.ToString();
            GuildResearchLevelDefinition _nowdef = info.currentLvDef;
            // Next-level definition is matched by level number, so for currentLevel 3 it is the
            // entry with level 4; it is null when no such entry exists.
            GuildResearchLevelDefinition _nextdef = info.def.subList.Find((p) => p.level == currentLevel + 1);

            // Row count follows the current level's attributes, or the next level's when there is
            // no current level definition; it must not exceed the number of rows in _desItemlist.
            int count = 0;
            if (_nowdef != null)
                count = _nowdef.attrType.Length;
            else if (_nextdef != null)
                count = _nextdef.attrType.Length;

            for (int i = 0; i < count; i++)
            {
                _desItemlist[i].gameObject.SetActive(true);

                // Each row gets type, current value and next value. At level 0 the current value
                // is 0, at max level the next value is 0, and otherwise both values come from the
                // two definitions. For example, level 3 of max 10 shows the level-3 and level-4
                // values side by side.
                if (currentLevel <= 0 && _nextdef != null)
                    _desItemlist[i].Init(_nextdef.attrType[i], 0, _nextdef.attrValue[i]);
                else if (currentLevel >= _maxAchievelevel && _nowdef != null)
                    _desItemlist[i].Init(_nowdef.attrType[i], _nowdef.attrValue[i], 0);
                else if (_nowdef != null && _nextdef != null)
                    _desItemlist[i].Init(_nowdef.attrType[i], _nowdef.attrValue[i], _nextdef.attrValue[i]);
            }

            for (int i = count; i < _desItemlist.Count; i++)
            {
                _desItemlist[i].gameObject.SetActive(false);
            }
            _showGrid.Reposition();

            // At max level the whole cost and button area is hidden. Otherwise the slots show the
            // next level's costs, with costNumArr read at the same index as costIdArr.
            if (currentLevel >= _maxAchievelevel)
            {
                _researchShow.SetActive(false);
            }
            else if (_nextdef != null)
            {
                for (int i = 0; i < _nextdef.costIdArr.Length; i++)
                {
                    // Costs beyond the number of slots are skipped, and slots beyond the number of
                    // costs are hidden in the next loop.
                    if (i < _costList.Count)
                    {
                        _costList[i].gameObject.SetActive(true);
                        _costList[i].Init(_nextdef.costIdArr[i], _nextdef.costNumArr[i]);
                    }
                }
                for (int i = _nextdef.costIdArr.Length; i < _costList.Count; i++)
                {
                    _costList[i].gameObject.SetActive(false);
                }
                _costGrid.Reposition();
            }
            // IsUnlock also rewrites _researchLabel, which is shown only while the item is locked.
            bool lockFlag = IsUnlock();
            // Extended mode greys the button but never shows the lock icon or greys the item icon;
            // basic mode applies the lock state to all four.
            if (_isExtend)
            {
                _researchBtn.SetGray(!lockFlag);
                _researchLabel.gameObject.SetActive(!lockFlag);
                _selectLock.SetActive(false);
                _selectIconTex.SetGray(false);
            }
            else
            {
                _researchBtn.SetGray(!lockFlag);
                _researchLabel.gameObject.SetActive(!lockFlag);
                _selectLock.SetActive(!lockFlag);
                _selectIconTex.SetGray(!lockFlag);
            }
        }

        /// <summary>
        /// Returns whether the selected item may be upgraded and, as a side effect, writes the lock
        /// message for the active mode into _researchLabel.
        /// </summary>
        private bool IsUnlock()
        {
            if (_isExtend)
            {
                _researchLabel.text = string.Format(LangDefined.GetText("当前灵阶等级不能超过最低灵阶{0}级"), HotProjectDefined.researchExtendLimitLv);
                // Extended mode locks the item once its level reaches any tracked level plus
                // researchExtendLimitLv. For example, with a limit of 5 and some entry at level 3,
                // a selected item at level 8 is locked and one at level 7 is not.
                for (int i = 0; i < ResearchExtendManager.infoList.Count; i++)
                {
                    var item = ResearchExtendManager.infoList[i];
                    for (int j = 0; j < item.levelList.Count; j++)
                    {
                        if (_curSelectItem.info.level >= item.levelList[j].level + HotProjectDefined.researchExtendLimitLv)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else
            {
                // Basic mode uses the 1-based tab index as pro. The loop starts at the second
                // entry, so the first research in the list has no predecessor and is never locked.
                byte selectPro = (byte)(_proTabBar.SelectIndex + 1);
                List<GuildResearchLevelInfo> levelList = GuildManager.researchHandler.GetLevelInfoList(selectPro);
                GuildResearchLevelInfo preItem = null;
                for (int i = 0; i < levelList.Count; i++)
                {
                    if (i == 0)
                        continue;
                    if (levelList[i].researchId == _curSelectItem.info.researchId)
                    {
                        preItem = levelList[i - 1];
                        break;
                    }
                }
                _researchLabel.text = string.Format(LangDefined.GetText("需要上一修炼等级达到{0}级"), _curSelectItem.info.def.previousLevel);
                // Locked only while the item is still at level 0 and its predecessor is below
                // previousLevel. With previousLevel 5 and a predecessor at 3, a level-0 item is
                // locked; any item already above level 0 is unlocked.
                return !(preItem != null && _curSelectItem.info.level == 0 && preItem.level < _curSelectItem.info.def.previousLevel);
            }
        }

        /// <summary>
        /// Handles both real clicks and repeated long-press steps, which pass null. Each path stops
        /// without a request when the item is locked, at max level or short of any cost item.
        /// </summary>
        private void OnResearchClick(GameObject go)
        {

            if (!IsUnlock())
            {
                return;
            }
            if (_isExtend)
            {
                // An extended request is sent only when a next-level definition exists and
                // ItemManager counts cover every cost.
                uint selectLevel = _curSelectItem.info.level;
                uint maxAchievelevel = _curSelectItem.info.def.maxLevel;
                byte pro = _curSelectItem.info.pro;
                uint researchId = _curSelectItem.info.def.researchId;
                if (selectLevel >= maxAchievelevel)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("此项研究已经满级"), 1);
                }
                else
                {
                    GuildResearchLevelDefinition _nextdef = _curSelectItem.info.def.subList.Find((p) => p.level == selectLevel + 1);

                    if (_nextdef != null)
                    {
                        for (int i = 0; i < _nextdef.costIdArr.Length; i++)
                        {
                            if (ItemManager.GetItemCount(_nextdef.costIdArr[i]) < _nextdef.costNumArr[i])
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足!"), 1);
                                return;
                            }
                        }
                        ResearchExtendManager.ReqResearch(_curSelectItem.info.pro, _curSelectItem.info.researchId);
                        return;
                    }
                }
            }
            else
            {
                // A real click ends any long-press chain; steps from the timer pass null and keep
                // the chain going.
                if (go != null)
                {
                    _isContinuityUp = false;
                }

                uint selectLevel = _curSelectItem.info.level;
                uint maxAchievelevel = _curSelectItem.info.def.maxLevel;
                byte pro = _curSelectItem.info.pro;
                uint researchId = _curSelectItem.info.def.researchId;
                List<GuildResearchLevelInfo> levels = GuildManager.researchHandler.GetLevelInfoList((byte)(_proTabBar.SelectIndex + 1));


                if (selectLevel >= maxAchievelevel)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("此项研究已经满级"), 1);
                }
                else
                {
                    var item = _curSelectItem.info.def;
                    GuildResearchLevelDefinition _nextdef = item.subList.Find((p) => p.level == selectLevel + 1);

                    if (_nextdef != null)
                    {
                        for (int i = 0; i < _nextdef.costIdArr.Length; i++)
                        {
                            if (ItemManager.GetItemCount(_nextdef.costIdArr[i]) < _nextdef.costNumArr[i])
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足!"), 1);
                                return;
                            }
                        }
                    }
                    // Reaching the first level of any research other than id 1 rechecks the
                    // preceding research at list index researchId - 2. This relies on the list for
                    // this pro being ordered by research id from 1; for researchId 3 the index is
                    // 1.
                    if (selectLevel == 0)
                    {
                        if (researchId == 1)
                        {
                            GuildManager.researchHandler.ReqGuildResearch((byte)(_proTabBar.SelectIndex + 1), researchId, selectLevel + 1);
                        }
                        else
                        {
                            if (GuildManager.researchHandler.GetLevelInfoList(pro)[(int)(_curSelectItem.info.def.researchId - 1 - 1)].level >= item.previousLevel)
                            {
                                GuildManager.researchHandler.ReqGuildResearch((byte)(_proTabBar.SelectIndex + 1), researchId, selectLevel + 1);
                            }
                            else
                                return;
                        }
                    }
                    else
                    {
                        // Each basic request passes the tab's pro and the next level number.
                        GuildManager.researchHandler.ReqGuildResearch((byte)(_proTabBar.SelectIndex + 1), researchId, selectLevel + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the server reply to a basic upgrade. It restarts the long-press timer if the
        /// button is still held, then refreshes the basic list and the detail view with the
        /// returned level. Extended mode ignores the reply.
        /// </summary>
        private void OnReqGuildResearchBack(byte pro, uint researchId, uint level)
        {
            if (!_isExtend)
            {
                Tick.RemoveTimeoutInvoke(ContinuityToUp);
                if (_isContinuityUp)
                {
                    // The delay is the rest of the interval measured from the press, clamped
                    // between 0.001 s and the interval. With 0.2 s, a reply 0.05 s after the press
                    // waits 0.15 s; a reply 0.5 s after gives -0.3, so 0.001 s, which makes later
                    // steps follow each reply almost at once.
                    float delay = Time.time - _continuityTime;
                    delay = _continuityInterval - delay;
                    if (delay <= 0)
                    {
                        delay = 0.001f;
                    }
                    else if (delay > _continuityInterval)
                    {
                        delay = _continuityInterval;
                    }
                    Tick.AddTimeoutInvoke(ContinuityToUp, delay);
                }
                _basics.RefreshResearchItems();
                GuildResearchLevelInfo info = _curSelectItem.info;
                RefreshUp(info, level);
                // The toggle is shown again here if extended research has become open.
                if (ResearchExtendManager.IsOpen())
                {
                    _toggleButton.gameObject.SetActive(true);
                }
            }
        }
        /// <summary>
        /// On a basic reset, the tab moves through -1, which OnProSelectChanged ignores, before the
        /// reset pro is selected. This makes the assignment to pro - 1 a change even when that tab
        /// was already selected.
        /// </summary>
        private void OnGuildResearchResetBack(byte pro, bool isPro)
        {
            if (!_isExtend)
            {
                _proTabBar.SelectIndex = -1;
                _proTabBar.SelectIndex = pro - 1;
                _basics.RefreshResearchItems();
                // The toggle is hidden if extended research is no longer open.
                if (!ResearchExtendManager.IsOpen())
                {
                    _toggleButton.gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// An extended reset re-initialises the extended panel for the current tab; the argument is
        /// not used.
        /// </summary>
        private void OnResearchResetBack(byte obj)
        {
            if (_isExtend)
            {
                _extend.Init((byte)(_proTabBar.SelectIndex + 1));
            }
        }

        /// <summary>
        /// An extended upgrade reply refreshes the extended panel the same way, ignoring the
        /// returned value.
        /// </summary>
        private void OnResearchBack(uint obj)
        {
            if (_isExtend)
            {
                _extend.Init((byte)(_proTabBar.SelectIndex + 1));
            }
        }

        /// <summary>
        /// -1 is the placeholder index set on disable and reset and is skipped; any other index
        /// maps to pro = index + 1 for the active panel.
        /// </summary>
        private void OnProSelectChanged(int index)
        {
            if (index == -1)
            {
                return;
            }
            if (_isExtend)
            {
                _extend.Init((byte)(_proTabBar.SelectIndex + 1));
            }
            else
            {
                _basics.Init((byte)(_proTabBar.SelectIndex + 1));
            }
        }

        /// <summary>
        /// The help text key follows the active mode.
        /// </summary>
        private void OnTextClick(GameObject go)
        {
            if (_isExtend)
            {
                UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ResearchExtendHelp"));
            }
            else
            {
                UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("GuildResearchHelp"));
            }
        }

        /// <summary>
        /// Basic mode only. A press records the press time and sends the first request at once, and
        /// a release cancels a pending step. Replies drive the following steps through
        /// OnReqGuildResearchBack.
        /// </summary>
        private void OnUpgradeLongPress(GameObject gameObject, bool state)
        {
            if (!_isExtend)
            {
                _isContinuityUp = state;
                _continuityTime = Time.time;
                if (_isContinuityUp)
                {
                    OnResearchClick(null);
                }
                else
                {
                    Tick.RemoveTimeoutInvoke(ContinuityToUp);
                }
            }
        }

        /// <summary>
        /// Timer target; the mode check covers a step that fires after the panel has switched to
        /// extended mode.
        /// </summary>
        private void ContinuityToUp()
        {
            if (!_isExtend)
            {
                OnResearchClick(null);
            }
        }

        /// <summary>
        /// Shared by both child panels; the object is cast to GuildResearchItem.
        /// </summary>
        private void OnBasicsItemSelect(object obj)
        {
            RefreshSelect(obj as GuildResearchItem);
        }

        /// <summary>
        /// Flips the mode, swaps the visible panel and saves the choice under the key Init reads.
        /// Entering extended mode stops any long-press chain, since only basic mode repeats
        /// upgrades.
        /// </summary>
        private void OnToggleClick(GameObject go)
        {
            _toggleButton.selected = !_toggleButton.selected;
            _isExtend = _toggleButton.selected;
            if (_isExtend)
            {
                _basics.gameObject.SetActive(false);
                _extend.gameObject.SetActive(true);
                Tick.RemoveTimeoutInvoke(ContinuityToUp);
                _isContinuityUp = false;
            }
            else
            {
                _extend.gameObject.SetActive(false);
                _basics.gameObject.SetActive(true);
            }
            PrefsManager.SetBool("App.ResearchExtend", _isExtend);
            // forcedSelect is raised only around this assignment, which returns the tab to the
            // first pro for the newly active panel.
            _proTabBar.forcedSelect = true;
            _proTabBar.SelectIndex = 0;
            _proTabBar.forcedSelect = false;
        }
        public override void OnDestory()
        {
        }

        /// <summary>
        /// Stops repeats and removes each subscription added in OnEnable. The tab is set to -1
        /// after OnProSelectChanged is removed, so hiding the panel does not re-initialise a child
        /// panel.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveTimeoutInvoke(ContinuityToUp);
            _isContinuityUp = false;
            #region 成就 和修炼通功
            _proTabBar.OnSelectChanged -= OnProSelectChanged;
            UIEventListener.Get(_researchBtn.gameObject).onClick -= OnResearchClick;
            UIEventListener.Get(_researchBtn.gameObject).onLongPress -= OnUpgradeLongPress;
            UIEventListener.Get(_helpButton).onClick -= OnTextClick;
            UIEventListener.Get(_toggleButton.gameObject).onClick -= OnToggleClick;
            GuildManager.researchHandler.OnReqGuildResearchBack -= OnReqGuildResearchBack;
            GuildManager.researchHandler.OnGuildResearchResetBack -= OnGuildResearchResetBack;
            ResearchExtendManager.OnResearchBack -= OnResearchBack;
            ResearchExtendManager.OnResearchResetBack -= OnResearchResetBack;
            _proTabBar.SelectIndex = -1;

            _basics.OnItemSelect -= OnBasicsItemSelect;
            _extend.OnItemSelect -= OnBasicsItemSelect;
            #endregion
        }

        /// <summary>
        /// Clears any leftover timer and adds the handlers that OnDisable removes. The two lists
        /// must stay in step, or handlers would be attached twice or left attached.
        /// </summary>
        public override void OnEnable()
        {
            Tick.RemoveTimeoutInvoke(ContinuityToUp);
            #region 成就 和修炼通功
            _proTabBar.OnSelectChanged += OnProSelectChanged;
            UIEventListener.Get(_researchBtn.gameObject).onClick += OnResearchClick;
            UIEventListener.Get(_researchBtn.gameObject).onLongPress += OnUpgradeLongPress;
            UIEventListener.Get(_helpButton).onClick += OnTextClick;
            UIEventListener.Get(_toggleButton.gameObject).onClick += OnToggleClick;
            GuildManager.researchHandler.OnReqGuildResearchBack += OnReqGuildResearchBack;
            GuildManager.researchHandler.OnGuildResearchResetBack += OnGuildResearchResetBack;
            ResearchExtendManager.OnResearchBack += OnResearchBack;
            ResearchExtendManager.OnResearchResetBack += OnResearchResetBack;

            _basics.OnItemSelect += OnBasicsItemSelect;
            _extend.OnItemSelect += OnBasicsItemSelect;
            #endregion
        }

        public override void Start()
        {
        }

    }
}
