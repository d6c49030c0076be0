/*
 * Drives a shop window made of three parts: a tab bar of shop groups (grocery, exchange, activity
 * and, at index 3, invitation), a scrolling list of shop entries that can be folded into groups,
 * and two content panels, one for ordinary shop types and one for activity shops. Init picks a tab
 * and a target shop type from its argument and stores the type in _subType. The tab change runs
 * OnSelectChanged, which rebuilds showTabList with CalaShowTab or CalaShowActiivty; RefreshShopTab
 * then lays out the list items and shows the entry matching _subType through SelectItem. Batch
 * buying is offered only for the Common shop type; its mode, selection and change event are static
 * fields shared with other classes, and the chosen shop ids are saved locally. Handlers attached
 * in OnEnable are detached in OnDisable, and both rely on the objects Awake looks up.
 */
using System;
using System.Collections.Generic;
using hot;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.Property;
using Dalnoro.App.Shop;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HotfixShopNewPanelGroup: IGameHotFixItemInterface
    {
        /// <summary>
        /// List entry views, reused by position across rebuilds. The list only grows; entries past
        /// the count used in a pass are hidden rather than destroyed.
        /// </summary>
        private List<ShopNew2TypeItem> _itemList = new List<ShopNew2TypeItem>();
        /// <summary>
        /// Flat, ordered description of the list for the current tab. A fold header has neither def
        /// nor info, an ungrouped entry has foldGroup 0, and a child carries its fold group and is
        /// shown only while that fold is open.
        /// </summary>
        private List<ShopTypeBarInfo> showTabList = new List<ShopTypeBarInfo>();
        /// <summary>
        /// Activities from ActivityManager, grouped by their shop type. RefreshActivityList
        /// rebuilds it on each Init, and it is read whenever an activity entry is listed, selected
        /// or described.
        /// </summary>
        private Dictionary<ShopType, List<Dalnoro.App.Activity.ActivityInfo>> _activityShopDict
                = new Dictionary<ShopType, List<Dalnoro.App.Activity.ActivityInfo>>();
        /// <summary>
        /// Open state for each fold group; a missing key means closed. Nothing in this class clears
        /// it, so fold states carry over between Init calls.
        /// </summary>
        private Dictionary<uint, bool> _foldGroupTypeDic = new Dictionary<uint, bool>();
        /// <summary>
        /// Cap on how many title item ids GetTitleItemIds passes to the resource bar for an
        /// activity shop.
        /// </summary>
        public static int TabResMax = 4;
        /// <summary>
        /// Static batch-buy state, shared by every instance and by other classes: the isBatchMode
        /// flag, the chosen ShopInfo entries in BatchSelect, and this event, which is raised when
        /// batch mode is entered, cancelled or completed.
        /// </summary>
        public static Action OnBatchBuyModelChange;
        public static bool isBatchMode = false;
        public static List<ShopInfo> BatchSelect = new List<ShopInfo>();
        private GameObject _closeButton;
        private UIScrollView _typeSv;
        private UIGrid _typeGrid;
        private UIScrollView _subSv;
        private UIGrid _subGrid;
        private GameObject ShopNewTypeItem;
        private GameObject ShopNewLine;
        private TabBar _typeBar;
        private GameObject _resBar;
        private GameObject _textButton;

        private ShopNewSubPanel _shopNewSubPanel;
        private ShopNewActivityPanel _shopNewActivityPanel;
        /// <summary>
        /// Byte value of the shop type to show or currently shown. Init sets it before a tab is
        /// chosen and SelectItem updates it, and the list building matches entries against it.
        /// </summary>
        private byte _subType;
        private PrefabMount _prefabMount;
        /// <summary>
        /// Entry whose shop is currently shown. OnItemClick ignores clicks on it, and it is reset
        /// to null on every tab change and on disable.
        /// </summary>
        private ShopNew2TypeItem _selectItem;
        private UIDynamicLoader _bgDynamic;

        public override void Awake()
        {
            _closeButton = transform.Find("Title/CloseButton").gameObject;
            _prefabMount = transform.GetComponent<PrefabMount>();
            ShopNewTypeItem = _prefabMount.GetGameObject("ShopNew2TypeItem");
            ShopNewLine = _prefabMount.GetGameObject("ShopNewLine");
            _typeSv = transform.Find("ShopTypeScrollView").GetComponent<UIScrollView>();
            _typeGrid = _typeSv.transform.Find("Grid").GetComponent<UIGrid>();
            _typeBar = _typeGrid.transform.AddComponent<TabBar>();
            _typeBar.Initialize();
            _subSv = transform.Find("SubScrollView").GetComponent<UIScrollView>();
            _subGrid = _subSv.transform.Find("Grid").GetComponent<UIGrid>();
            UIUtil.UpdatePanelOrder(_subSv.GetComponent<UIPanel>(), 3);
            var tra = transform.Find("PanelContainner/ShopNewShowPanel");
            tra.gameObject.SetActive(false);
            _shopNewSubPanel = tra.AddComponent<ShopNewSubPanel>();
            _shopNewSubPanel.ShopNewItem = _prefabMount.GetGameObject("ShopNewItem");
            _shopNewSubPanel.ShopNewLine = ShopNewLine;
            tra = transform.Find("PanelContainner/ShopNewActivityPanel");
            tra.gameObject.SetActive(false);
            _shopNewActivityPanel = tra.AddComponent<ShopNewActivityPanel>();
            _shopNewActivityPanel.ShopNewActivityItem = _prefabMount.GetGameObject("ShopNewActivityItem");
            _shopNewActivityPanel.ShopNewLine = ShopNewLine;
            _bgDynamic = transform.AddComponent<UIDynamicLoader>();
            _textButton = transform.Find("TextButton").gameObject;
            _resBar = transform.Find("ResBar").gameObject;

            _cancelChooseBtn = transform.Find("CancelBatchBuyBtn").gameObject;
            _batchChooseBtn    = transform.Find("BatchBuyBtn").gameObject;
            _batchChooseLabel = transform.Find("BatchBuyBtn/_btnLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Shows the shared resources tool bar under _resBar for the given item ids. Every
        /// selection calls this again with the ids that belong to the newly shown shop.
        /// </summary>
        private void AddBar(params uint[] ids)
        {
            List<ResourcesBarItemInfo> infoList = ComponentUtil.CreateResourceBar(ids);
            ResourcesToolBarInfo info = new ResourcesToolBarInfo();
            info.parent = _resBar;
            info.infoList = infoList;
            UIManager.ShowWidget("ResourcesToolBar", "ShopNewPanelResourcesToolBar", info);
        }

        /// <summary>
        /// Accepts a tab index as int, a shop type as byte or ShopType, or a string holding a shop
        /// type number. Strings and the Invitation type take the first branch, which can land on
        /// the invitation tab; every other value takes the second branch.
        /// </summary>
        public void Init(object obj, bool isResume)
        {
            isBatchMode = false;
            bool isStr = obj is string;
            int index = 0;
            // Short-circuit order matters here: (byte)obj is evaluated only when obj is a byte or
            // ShopType and not a string, so the cast never meets a string.
            if ((obj is byte || obj is ShopType || isStr) && (isStr || (byte)obj == HotfixShopType.Invitation))
            {
                _bgDynamic.Init("Dynamic/Bg", DynamicBgFixedId.Shop);
                RefreshActivityList();
                byte subType = 0;
                if (obj is int)
                {
                    index = (int)obj;
                }
                else if ((obj is byte || obj is ShopType || isStr))
                {
                    if (obj is byte || obj is ShopType)
                    {
                        subType = (byte)obj;
                    }
                    else if (isStr)
                    {
                        // Convert.ToByte parses the string as a decimal number; text that is not a
                        // number from 0 to 255 throws.
                        subType = Convert.ToByte(obj);
                    }
                    // Types below GiftShop are ordinary shops whose tab comes from isOrdinary. The
                    // value 3 maps straight to tab 3, and other values are 1-based and shift down,
                    // so isOrdinary 2 gives tab 1. Types from GiftShop up go to the activity tab.
                    if (subType < (byte)ShopType.GiftShop)
                    {
                        var def = ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)subType);
                        if (def != null)
                        {
                            //特殊处理邀请礼包的类型
                            if ((byte)def.isOrdinary == 3)
                            {
                                index = (byte)def.isOrdinary;
                            }
                            else
                            {
                                index = (byte)def.isOrdinary - 1;
                            }
                        }
                    }
                    else
                    {
                        if (_activityShopDict != null && _activityShopDict.Count > 0)
                        {
                            index = ShopNewFlag.Activity;
                        }
                        else
                        {
                            //没有活动默认到特殊钻石
                            index = 0;
                            // With no activity running, fall back to tab 0 and sub type 1. This
                            // local subType is copied to _subType before the tab is selected.
                            subType = 1;
                        }
                    }
                }
                // Clamps negative results to tab 0; for example, isOrdinary 0 would otherwise give
                // tab -1.
                if (index < 0)
                {
                    index = 0;
                }
                // _subType is stored before the tab is chosen because the list building reached
                // through OnSelectChanged matches entries against it.
                _subType = subType;
                _typeBar.SelectIndex = index;
                return;
            }
            // Second branch: the same setup as the first, but an int selects the tab directly, and
            // there is no fallback when no activity is running.
            _bgDynamic.Init("Dynamic/Bg", DynamicBgFixedId.Shop);
            RefreshActivityList();
            _subType = 0;
            if (obj is int)
            {
                index = (int)obj;
            }
            else if (obj is byte || obj is ShopType)
            {
                _subType = (byte)obj;
                if (_subType < (byte)ShopType.GiftShop)
                {
                    var def = ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)_subType);
                    if (def != null)
                    {
                        // Here isOrdinary is always treated as 1-based, so 1 gives tab 0; unlike
                        // the first branch, 3 gets no special case.
                        index = ((byte)def.isOrdinary) - 1;
                    }
                }
                else
                {
                    // Shop types from GiftShop up always select the activity tab in this branch.
                    index = ShopNewFlag.Activity;
                }
            }

            if (index < 0)
            {
                index = 0;
            }

            _typeBar.SelectIndex = index;
        }

        /// <summary>
        /// Rebuilds _activityShopDict from the current activity list and shows the activity tab
        /// only when at least one activity exists. It runs on each Init before a tab is selected,
        /// because the activity list and the entry selection read the dictionary.
        /// </summary>
        private void RefreshActivityList()
        {
            _activityShopDict.Clear();
            List<ActivityInfo> activityList = GetActivityList();
            GameObject activityTar = _typeBar.GetTabTarget(ShopNewFlag.Activity);
            if (activityList == null || activityList.Count <= 0)
            {
                activityTar.SetActive(false);
            }
            else
            {
                activityTar.SetActive(true);
                for (int i = 0, len = activityList.Count; i < len; i++)
                {
                    ActivityInfo info  = activityList[i];
                    List<ActivityInfo> listValue = null;
                    // Activities sharing a shop type end up in one list in arrival order; later
                    // code mostly reads the first one.
                    if (!_activityShopDict.TryGetValue(info.definition.shopType, out listValue))
                    {
                        listValue = new List<ActivityInfo>();
                        _activityShopDict[info.definition.shopType] = listValue;
                    }
                    listValue.Add(info);
                }
            }
            // When VersionManager.isCloseVip is set, the tab at index 3 is hidden. The grid is
            // repositioned afterwards so it lays out again after tabs are shown or hidden.
            if (VersionManager.isCloseVip)
            {
                GameObject vipObj = _typeBar.GetTabTarget(3);
                if (vipObj != null)
                {
                    vipObj.SetActive(false);
                }
            }
            _typeGrid.Reposition();
        }

        private bool OnSelectChanging(int index)
        {
            // Every tab change is allowed.
            return true;
        }

        /// <summary>
        /// Returns the list item at a position, creating one from the ShopNew2TypeItem template
        /// when the position is past the end. Creation works only for an index equal to the current
        /// count, which holds because RefreshShopTab asks for positions 0, 1, 2 and so on in order.
        /// New items get OnItemClick here; existing items get it again in OnEnable after OnDisable
        /// removed it.
        /// </summary>
        public ShopNew2TypeItem GetTabItem(int index)
        {
            if (index >= _itemList.Count)
            {
                var itemObj = NGUITools.AddChild(_subGrid.gameObject,this.ShopNewTypeItem);
                var hotfixItem = itemObj.GetOrAddHComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(ShopNew2TypeItem).Name);
                _itemList.Add(hotfixItem.panel as ShopNew2TypeItem);
                UIEventListener.Get(_itemList[index].gameObject).onClick += OnItemClick;
                return hotfixItem.panel as ShopNew2TypeItem;
            }
            return _itemList[index];
        }

        ///true -> 展开 false -> 收起 
        public bool IsFoldIsOpen(uint foldGroup)
        {
            // Groups that were never set count as closed.
            return _foldGroupTypeDic.ContainsKey(foldGroup) && _foldGroupTypeDic[foldGroup];
        }
        ///true -> 展开 false -> 收起 
        public void SetFoldIsOpen(uint foldGroup,bool IsOpen)
        {
            _foldGroupTypeDic[foldGroup] = IsOpen;
        }

        /// <summary>
        /// Rebuilds the entry list for the chosen tab. Index 3 shows the invitation group, the
        /// Grocery and Exchange flags show ordinary shop definitions, and the Activity flag shows
        /// activity shops. _selectItem is cleared first so RefreshShopTab chooses anew: the entry
        /// matching _subType, or else the first selectable one. Any other index, such as -1,
        /// rebuilds nothing.
        /// </summary>
        private void OnSelectChanged(int index)
        {
            if (index == 3)
            {
                _selectItem = null;
                ShopGroupType groupType = ShopGroupType.InvitationShop;
                var defList = GetDefList(groupType);
                CalaShowTab(defList);
                RefreshShopTab(groupType,true);
                return;
            }
            else
            {
                _selectItem = null;
                if (index == ShopNewFlag.Grocery || index == ShopNewFlag.Exchange)
                {
                    ShopGroupType groupType = (index == ShopNewFlag.Grocery ? ShopGroupType.GrocyShop : ShopGroupType.ExchangeShop);
                    var defList = GetDefList(groupType);
                    CalaShowTab(defList);
                    RefreshShopTab(groupType,true);
                }
                else if (index == ShopNewFlag.Activity)
                {
                    CalaShowActiivty();
                    RefreshShopTab(ShopGroupType.ActivityShop,true);
                }
            }
            if (_selectItem != null)
            {
                SelectItem(_selectItem);
            }
        }

        /// <summary>
        /// Fetches the shop definitions of a group. It drops OtherWorld shops when
        /// OtherWorldManager reports that shop as not shown, and drops ThreeThrone shops when
        /// HotChannelManager.IsHideSkin is set. RemoveAll works on the list that ShopDefined
        /// returned.
        /// </summary>
        private static List<ShopTypeDefinition> GetDefList(ShopGroupType type)
        {
            List<ShopTypeDefinition> list = ShopDefined.GetInstance().GetShopTypeDefList(type);
            if (!OtherWorldManager.IsShowShop())
            {
                list.RemoveAll(p => (byte)p.type == HotfixShopType.OtherWorld);
            }
            if (HotChannelManager.IsHideSkin)
            {
                list.RemoveAll(p => (byte)p.type == HotfixShopType.ThreeThrone);
            }
            return list;
        }

        /// <summary>
        /// Same filtering for activities: when IsHideSkin is set, activities whose shop type byte
        /// is 102 are removed.
        /// </summary>
        private static List<ActivityInfo> GetActivityList()
        {
            List<ActivityInfo> list = ActivityManager.GetShopList();
            if (HotChannelManager.IsHideSkin)
            {
                list.RemoveAll(p => (byte)p.definition.shopType == 102);
            }
            return list;
        }

        /// <summary>
        /// Lays out list items from showTabList, reusing items by position. Fold headers and
        /// entries with foldGroup 0 are always shown; children are shown only while their fold is
        /// open. An entry becomes _selectItem if its shop type equals _subType or if nothing is
        /// selected yet, so the first selectable entry is the default and a later match replaces
        /// it. realI records the 1-based position of the chosen entry for scrolling.
        /// </summary>
        private void RefreshShopTab(ShopGroupType type,bool refreshSv = false)
        {
            int index = 0;
            int realI = index;
            for (int i = 0; i < showTabList.Count; i++)
            {
                ShopTypeBarInfo info = showTabList[i];
                // Fold header: it is initialised with sub type 0 and typeParent, and Select
                // receives the fold's open state rather than a selection.
                if (info.def == null && info.info == null)
                {
                    var item = GetTabItem(index++);
                    item.gameObject.SetActive(true);
                    item.Init((byte)type, 0, info.foldName, ShopNew2TypeItem.typeParent, info.foldGroup);
                    item.Select(IsFoldIsOpen(info.foldGroup));
                }
                else if (info.foldGroup == 0)
                {
                    var item = GetTabItem(index++);
                    item.gameObject.SetActive(true);
                    if (info.info != null)
                    {
                        item.InitActivity((byte)info.info.definition.shopType, info.foldName,
                            ShopNew2TypeItem.typeNomal, 0, 0);
                        if ((byte)info.info.definition.shopType == _subType || _selectItem == null)
                        {
                            _selectItem = item;
                            realI = index;
                        }
                    }
                    else
                    {
                        item.Init((byte)type, (byte)info.def.type, info.def.name, ShopNew2TypeItem.typeNomal, 0);
                        if ((byte)info.def.type == _subType || _selectItem == null)
                        {
                            _selectItem = item;
                            realI = index;
                        }
                    }
                }
                else if (IsFoldIsOpen(info.foldGroup))
                {
                    var item = GetTabItem(index++);
                    item.gameObject.SetActive(true);
                    if (info.info != null)
                    {
                        item.InitActivity((byte)info.info.definition.shopType, info.foldName,
                            ShopNew2TypeItem.typeChild, info.foldGroup, info.type);
                        if ((byte)info.info.definition.shopType == _subType || _selectItem == null)
                        {
                            _selectItem = item;
                            realI = index;
                        }
                    }
                    else
                    {
                        if ((byte)info.def.type == _subType || _selectItem == null)
                        {
                            _selectItem = item;
                            realI = index;
                        }
                        item.Init((byte)type, (byte)info.def.type, info.def.name, ShopNew2TypeItem.typeChild,
                            info.foldGroup);
                    }
                }
            }
            // Items beyond those used in this pass are hidden, not removed, so GetTabItem can
            // reuse them later.
            for (int i = index; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            _subGrid.Reposition();
            if (_selectItem != null)
            {
                SelectItem(_selectItem);
            }

            // Scrolls so the chosen entry is visible. With rows = panel height / cell height,
            // nothing moves unless realI exceeds rows; otherwise the view moves up by j - 1 cells.
            // Example: height 400 and cell 80 give 5 rows; realI 8 gives i = 4 and j = min(8, 4) =
            // 4, so the view moves 3 cells and entry 8 sits on the last visible row.
            if (refreshSv)
            {
                _subSv.ResetPosition();
                if (realI - _subSv.panel.height / _subGrid.cellHeight > 0)
                {
                    int i = Mathf.FloorToInt(realI - _subSv.panel.height / _subGrid.cellHeight) + 1;
                    int j = realI;
                    if (j > i)
                    {
                        j = i;
                    }
                    _subSv.MoveRelative(_subGrid.cellHeight * Vector3.up * (j - 1));
                }
            }
        }

        /// <summary>
        /// Builds showTabList for the activity tab from the first activity of each shop type in
        /// _activityShopDict, in dictionary enumeration order. A GiftShop activity becomes a fold
        /// header keyed by the activity id, plus one child for each distinct payType among its
        /// child definitions. Any other activity becomes a single entry with no fold group set.
        /// </summary>
        private void CalaShowActiivty()
        {
            showTabList.Clear();
            bool hadFirst = false;
            var enumerator = _activityShopDict.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var i = enumerator.Current;
                if (i.Value.Count > 0)
                {
                    var info = i.Value[0];
                    //拆分子类型
                    if (info.definition.shopType == ShopType.GiftShop)
                    {
                        ShopTypeBarInfo bar = new ShopTypeBarInfo();
                        bar.foldGroup = info.id;
                        bar.foldName = info.definition.name;
                        showTabList.Add(bar);
                        // A gift fold is opened automatically only when it comes before every
                        // other entry, because non-gift entries also set hadFirst.
                        if (!hadFirst)
                        {
                            SetFoldIsOpen(bar.foldGroup,true);
                        }
                        hadFirst = true;
                        //有多少商店类型就创建多少个
                        List<byte> subTypeList = new List<byte>();
                        // Duplicate pay types collapse and first-seen order is kept; for example,
                        // child pay types 1, 2, 1 yield two children.
                        for (int j = 0; j < info.definition.childList.Count; j++)
                        {
                            ActivityShopDefinition activi = info.definition.childList[j] as ActivityShopDefinition;
                            if (!subTypeList.Contains(activi.payType))
                            {
                                subTypeList.Add(activi.payType);
                            }
                        }
                        for (int j = 0; j < subTypeList.Count; j++)
                        {
                            //外网隐藏  SKIN 入口
                            if (subTypeList[j] == ActivityPayStorePanel.PayTypeSkin && HotChannelManager.IsHideSkin)
                            {
                                continue;
                            }
                            bar = new ShopTypeBarInfo();
                            bar.info = info;
                            bar.type = subTypeList[j];
                            bar.foldName = ActivityPayStorePanel.GetName(bar.type);
                            bar.foldGroup = info.id;
                            showTabList.Add(bar);
                        }
                    }
                    else
                    {
                        hadFirst = true;
                        ShopTypeBarInfo typeInfo = new ShopTypeBarInfo();
                        typeInfo.foldName = info.definition.name;
                        typeInfo.info = info;
                        showTabList.Add(typeInfo);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Builds showTabList for an ordinary group. Definitions without a fold group become
        /// entries in list order. For a fold group, the first member met adds a header followed at
        /// once by every member of that group from that point on, so members gather under the
        /// header even when the list interleaves them: A(0), B(5), C(0), D(5) becomes A, header 5,
        /// B, D, C. Later members find the header and add nothing.
        /// </summary>
        private void CalaShowTab(List<ShopTypeDefinition> list)
        {
            showTabList.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                var def = list[i];
                if (def.GetFoldGroup() == 0)
                {
                    ShopTypeBarInfo bar = new ShopTypeBarInfo();
                    bar.def = def;
                    showTabList.Add(bar);
                }
                else
                {
                    uint foldGroup = def.GetFoldGroup();
                    // The fold that holds the shop type in _subType is opened, so that entry is
                    // visible and can be selected.
                    if ((byte)list[i].type == _subType)
                    {
                        SetFoldIsOpen(foldGroup,true);
                    }
                    ShopTypeBarInfo currBar = showTabList.Find(p => p.foldGroup == foldGroup);
                    if (currBar == null)
                    {
                        currBar = new ShopTypeBarInfo();
                        currBar.foldGroup = foldGroup;
                        currBar.foldName = def.GetFoldGroupName();
                        showTabList.Add(currBar);
                        //添加后续的子类型
                        for (int j = i; j < list.Count; j++)
                        {
                            var child = list[j];
                            if (child.GetFoldGroup() == foldGroup)
                            {
                                ShopTypeBarInfo childBar = new ShopTypeBarInfo();
                                childBar.def = child;
                                childBar.foldGroup = foldGroup;
                                showTabList.Add(childBar);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clicks on the item that is already selected are ignored. Normal and child entries are
        /// selected. A fold header toggles its fold and lays the list out again without resetting
        /// the scroll; _selectItem is kept, so only an entry matching _subType can replace it.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem != null)
            {
                ShopNew2TypeItem item = hotfixItem.panel as ShopNew2TypeItem;
                if (item != null && item != _selectItem)
                {
                    if (item._showFoldType == ShopNew2TypeItem.typeNomal || item._showFoldType == ShopNew2TypeItem.typeChild)
                    {
                        SelectItem(item);
                    }
                    else
                    {
                        bool isOpen = IsFoldIsOpen(item._foldGroup);
                        SetFoldIsOpen(item._foldGroup,!isOpen);
                        RefreshShopTab(item._groupType, false);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the shop behind an entry. It records the entry's type in _subType, updates the
        /// batch buttons, moves the highlight from the previous entry, activates exactly one of the
        /// two content panels and refreshes the resource bar. ItemLabel is hidden for every entry
        /// and shown again only for invitation shops. For an activity type with no list in the
        /// dictionary, only _subType and the batch buttons change.
        /// </summary>
        private void SelectItem(ShopNew2TypeItem item)
        {
            var label = transform.Find("ItemLabel");
            if (label != null)
            {
                label.gameObject.SetActive(false);
            }
            var currSub = item._type;
            _subType = currSub;
            RefreshBatchBtnType(currSub);
            if (item._groupType == ShopGroupType.InvitationShop)
            {
                if (_selectItem != null)
                {
                    _selectItem.Select(false);
                }
                _selectItem = item;
                item.Select(true);
                _shopNewActivityPanel.gameObject.SetActive(false);
                _shopNewSubPanel.gameObject.SetActive(true);
                _shopNewSubPanel.Init((ShopType)item._type);
                var shopTypeDef = ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)item._type);
                if (shopTypeDef != null)
                {
                    AddBar(shopTypeDef.iconId);
                }
                if (label != null)
                {
                    label.gameObject.SetActive(true);
                    UILabel namelabel = label.GetComponent<UILabel>();

                    DateTime now = TimeManager.GetServerLocalDateTime();
                    TimeSpan ts = now - new DateTime(
                        InvitationManager.refreshTime.Year,
                        InvitationManager.refreshTime.Month,
                        InvitationManager.refreshTime.Day);
                    DateTime endt = new DateTime(now.Year, now.Month, now.Day);
                    int remain = 30 - (int)ts.TotalDays % 30;
                    endt = endt.AddDays(remain);
                    namelabel.text = LangDefined.GetText("积分在每年1月1日0时清零");
                }
            }
            else if (item._groupType == ShopGroupType.GrocyShop || item._groupType == ShopGroupType.ExchangeShop)
            {
                if (_selectItem != null)
                {
                    _selectItem.Select(false);
                }
                _selectItem = item;
                item.Select(true);
                _shopNewActivityPanel.gameObject.SetActive(false);
                _shopNewSubPanel.gameObject.SetActive(true);
                _shopNewSubPanel.Init((ShopType)item._type);
                ShopTypeDefinition shopTypeDef = ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)item._type);
                if (shopTypeDef != null)
                {
                    AddBar(shopTypeDef.iconId);
                }
            }
            else if (item._groupType == ShopGroupType.ActivityShop)
            {
                List<ActivityInfo> list = null;
                if (_activityShopDict.TryGetValue((ShopType)item._type,out list))
                {
                    if (_selectItem != null)
                    {
                        _selectItem.Select(false);
                    }
                    _selectItem = item;
                    item.Select(true);
                    _shopNewSubPanel.gameObject.SetActive(false);
                    _shopNewActivityPanel.gameObject.SetActive(true);
                    // Set before Init, so the value is already in place when the activity panel is
                    // initialised.
                    HotShopNewActivityPanel.subType = item._subType;
                    _shopNewActivityPanel.Init(list);
                    // The resource bar shows at most TabResMax title items, gathered across all
                    // activities of this shop type.
                    List<uint> titleIds = GetTitleItemIds(list);
                    AddBar(titleIds.ToArray());
                }
            }
        }

        /// <summary>
        /// Batch buying is offered only in the Common shop. There, the cancel button appears only
        /// in batch mode, and the batch button's text switches between the buy text and the select
        /// text. Any other shop type ends batch mode and hides both buttons, without raising
        /// OnBatchBuyModelChange.
        /// </summary>
        private void RefreshBatchBtnType(byte subType)
        {
            //只有普通商店有批量购买
            if (subType == (byte)ShopType.Common)
            {
                _batchChooseBtn.gameObject.SetActive(true);
                if (isBatchMode)
                {
                    _cancelChooseBtn.gameObject.SetActive(true);
                    _batchChooseLabel.text = Dalnoro.Defined.LangDefined.GetText("批量购买");
                }
                else
                {
                    _batchChooseLabel.text = Dalnoro.Defined.LangDefined.GetText("批量选择");
                    _cancelChooseBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                isBatchMode = false;
                _batchChooseBtn.gameObject.SetActive(false);
                _cancelChooseBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Collects title item ids from the activities in order and stops once TabResMax is
        /// reached; activities with a null array are skipped. Example: two activities with three
        /// ids each give the three ids of the first and the first id of the second, four in all.
        /// </summary>
        private static List<uint> GetTitleItemIds(List<ActivityInfo> listValue)
        {
            List<uint> list = new List<uint>();
            for (int i = 0; i < listValue.Count; i++)
            {
                var many = listValue[i];
                if (many.definition.titleItemId != null)
                {
                    for (int j = 0; j < many.definition.titleItemId.Length; j++)
                    {
                        list.Add(many.definition.titleItemId[j]);
                        if (list.Count >= TabResMax)
                        {
                            return list;
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Opens DesPanel with a name and a description. Invitation, grocery and exchange entries
        /// use their shop type definition; activity entries use the first activity of their type.
        /// Nothing opens when no entry is selected or no definition or activity is found.
        /// </summary>
        private void OnTextClick(GameObject go)

        {
            if (_selectItem != null && _selectItem._groupType == ShopGroupType.InvitationShop)
            {
                ShopTypeDefinition def = ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)_selectItem._type);
                if (def != null)
                {
                    UIManager.ShowModule("DesPanel", new string[] { def.name, def.des });
                }
            }
            else if (_selectItem != null)
            {
                if (_selectItem._groupType == ShopGroupType.GrocyShop ||
                    _selectItem._groupType == ShopGroupType.ExchangeShop)
                {
                    ShopTypeDefinition def =
                        ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)_selectItem._type);
                    if (def != null)
                    {
                        UIManager.ShowModule("DesPanel", new string[] { def.name, def.des });
                    }
                }
                else if (_selectItem._groupType == ShopGroupType.ActivityShop)
                {
                    List<ActivityInfo> list = null;
                    if (_activityShopDict.TryGetValue((ShopType)_selectItem._type, out list) && list.Count > 0)
                    {
                        ActivityInfo info = list[0];
                        UIManager.ShowModule("DesPanel",
                            new string[] {info.definition.name, info.definition.des});
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to the buttons, the shop purchase events and the tab bar events. Each
        /// subscription has a matching removal in OnDisable, which matters for the static
        /// ShopManager and HotShopManager events, since they would otherwise keep a reference to
        /// this instance.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_textButton).onClick += OnTextClick;
            UIEventListener.Get(_closeButton).onClick += this.OnClickClose;
            UIEventListener.Get(_batchChooseBtn).onClick += this.OnClickBatchChooseBtn;
            UIEventListener.Get(_cancelChooseBtn).onClick += this.OnClickCancelBatchChooseBtn;
            ShopManager.OnBuyComplete += OnBuyComplete;
            HotShopManager.OnBuyBatchComplete += OnBatchBuyComplete;
            _typeBar.OnSelectChanged += OnSelectChanged;
            _typeBar.OnSelectChanging += OnSelectChanging;

            ///监听tabItem
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        private void OnBuyComplete(ShopInfo info, int arg2)
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_textButton).onClick -= OnTextClick;
            UIEventListener.Get(_closeButton).onClick -= this.OnClickClose;
            UIEventListener.Get(_batchChooseBtn).onClick -= this.OnClickBatchChooseBtn;
            UIEventListener.Get(_cancelChooseBtn).onClick -= this.OnClickCancelBatchChooseBtn;
            ShopManager.OnBuyComplete -= OnBuyComplete;
            HotShopManager.OnBuyBatchComplete -= OnBatchBuyComplete;
            _typeBar.OnSelectChanged -= OnSelectChanged;
            _typeBar.OnSelectChanging -= OnSelectChanging;
            // Resets the tab bar to index -1 and _selectItem to null, so nothing stays selected
            // while the panel is disabled; Init itself never assigns a negative index.
            _typeBar.SelectIndex = -1;

            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }

            _selectItem = null;
        }

        /// <summary>
        /// Rebuilds BatchSelect from the saved shop ids, keeping only ids found in the shop list
        /// for the current _subType, so saved ids for items no longer listed are dropped. With
        /// nothing saved, the selection stays empty.
        /// </summary>
        private void LoadLocalBatchChoose()
        {
            BatchSelect.Clear();
            var save = HotfixPlayerPrefsUtil.GetShopBatchChoose();
            var shopInfoList = ShopManager.GetShopList((ShopType)_subType);
            if (save != null)
            {
                foreach (uint shopItemId in save)
                {
                    var item = shopInfoList.Find(p => p.shopId == shopItemId);
                    if (item != null)
                    {
                        BatchSelect.Add(item);
                    }
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// After a batch purchase, shows the received items, leaves batch mode, restores the
        /// buttons and notifies listeners. BatchSelect and the saved ids are left as they are.
        /// </summary>
        private void OnBatchBuyComplete()
        {
            PropertyManager.ShowItemList(string.Empty, 1);
            isBatchMode = false;
            RefreshBatchBtnType(_subType);
            OnBatchBuyModelChange?.Invoke();
        }

        public void OnClickClose(GameObject btn)
        {
            UIManager.HideModule("ShopNewPanel", true);
        }

        /// <summary>
        /// Two-step button. Outside batch mode, it enters the mode, restores the saved selection
        /// and notifies listeners. In batch mode, it sums the costs of every still-purchasable
        /// selected item per currency, checks each total against the owned count, and asks for
        /// confirmation with the totals before the purchase request is sent.
        /// </summary>
        public void OnClickBatchChooseBtn(GameObject btn)
        {
            if (!isBatchMode)
            {
                isBatchMode = true;
                LoadLocalBatchChoose();
                RefreshBatchBtnType(_subType);
                OnBatchBuyModelChange?.Invoke();
            }
            else
            {
                Dictionary<uint, long> allDict = new Dictionary<uint, long>();
                uint buyNumber = 0;
                for (int i = 0; i < BatchSelect.Count; i++)
                {
                    var info = BatchSelect[i];
                    for (int j = 0; j < info.awardDef.cost.Count; j++)
                    {
                        // An item counts while its limit is 0 or its purchase count is still below
                        // the limit. The check sits inside the cost loop, so buyNumber grows once
                        // per cost entry; an item with two costs adds 2. Example: X costs 100 of
                        // item 1 and Y costs 50 of item 1 plus 2 of item 2, giving {1: 150, 2: 2}.
                        if (info.definition.limit == 0 || info.hasGet < info.definition.limit)
                        {
                            var def = info.awardDef.cost[j];
                            if (allDict.ContainsKey(def.id))
                            {
                                allDict[def.id] += def.count;
                            }
                            else
                            {
                                allDict[def.id] = def.count;
                            }
                            buyNumber++;
                        }
                    }
                }

                foreach (var item in allDict)
                {
                    // The first currency that falls short shows a tip and stops the purchase; no
                    // request is sent.
                    if (ItemManager.GetItemCount(item.Key) < item.Value)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(item.Key)));
                        return;
                    }
                }

                // Zero means no selected item had a cost entry while still purchasable, so there
                // is nothing to buy.
                if (buyNumber == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("没有可以购买的道具"));
                    return;
                }

                if (BatchSelect.Count > 0)
                {
                    string tipMsg = "";
                    foreach (var item in allDict)
                    {
                        tipMsg = tipMsg + " " + item.Value + ItemDefined.GetInstance().GetItemName(item.Key);
                    }
                    // On confirm, the purchasable set is worked out again at that moment, and each
                    // shop id is bought with quantity 1. PropertyManager.OpenGet is called before
                    // the request is sent.
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("本次批量购入将消耗{0}"), tipMsg), o =>
                    {
                        List<uint> itemList = new List<uint>();
                        List<uint> numberList = new List<uint>();
                        foreach (var info in BatchSelect)
                        {
                            if (info.definition.limit == 0 || info.hasGet < info.definition.limit)
                            {
                                itemList.Add(info.shopId);
                                numberList.Add(1);
                            }

                        }
                        PropertyManager.OpenGet();
                        HotShopManager.BuyShopItems(itemList, numberList);
                    });
                }
            }
        }

        /// <summary>
        /// Writes the shop ids in the current BatchSelect to local storage, so LoadLocalBatchChoose
        /// can restore them the next time batch mode is entered.
        /// </summary>
        public static void Save2LocalbatchChoose()
        {
            List<uint> list = new List<uint>();
            foreach (var info in BatchSelect)
            {
                list.Add(info.shopId);
            }
            HotfixPlayerPrefsUtil.SetShopBatchChoose(list);
        }
        /// <summary>
        /// Leaves batch mode and overwrites the saved selection with an empty list. The in-memory
        /// BatchSelect is not cleared here; LoadLocalBatchChoose rebuilds it the next time batch
        /// mode is entered.
        /// </summary>
        public void OnClickCancelBatchChooseBtn(GameObject btn)
        {
            isBatchMode = false;
            HotfixPlayerPrefsUtil.SetShopBatchChoose(new List<uint>());
            RefreshBatchBtnType(_subType);
            OnBatchBuyModelChange?.Invoke();
        }
        /// <summary>
        /// Batch buttons and the batch button's label, looked up in Awake.
        /// </summary>
        public GameObject _cancelChooseBtn;
        public GameObject _batchChooseBtn;
        public UILabel _batchChooseLabel;
    }
}
