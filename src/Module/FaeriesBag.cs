/*
 * Lists the player's faeries, in one of three modes kept in _panelType. Bag shows owned items and
 * faeries and opens an info panel for a clicked entry. Exhibition shows every faerie definition,
 * greyed out when the player has not yet illustrated it. Decompose turns clicks into a
 * multi-selection held in the static selectList, which FaeriesBagItem reads to draw its highlight
 * and which the decompose button hands to the decompose panel. RefreshList rebuilds the rows of
 * the loop scroll view for the current mode. Add and remove pushes from FaeriesManager are merged
 * into a single refresh one frame later.
 */
using Qingame;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class FaeriesBag : IGameHotFixItemInterface
    {
        private ToggleButton _decomposeToggle;
        private GameObject _decomposeButton;
        private ToggleButton _exhibitionToggle;
        private UILabel _noLabel;
        /// <summary>
        /// Mode values for _panelType. Bag and Decompose share the owned-entry list, and Exhibition
        /// switches to the definition list.
        /// </summary>
        public static byte Bag = 1;
        public static byte Exhibition = 2;
        private HotfixCurrencyLoopScrollView _sv;
        public GameObject FaeriesBagItem;
        private byte _panelType;
        private Coroutine _refreshCoroutine;
        private ToggleButton _userdButton;
        /// <summary>
        /// Static, so FaeriesBagItem.RefreshUI can check membership. RefreshList clears it, which
        /// means any mode switch or refresh throws away the current decompose selection.
        /// </summary>
        public static List<FaeriesInfo> selectList = new List<FaeriesInfo>();
        public static byte Decompose = 3;
        public override void Awake()
        {
            _decomposeToggle = transform.Find("DecomposeToggle").GetComponent<ToggleButton>();
            _exhibitionToggle = transform.Find("ExhibitionToggle").GetComponent<ToggleButton>();
            _noLabel = transform.Find("NoLabel").GetComponent<UILabel>();
            _decomposeButton = transform.Find("DecomposeButton").gameObject;
            _userdButton = transform.Find("UsedButton").GetComponent<ToggleButton>();
        }

        /// <summary>
        /// Creates the scroll view only once. FaeriesBagItem must already point at the row
        /// template, because it is passed to ConfigScrollView. The Grid child's cell size and
        /// per-line count are used when present; otherwise the view falls back to 100 by 100 cells,
        /// 3 per line.
        /// </summary>
        private void InitSv()
        {
            if (_sv == null)
            {
                _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

                _sv.isImmediately = true;
                _sv.immediatelyNum = 12;

                UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
                if (grid != null)
                {
                    _sv.ConfigScrollView(FaeriesBagItem, ArrangeDirection.VERTICAL, grid.cellWidth,
                        grid.cellHeight, 0, grid.maxPerLine, false);
                }
                else
                {
                    _sv.ConfigScrollView(FaeriesBagItem, ArrangeDirection.VERTICAL, 100, 100, 0,
                        3, false);
                }

                // This subscription is made on creation. OnEnable removes the handler before
                // adding it again, so the handler never ends up attached twice.
                _sv.OnItemSelectEvent += OnItemSelectEvent;
            }
        }

        /// <summary>
        /// Resets the panel to Bag mode with both toggles shown and unselected and the decompose
        /// button hidden, then builds the list.
        /// </summary>
        public void Init()
        {
            _panelType = Bag;
            _decomposeToggle.selected = false;
            _exhibitionToggle.selected = false;
            _decomposeToggle.gameObject.SetActive(true);
            _exhibitionToggle.gameObject.SetActive(true);
            _decomposeButton.SetActive(false);
            // The "used" toggle mirrors the stored preference that decides whether equipped
            // faeries appear in the bag.
            _userdButton.selected = HotfixPlayerPrefsUtil.isBagShowFaeris;
            InitSv();
            RefreshList();
        }

        /// <summary>
        /// In Bag or Decompose mode it builds item rows first, then faerie rows. In Exhibition mode
        /// it builds rows from every definition. Each row carries its payload under the key
        /// "ItemInfo", "info" or "def", and FaeriesBagItem.Init reads those same keys. When
        /// isOnlyRefreshList is true, Exhibition mode is left as it is, apart from selectList being
        /// cleared.
        /// </summary>
        private void RefreshList(bool isOnlyRefreshList = false)
        {
            selectList.Clear();
            if (_panelType != Exhibition)
            {
                List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();

                //道具
                List<ItemInfo> itemList = ItemManager.list;
                for (int i = 0; i < itemList.Count; i++)
                {
                    ItemInfo item = itemList[i];
                    // Only items whose definition has this panelFlag value are shown as bag rows.
                    if ((byte)item.definition.panelFlag == 8)
                    {
                        HotfixCurrencyLoopBaseInfo rowInfo = new HotfixCurrencyLoopBaseInfo();
                        rowInfo.hotfixExtendedDict = new Dictionary<string, object>();
                        rowInfo.hotfixExtendedDict["ItemInfo"] = item;
                        baseInfos.Add(rowInfo);
                    }
                }

                List<FaeriesInfo> faeriesList = FaeriesManager.list;
                // When the preference is off, only faeries with heroUid 0 are kept. FindAll
                // returns a new list for that case.
                if (!HotfixPlayerPrefsUtil.isBagShowFaeris)
                {
                    faeriesList = faeriesList.FindAll(p => p.heroUid == 0);
                }

                faeriesList.Sort(FaeriesSort);
                for (int i = 0; i < faeriesList.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo rowInfo = new HotfixCurrencyLoopBaseInfo();
                    rowInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    rowInfo.hotfixExtendedDict["info"] = faeriesList[i];
                    baseInfos.Add(rowInfo);
                }


                // The no-entries label is shown only when the row list is empty. The used toggle
                // is shown only in the owned-entry modes.
                _sv.Init(baseInfos, -1, false);
                _noLabel.gameObject.SetActive(baseInfos.Count <= 0);
                _userdButton.gameObject.SetActive(true);
            }
            else
            {
                if (isOnlyRefreshList)
                {
                    return;
                }

                // The definition list is sorted in place, so its order follows DefSort after the
                // first Exhibition refresh.
                List<FaeriesDefinition> faeriesList = FaeriesDefined.GetInstance().list;
                faeriesList.Sort(DefSort);
                List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < faeriesList.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo rowInfo = new HotfixCurrencyLoopBaseInfo();
                    rowInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    rowInfo.hotfixExtendedDict["def"] = faeriesList[i];
                    baseInfos.Add(rowInfo);
                }


                _sv.Init(baseInfos, -1, false);
                _noLabel.gameObject.SetActive(baseInfos.Count <= 0);
                _userdButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Higher quality first, then higher id first. For example, quality 4 id 10 comes before
        /// quality 4 id 7, and both come before quality 3.
        /// </summary>
        private int DefSort(FaeriesDefinition x, FaeriesDefinition y)
        {
            if (y.quality > x.quality)
            {
                return 1;
            }

            if (y.quality < x.quality)
            {
                return -1;
            }

            if (y.id > x.id)
            {
                return 1;
            }

            if (y.id < x.id)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Comparator for owned faeries. Equipped ones (heroUid not 0) go first, then higher
        /// quality, higher phase and higher level, then lower faeriesId. For example, with x
        /// unequipped and y equipped it returns 1, which puts y first.
        /// </summary>
        private int FaeriesSort(FaeriesInfo x, FaeriesInfo y)
        {
            if (y.heroUid != 0 && x.heroUid == 0)
            {
                return 1;
            }

            if (y.heroUid == 0 && x.heroUid != 0)
            {
                return -1;
            }

            if (y.def.quality > x.def.quality)
            {
                return 1;
            }

            if (y.def.quality < x.def.quality)
            {
                return -1;
            }

            if (y.phase > x.phase)
            {
                return 1;
            }

            if (y.phase < x.phase)
            {
                return -1;
            }

            if (y.level > x.level)
            {
                return 1;
            }

            if (y.level < x.level)
            {
                return -1;
            }

            // Only this last key is ascending: faeriesId 5 sorts before 9 when everything else is
            // equal.
            if (y.faeriesId < x.faeriesId)
            {
                return 1;
            }

            if (y.faeriesId > x.faeriesId)
            {
                return -1;
            }

            return 0;
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Removes every handler added in OnEnable, and stops a pending delayed refresh so it
        /// cannot run on a disabled panel.
        /// </summary>
        public override void OnDisable()
        {
            if (_sv != null)
            {
                _sv.OnItemSelectEvent -= OnItemSelectEvent;
            }

            UIEventListener.Get(_decomposeToggle.gameObject).onClick -= OnDecomposeChangeClick;
            UIEventListener.Get(_exhibitionToggle.gameObject).onClick -= OnExhibitionChangeClick;
            UIEventListener.Get(_decomposeButton).onClick -= OnDecomposeClick;
            UIEventListener.Get(_userdButton.gameObject).onClick -= OnUsedClick;
            if (_refreshCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_refreshCoroutine);
                _refreshCoroutine = null;
            }

            FaeriesManager.OnAddPush -= OnAddPush;
            FaeriesManager.OnRemovePush -= OnRemovePush;
        }


        public override void OnEnable()
        {
            if (_sv != null)
            {
                _sv.OnItemSelectEvent -= OnItemSelectEvent;
                _sv.OnItemSelectEvent += OnItemSelectEvent;
            }

            UIEventListener.Get(_decomposeToggle.gameObject).onClick += OnDecomposeChangeClick;
            UIEventListener.Get(_exhibitionToggle.gameObject).onClick += OnExhibitionChangeClick;
            UIEventListener.Get(_decomposeButton).onClick += OnDecomposeClick;
            UIEventListener.Get(_userdButton.gameObject).onClick += OnUsedClick;
            FaeriesManager.OnAddPush += OnAddPush;
            FaeriesManager.OnRemovePush += OnRemovePush;
        }

        /// <summary>
        /// Flips the stored preference for showing equipped faeries and rebuilds the owned list.
        /// The toggle is hidden in Exhibition mode, so this normally runs in Bag or Decompose mode.
        /// </summary>
        private void OnUsedClick(GameObject go)
        {
            HotfixPlayerPrefsUtil.isBagShowFaeris = !HotfixPlayerPrefsUtil.isBagShowFaeris;
            _userdButton.selected = HotfixPlayerPrefsUtil.isBagShowFaeris;
            RefreshList(true);
        }

        private void OnAddPush(List<FaeriesInfo> obj)
        {
            TryDelayRefresh();
        }

        private void OnRemovePush(uint[] obj)
        {
            TryDelayRefresh();
        }

        /// <summary>
        /// Debounce: each push cancels the pending coroutine and starts a new one. Several add or
        /// remove pushes in the same frame therefore cause a single RefreshList on the next frame.
        /// </summary>
        private void TryDelayRefresh()
        {
            if (_refreshCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_refreshCoroutine);
                _refreshCoroutine = null;
            }

            _refreshCoroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
        }

        /// <summary>
        /// The yield of null waits one frame before rebuilding, using the default argument so the
        /// current mode's list is rebuilt in full.
        /// </summary>
        IEnumerator CoroutineInvoke()
        {
            yield return null;
            RefreshList();
        }

        /// <summary>
        /// Acts only in Decompose mode. It passes the shared selectList itself to the decompose
        /// panel, or shows a tip when nothing is selected.
        /// </summary>
        private void OnDecomposeClick(GameObject go)
        {
            if (_panelType == Decompose)
            {
                if (selectList.Count > 0)
                {
                    UIManager.ShowModule(HotfixUIModuleName.FaeriesDecomposePanel, selectList);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先选择需要分解的仙灵"));
                }
            }
        }

        /// <summary>
        /// Exhibition and Decompose are kept mutually exclusive by hiding the decompose toggle
        /// while Exhibition is on. Turning Exhibition off returns to Bag, and the list is always
        /// rebuilt.
        /// </summary>
        private void OnExhibitionChangeClick(GameObject go)
        {
            _decomposeButton.SetActive(false);
            _exhibitionToggle.selected = !_exhibitionToggle.selected;
            if (_exhibitionToggle.selected)
            {
                _panelType = Exhibition;
                _decomposeToggle.gameObject.SetActive(false);
            }
            else
            {
                _panelType = Bag;
                _decomposeToggle.gameObject.SetActive(true);
            }

            RefreshList(false);
        }

        /// <summary>
        /// Mirrors the Exhibition toggle: Decompose hides the Exhibition toggle and shows the
        /// decompose button, and turning it off returns to Bag.
        /// </summary>
        private void OnDecomposeChangeClick(GameObject go)
        {
            _decomposeToggle.selected = !_decomposeToggle.selected;
            if (_decomposeToggle.selected)
            {
                _panelType = Decompose;
                _exhibitionToggle.gameObject.SetActive(false);
                _decomposeButton.SetActive(true);
            }
            else
            {
                _panelType = Bag;
                _exhibitionToggle.gameObject.SetActive(true);
                _decomposeButton.SetActive(false);
            }

            RefreshList(false);
        }

        /// <summary>
        /// Clicks are routed by mode. Bag opens the info panel for a faerie or an item, and
        /// Exhibition opens it for a definition. In Decompose mode, item rows are ignored and only
        /// faerie rows take part in selection.
        /// </summary>
        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null)
            {
                if (item.panel is FaeriesBagItem)
                {
                    FaeriesBagItem faeriesBagItem = item.panel as FaeriesBagItem;
                    if (_panelType == Bag)
                    {
                        if (faeriesBagItem.faeriesInfo != null)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.FaeriesInfoPanel, faeriesBagItem.faeriesInfo);
                        }
                        else if (faeriesBagItem.itemInfo != null)
                        {
                            UIManager.ShowModule("BagInformationPanel", faeriesBagItem.itemInfo);
                        }
                    }
                    else if (_panelType == Exhibition)
                    {
                        if (faeriesBagItem.faeriesDef != null)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.FaeriesInfoPanel, faeriesBagItem.faeriesDef);
                        }
                    }
                    else if (_panelType == Decompose)
                    {
                        // Locked or equipped faeries are refused with a tip before the selection
                        // is touched, so selectList only ever holds faeries that are unlocked and
                        // unequipped.
                        if (faeriesBagItem.faeriesInfo != null)
                        {
                            if (faeriesBagItem.faeriesInfo.isLock)
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("已锁定无法分解"));
                                return;
                            }

                            if (faeriesBagItem.faeriesInfo.heroUid != 0)
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("已装备无法分解"));
                                return;
                            }

                            // Clicking a selected faerie again removes it, so each faerie appears
                            // in selectList at most once.
                            if (selectList.Contains(faeriesBagItem.faeriesInfo))
                            {
                                selectList.Remove(faeriesBagItem.faeriesInfo);
                                faeriesBagItem.SetSelect(false);
                            }
                            else
                            {
                                selectList.Add(faeriesBagItem.faeriesInfo);
                                faeriesBagItem.SetSelect(true);
                            }
                        }
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}
