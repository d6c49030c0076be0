/*
 * Runs a multi-tab gem picker. Awake builds one tab per Grid child, with the last tab meaning all
 * camps. Init validates the GemSelectData and decides which tabs show, and each tab change
 * rebuilds the cell list with one cell per owned copy and already chosen copies first. Clicks
 * toggle cells under the selection limit, keeping chosen gem ids in the data's selectList and
 * chosen cell uids in the static _selectUidList, which items read through IsSelect. Lock changes
 * from GemstoneManager update lock flags and drop locked gems from the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
    public class GemSelectPanel : IGameHotFixPanelInterface {
        private PrefabMount _prefabMount;
        private TabBar _tabBar;
        private List<TabBar.TabButton> _tabs = new List<TabBar.TabButton>();
        private HotfixCurrencyLoopScrollView _svList;
        private UIGrid _tabGrid;

        private UILabel _noHeroLabel;
        private UILabel _selectNumLabel;
        private GameObject _selectButton;

        private GemSelectData _gemSelectData;

        /// <summary>
        /// Static so GemSelectItem can query it; it holds cell uids, which OnSelectChanged
        /// renumbers on every tab change.
        /// </summary>
        private static List<uint> _selectUidList=new List<uint>();
        /// <summary>
        /// Copied from the data in Init and read by every GemSelectItem when it registers its tip.
        /// </summary>
        public static bool isShowGemLock = false;
        public override void Awake() {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            _noHeroLabel = transform.Find("NoHeroLabel").GetComponent<UILabel>();
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            _prefabMount = transform.GetComponent<PrefabMount>();
            GameObject itemGo = _prefabMount.GetGameObject("GemSelectItem");
            _svList.ConfigScrollView(itemGo, ArrangeDirection.HORIZONTAL, 150, 150, 0, 6, false);
            _selectButton = transform.Find("SelectButton").gameObject;
            _tabBar = transform.Find("CampTabBar").AddComponent<TabBar>();
            _tabGrid = _tabBar.transform.Find("Grid").GetComponent<UIGrid>();
            // Children must be named item0, item1 and so on; the tab index doubles as the camp
            // value, and the last index stands for all camps.
            for (int i = 0; i < _tabGrid.transform.childCount; i++) {
                _tabs.Add(new TabBar.TabButton(_tabGrid.transform.Find("item" + i.ToString()).gameObject));
            }
            _tabBar.Initialize(_tabs);
            _selectNumLabel = transform.Find("SelectNumLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false) {
            _selectNumLabel.gameObject.SetActive(false);
            _gemSelectData = obj as GemSelectData;
            // Missing data, camps or gem list closes the panel at once.
            if (_gemSelectData == null || _gemSelectData.camps == null || _gemSelectData.list == null) {
                UIManager.HideModule(HotfixUIModuleName.GemSelectPanel);
                return;
            }
            isShowGemLock = _gemSelectData.isShowGemLock;
            // With two or more camps, the all-camps tab index is added to the caller's camps list,
            // changing that list, and it becomes the selected tab.
            if (_gemSelectData.camps.Count >= 2) {
                //存在多种元素时,加上所有类型
                int index = _tabs.Count - 1;
                if (!_gemSelectData.camps.Contains((byte)index)) {
                    _gemSelectData.camps.Add((byte)index);
                }
                _tabBar.SelectIndex = _tabs.Count - 1;
            }
            SetTabShow(_gemSelectData.camps);
            // The count label appears only when more than one gem may be chosen.
            _selectNumLabel.gameObject.SetActive(_gemSelectData.selectNum > 1);
            _selectNumLabel.text = string.Format(LangDefined.GetText("当前选择:{0}/{1}"), _gemSelectData.selectList.Count, _gemSelectData.selectNum);
        }

        private void SetTabShow(List<byte> camps) {
            for (int i = 0; i < _tabs.Count; i++) {
                if (camps.Contains((byte)i)) {
                    _tabs[i].target.SetActive(true);
                    // A SelectIndex of -1, as left by OnDisable, makes the first visible tab the
                    // selected one.
                    if (_tabBar.SelectIndex == -1) {
                        _tabBar.SelectIndex = i;
                    }
                } else {
                    _tabs[i].target.SetActive(false);
                }
            }
            _tabGrid.Reposition();
        }

        /// <summary>
        /// The callback receives the same selectList instance the data holds, not a copy.
        /// </summary>
        private void OnSelectClick(GameObject go) {
            UIManager.HideModule(HotfixUIModuleName.GemSelectPanel);
            if (_gemSelectData.OnConfirm!=null) {
                _gemSelectData.OnConfirm(_gemSelectData.selectList);
            }
        }

        private void OnSelectChanged(int obj) {
            List<GemSelectInfo> selectInfos = _gemSelectData.list;

            // The last tab shows every gem; other tabs keep only gems whose camp equals the tab
            // index.
            if (obj != _tabs.Count-1) {
                selectInfos = _gemSelectData.list.FindAll(p => {
                    return p.camp == obj;
                });
            }
            List<HotfixCurrencyLoopBaseInfo> unSelectList = new List<HotfixCurrencyLoopBaseInfo>();
            List<HotfixCurrencyLoopBaseInfo> selectList = new List<HotfixCurrencyLoopBaseInfo>();
            List<uint> selectListInfo = new List<uint>();
            // Working copy of the chosen ids: each matching cell removes one occurrence, so a gem
            // chosen twice marks two of its copies.
            selectListInfo.AddRange(_gemSelectData.selectList);

            for (int i = 0; i < selectInfos.Count; i++) {
                GemSelectInfo info = selectInfos[i];
                // Each owned copy gets its own cell, and all copies share the same GemSelectInfo.
                // For example, count 3 with selectList holding that id twice yields two cells in
                // the chosen group and one in the rest.
                for (int j = 0; j < info.count; j++) {
                    HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                    baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    baseInfo.hotfixExtendedDict["def"] = info;
                    if (selectListInfo.Contains(info.def.id)) {
                        selectList.Add(baseInfo);
                        selectListInfo.Remove(info.def.id);
                    } else {
                        unSelectList.Add(baseInfo);
                    }
                }
            }
            selectList.AddRange(unSelectList);
            // Uids follow list order, so the chosen cells take uids 0 to k-1.
            for (int i = 0; i < selectList.Count; i++) {
                selectList[i].uid = (uint)i;
            }
            _selectUidList.Clear();
            // k is the number of chosen ids matched in this tab. For example, selectList [A, B] on
            // a tab showing only A leaves B unmatched, so k is 1 and only uid 0 is marked.
            int index = _gemSelectData.selectList.Count - selectListInfo.Count;
            for (int i = 0; i < index; i++) {
                _selectUidList.Add((uint)i);
            }
            _noHeroLabel.gameObject.SetActive(selectList.Count <= 0);
            _svList.Init(selectList, -1);
        }

        private void OnItemSelectEvent(GameObject go, bool arg2) {
            GemSelectItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as GemSelectItem;
            if (item != null && item.gemInfo != null && item.gemInfo.def!=null) {
                // Clicking a chosen cell deselects it and removes one occurrence of its gem id.
                if (IsSelect(item.baseInfo.uid)) {
                    _selectUidList.Remove(item.baseInfo.uid);
                    _gemSelectData.selectList.Remove(item.gemInfo.def.id);
                    item.RefreshSelect();
                } else {
                    // With a limit of 1 a new click replaces the old choice; the lock check comes
                    // first, so a locked gem leaves the old choice in place.
                    if (_gemSelectData.selectNum == 1) {
                        if (item.gemInfo.isLock) {
                            UIManager.ShowFloatTips(LangDefined.GetText("已锁定,无法添加"), 1);
                            return;
                        }
                        //清空上一个选择
                        HotfixCurrencyLoopBaseItem lastItem = null;
                        if (_selectUidList.Count > 0) {
                            // The previous choice is the only uid in the list; when GetItem
                            // returns null, only the data is cleared.
                            lastItem = _svList.GetItem(_selectUidList[0]);
                        }
                        _selectUidList.Clear();
                        _gemSelectData.selectList.Clear();
                        if (lastItem != null) {
                            GemSelectItem lastSelectItem = lastItem.panel as GemSelectItem;
                            if (lastSelectItem != null) {
                                lastSelectItem.RefreshSelect();
                            }
                        }
                    } else {
                        // With a larger limit, a full selection rejects further picks instead of
                        // replacing one.
                        if (_gemSelectData.selectList.Count >= _gemSelectData.selectNum) {
                            UIManager.ShowFloatTips(LangDefined.GetText("选中数量已满足要求"), 1);
                            return;
                        }
                    }
                    // Repeats the lock check for the multi-choice path.
                    if (item.gemInfo.isLock) {
                        UIManager.ShowFloatTips(LangDefined.GetText("已锁定,无法添加"), 1);
                        return;
                    }
                    _selectUidList.Add(item.baseInfo.uid);
                    _gemSelectData.selectList.Add(item.gemInfo.def.id);
                    item.RefreshSelect();
                }
                _selectNumLabel.text = string.Format(LangDefined.GetText("当前选择:{0}/{1}"), _gemSelectData.selectList.Count, _gemSelectData.selectNum);
            }
        }

        public override void OnClose(GameObject button = null) {
        }

        public override void OnDestory() {
        }
        public override void OnDisable() {
            UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
            _tabBar.OnSelectChanged -= OnSelectChanged;
            // Reset so the next SetTabShow picks the first visible tab again.
            _tabBar.SelectIndex = -1;
            _svList.OnItemSelectEvent -= OnItemSelectEvent;
            App.Property.GemstoneManager.OnLockGemstone -= OnLockGemstone;
        }

        public override void OnEnable() {
            UIEventListener.Get(_selectButton).onClick += OnSelectClick;
            _tabBar.OnSelectChanged += OnSelectChanged;
            _svList.OnItemSelectEvent += OnItemSelectEvent;
            App.Property.GemstoneManager.OnLockGemstone += OnLockGemstone;
        }

        /// <summary>
        /// An itemId of 0 is ignored. The item's current lock state decides the branch, and because
        /// all copies share one GemSelectInfo, one flag change marks every cell of that gem before
        /// UpdateAllItem redraws them.
        /// </summary>
        private void OnLockGemstone(uint itemId) {
            if (itemId != 0) {
                var info = App.Property.ItemManager.GetItemInfo(itemId);
                if(info != null && info.IsLock()) {
                    bool isReload = false;
                    for (int i = 0; i < _svList.datasList.Count; i++) {
                        HotfixCurrencyLoopBaseInfo baseInfo = _svList.datasList[i];
                        if (baseInfo.hotfixExtendedDict != null && baseInfo.hotfixExtendedDict.TryGetValue("def", out object o)) {
                            GemSelectInfo def = o as GemSelectInfo;
                            if (def != null && def.def != null && def.def.id == itemId) {
                                def.isLock = true;
                                // Locked copies leave the selection by uid here and by id below,
                                // where every occurrence is removed.
                                _selectUidList.Remove(baseInfo.uid);
                                isReload = true;
                            }
                        }
                    }
                    _gemSelectData.selectList.RemoveAll(p => {
                        return p == itemId;
                    });
                    // The caller hears of the reduced selection only when the current list held
                    // the locked gem; the panel stays open.
                    if (isReload && _gemSelectData.OnConfirm != null) {
                        _gemSelectData.OnConfirm(_gemSelectData.selectList);
                    }
                }
                else {
                    //清除其他锁状态
                    for (int i = 0; i < _svList.datasList.Count; i++) {
                        HotfixCurrencyLoopBaseInfo baseInfo = _svList.datasList[i];
                        if (baseInfo.hotfixExtendedDict != null && baseInfo.hotfixExtendedDict.TryGetValue("def", out object o)) {
                            GemSelectInfo def = o as GemSelectInfo;
                            if (def != null && def.def != null && def.def.id == itemId) {
                                def.isLock = false;
                            }
                        }
                    }
                }
                _svList.UpdateAllItem();
            }
        }

        public override void Start() {
        }

        /// <summary>
        /// Tests by cell uid, so the answer depends on the numbering from the latest
        /// OnSelectChanged.
        /// </summary>
        public static bool IsSelect(uint uid) {
            return _selectUidList.Contains(uid);
        }
    }
}
