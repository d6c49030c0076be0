/*
 * Lets the player assign owned seed items to free farm slots and then confirm a planting request.
 * _farmDict maps each free, unlocked slot number to its chosen item id, or 0 while nothing is
 * chosen. The static selectDict counts how many slots use each item id, so seed items in the
 * scroll list can show their counts. Seed items report clicks through the static OnSelectBack and
 * OnRemoveBack events, which the panel handles while enabled. Clicking a slot frees it, and
 * confirming sends the slot and item pairs to HomeworldFarmManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class FarmPlantPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Holds only slots that are unlocked and not yet planted, because RefreshFarmList adds
        /// free slots with 0 and never adds occupied or locked ones. Its Count is therefore the
        /// number of slots that can take a seed.
        /// </summary>
        private Dictionary<uint, uint> _farmDict = new Dictionary<uint, uint>(); // 种地数据 
        /// <summary>
        /// Static so that FarmPlantSeedItem can read it; maps an item id to the number of slots
        /// assigned to it. An entry is removed, not kept at 0, when its count drops to zero.
        /// </summary>
        public static Dictionary<uint, int> selectDict = new Dictionary<uint, int>();//已经选中的
        private List<FarmPlantItem> _itemList = new List<FarmPlantItem>();
        private GameObject _emptyLabel;
        private UILabel _numLabel;
        private GameObject _confirmBtn;
        private GameObject _oneKeyBtn;
        private GameObject _clearBtn;
        private Transform _container;
        private HotfixCurrencyLoopScrollView _itemSv;

        private HomeworldFarmInfo _curInfo; //当前的

        /// <summary>
        /// These events are static, so handlers stay attached until removed; OnEnable adds the
        /// panel's handlers, and OnDisable and OnDestory remove them.
        /// </summary>
        public static Action<FarmPlantSeedItem> OnSelectBack;
        public static Action<FarmPlantSeedItem> OnRemoveBack;

        public static void DispatchSelectBack(FarmPlantSeedItem item)
        {
            if (OnSelectBack != null)
            {
                OnSelectBack(item);
            }
        }


        public static void DispatchRemoveBack(FarmPlantSeedItem item)
        {
            if (OnRemoveBack != null)
            {
                OnRemoveBack(item);
            }
        }


        /// <summary>
        /// Each child of Container becomes a slot in child order, so child i later gets slot number
        /// i + 1. The scroll view takes its cell size and items per line from the Grid under it.
        /// </summary>
        public override void Awake()
        {
            PrefabMount _mount = GetComponent<PrefabMount>();
            _emptyLabel = transform.Find("EmptyLabel").gameObject;
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _confirmBtn = transform.Find("ConfirmBtn").gameObject;
            _oneKeyBtn = transform.Find("OneKeyBtn").gameObject;


            _clearBtn = transform.Find("ClearBtn").gameObject;

            _container = transform.Find("Container");
            for (int i = 0; i < _container.childCount; i++)
            {
                FarmPlantItem plantItem = _container.GetChild(i).GetOrAddHotfixItemComponent<FarmPlantItem>();
                _itemList.Add(plantItem);
            }

            var seedItemGo = _mount.GetGameObject("FarmPlantSeedItem");
            _itemSv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = _itemSv.transform.Find("Grid").GetComponent<UIGrid>();
            _itemSv.ConfigScrollView(seedItemGo, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 1, grid.maxPerLine);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // With no farm info for the current role, the panel closes at once, because every
            // refresh below reads _curInfo.
            _curInfo = HomeworldFarmManager.GetInfo(UserManager.roleId);

            if (_curInfo == null)
            {
                UIManager.HideModule(HotfixUIModuleName.FarmPlantPanel);
                return;
            }
            InitInfo();
        }

        /// <summary>
        /// Selections are cleared before the seed list is built so that seed items start at zero
        /// counts. RefreshFarmList must run before RefreshSelectItem because it assigns the slot
        /// ids and fills _farmDict, which the label counts.
        /// </summary>
        private void InitInfo()
        {

            selectDict.Clear();
            _farmDict.Clear();
            RefreshFarmList();
            RefreshItemList();
            RefreshSelectItem();
        }

        private void RefreshItemList()
        {
            // Lists only owned items (count above 0) among the configured seed types and stores
            // each ItemInfo under the "info" key that FarmPlantSeedItem.Init reads. An empty list
            // shows the empty label, and clicking it opens the shop.
            var defines = HomeworldFarmDefined.GetInstance().faeryDefines;
            List<HotfixCurrencyLoopBaseInfo> sList = new List<HotfixCurrencyLoopBaseInfo>();

            foreach (HomeworldFearyDefintion define in defines)
            {
                var info = ItemManager.GetItemInfo(define.itemId);
                if (info != null && info.count > 0)
                {
                    HotfixCurrencyLoopBaseInfo data = new HotfixCurrencyLoopBaseInfo();
                    data.hotfixExtendedDict = new Dictionary<string, object>();
                    data.hotfixExtendedDict["info"] = info;
                    sList.Add(data);
                }
            }
            _itemSv.Init(sList);
            _emptyLabel.SetActive(sList.Count <= 0);
        }


        private void RefreshFarmList()
        {

            _farmDict.Clear();
            // For a level above 0 that has no garden definition, the method logs an error and
            // returns before any slot is set up. _farmDict stays empty, so nothing can be
            // selected.
            var define = HomeworldFarmDefined.GetInstance().GetGardenDefine(_curInfo.level);

            if (define == null && _curInfo.level > 0)
            {
                define = HomeworldFarmDefined.GetInstance().GetMaxDef();
                Debug.LogError("配置表 花园等级" + _curInfo.level + "没有找到");
                return;
            }


            for (int i = 0; i < _itemList.Count; i++)
            {
                var plantItem = _itemList[i];
                // Slots below the level's cultivatePlace are open. Planted ones show their current
                // model and stay out of _farmDict; free ones show the add marker and enter it with
                // 0.
                if (i < define.cultivatePlace)
                {
                    plantItem.gameObject.SetActive(true);
                    plantItem.id = (uint)(i + 1);

                    var seedInfo = _curInfo.framsItems.Find(p => p.index == plantItem.id);
                    if (seedInfo != null)
                    {
                        plantItem.Init(0, GetTesId(seedInfo));
                    }
                    else
                    {
                        plantItem.Init(0, 0);
                        _farmDict[plantItem.id] = 0;
                    }
                }
                else
                {
                    // A locked slot shows the level of the first garden definition, in list order,
                    // whose cultivatePlace exceeds the slot's index. Example: slot index 4, with
                    // definitions of 3, 5 and 8 places at levels 1, 2 and 3, shows level 2. If no
                    // definition has enough places, the slot is hidden and gets id 0, which the
                    // click and refresh code skip.
                    uint lockLv = 0;
                    foreach (var item in HomeworldFarmDefined.GetInstance().gardenDefines)
                    {
                        if (item.cultivatePlace > i)
                        {
                            lockLv = item.level;
                            break;
                        }
                    }

                    if (lockLv == 0)
                    {
                        plantItem.gameObject.SetActive(false);
                        plantItem.id = 0;
                    }
                    else
                    {
                        _itemList[i].gameObject.SetActive(true);
                        plantItem.Init(lockLv, 0);
                        plantItem.id = (uint)(i + 1);
                    }
                }
            }
        }


        /// <summary>
        /// Picks the model for a planted seed by growth. Once the seconds elapsed since startTime
        /// exceed matureTime, it returns modelId2; otherwise it returns modelId1. Example: with
        /// matureTime 300, a seed planted 600 s ago gives modelId2, but at exactly 300 it still
        /// gives modelId1. Without a seed definition it returns 301.
        /// </summary>
        private static uint GetTesId(HomeworldFarmItemInfo seedInfo)
        {
            uint modedId = 301;
            var define = HomeworldFarmDefined.GetInstance().GetSeedDef(seedInfo.itemId);
            DateTime startTime = seedInfo.startTime.ToServerLocalDateTime();
            double timeSpan = (TimeManager.GetServerLocalDateTime() - startTime).TotalSeconds;
            if (define != null)
            {
                if (timeSpan > define.matureTime)
                {
                    modedId = define.modelId2;
                }
                else
                {
                    modedId = define.modelId1;
                }
            }

            return modedId;
        }

        /// <summary>
        /// Gives the model for a seed that is selected but not planted: always modelId1, or 301
        /// when the item has no seed definition.
        /// </summary>
        private static uint GetTesId(uint itemId)
        {
            uint modedId = 301;
            var define = HomeworldFarmDefined.GetInstance().GetSeedDef(itemId);
            if (define != null)
            {
                modedId = define.modelId1;
            }

            return modedId;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
            // Removed here as well because the events are static and would otherwise keep calling
            // this panel after it is destroyed.
            OnRemoveBack -= OnRemove;
            OnSelectBack -= OnSelect;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_emptyLabel).onClick -= OnEmptyClick;
            UIEventListener.Get(_confirmBtn).onClick -= OnConfirmClick;
            UIEventListener.Get(_oneKeyBtn).onClick -= OnOneKeyClick;
            UIEventListener.Get(_clearBtn).onClick -= OnClearClick;

            OnRemoveBack -= OnRemove;
            OnSelectBack -= OnSelect;
            UIManager.RemoveEventListener("ShopNewPanel", "OnClose", OnMessageClose);
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnPlantItemClick;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_emptyLabel).onClick += OnEmptyClick;
            UIEventListener.Get(_confirmBtn).onClick += OnConfirmClick;
            UIEventListener.Get(_oneKeyBtn).onClick += OnOneKeyClick;
            UIEventListener.Get(_clearBtn).onClick += OnClearClick;

            OnRemoveBack += OnRemove;
            OnSelectBack += OnSelect;
            UIManager.AddEventListener("ShopNewPanel", "OnClose", OnMessageClose);
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnPlantItemClick;
            }


        }

        /// <summary>
        /// Clicking a slot undoes its selection. It frees the slot in _farmDict, lowers the item's
        /// count in selectDict, and redraws both the slots and the seed list so the counts match.
        /// Planted, locked and hidden slots are either absent from _farmDict or have id 0, so
        /// clicks on them do nothing, and the same holds for free slots with nothing chosen.
        /// </summary>
        private void OnPlantItemClick(GameObject go)
        {
            var item = go.GetComponent<HotfixItem>();
            if (item != null && item.panel is FarmPlantItem)
            {
                FarmPlantItem plantItem = item.panel as FarmPlantItem;
                if (plantItem != null && plantItem.id != 0 && _farmDict.TryGetValue(plantItem.id, out uint itemId))
                {
                    if (itemId != 0)
                    {
                        _farmDict[plantItem.id] = 0;
                        if (selectDict.TryGetValue(itemId, out int numA))
                        {
                            if (numA == 1)
                            {
                                selectDict.Remove(itemId);
                            }
                            else
                            {
                                selectDict[itemId] = numA - 1;
                            }
                        }

                        RefreshSelectItem();

                        plantItem.Init(0, 0);
                        _itemSv.UpdateAllItem();
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the shop closes so that newly bought items appear; a side effect is that it
        /// drops any selections already made.
        /// </summary>
        private void OnMessageClose(object obj)
        {
            InitInfo();
        }

        /// <summary>
        /// Puts the clicked seed into the slot FindEmpty returns and increments its count; the seed
        /// item has already checked that its count is below the owned amount. When no slot is free,
        /// only a tip is shown.
        /// </summary>
        private void OnSelect(FarmPlantSeedItem item)
        {
            if (item != null)
            {
                uint emptyId = FindEmpty();
                if (emptyId != 0)
                {
                    _farmDict[emptyId] = item.itemInfo.itemId;
                    if (selectDict.TryGetValue(item.itemInfo.itemId, out int numA))
                    {
                        selectDict[item.itemInfo.itemId] = 1 + numA;
                    }
                    else
                    {
                        selectDict[item.itemInfo.itemId] = 1;
                    }

                    RefreshSelectItem();
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("培养数量已达上限"));
                }
            }
        }

        /// <summary>
        /// Returns the first slot holding 0 in enumeration order, or 0 when every free slot is
        /// taken. 0 can mean "none" because slot numbers start at 1.
        /// </summary>
        private uint FindEmpty()
        {
            foreach (var item in _farmDict)
            {
                if (item.Value == 0)
                {
                    return item.Key;
                }
            }
            return 0;
        }

        private void OnRemove(FarmPlantSeedItem item)
        {
            if (item != null)
            {
                RemoveItem(item.itemInfo.itemId);
            }
        }

        /// <summary>
        /// Frees the last slot holding itemId in enumeration order and lowers the item's count by
        /// one, removing the entry when the count was 1.
        /// </summary>
        private void RemoveItem(uint itemId)
        {
            if (itemId != 0)
            {
                uint lastId = FindLastItem(itemId);
                if (lastId > 0)
                {
                    _farmDict[lastId] = 0;
                }
                if (selectDict.TryGetValue(itemId, out int numA))
                {
                    if (numA == 1)
                    {
                        selectDict.Remove(itemId);
                    }
                    else
                    {
                        selectDict[itemId] = numA - 1;
                    }
                }
                RefreshSelectItem();
            }

        }

        private uint FindLastItem(uint itemId)
        {
            uint id = 0;
            foreach (var item in _farmDict)
            {
                if (item.Value == itemId)
                {
                    id = item.Key;
                }
            }
            return id;
        }

        /// <summary>
        /// Redraws every slot in _farmDict, either from its chosen item's first model or as empty,
        /// and writes the label as chosen over free slots. Example: 4 free slots with 2 chosen
        /// gives 2/4. Planted slots keep what RefreshFarmList drew.
        /// </summary>
        private void RefreshSelectItem()
        {
            int curNum = 0;
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].id != 0 && _farmDict.TryGetValue(_itemList[i].id, out uint val))
                {
                    if (val != 0)
                    {
                        _itemList[i].Init(0, GetTesId(val));
                        curNum++;
                    }
                    else
                    {
                        _itemList[i].Init(0, 0);
                    }

                }
            }

            _numLabel.text = string.Format(LangDefined.GetText("已选:{0}/{1}"), curNum, _farmDict.Count);
        }

        /// <summary>
        /// Clearing is a full reset: InitInfo drops all selections and rebuilds the slots and the
        /// seed list.
        /// </summary>
        private void OnClearClick(GameObject go)
        {
            InitInfo();
        }

        /// <summary>
        /// Fills free slots one seed type at a time in config order. Each type stops when its
        /// selected count reaches the owned count, when no slot is free, or after 20 passes.
        /// Example: with 3 free slots, a first type owned 2 times and a second owned 5 times, the
        /// result is two of the first and one of the second. An ItemInfo with a zero count adds
        /// nothing.
        /// </summary>
        private void OnOneKeyClick(GameObject go)
        {
            List<HomeworldFearyDefintion> defines = HomeworldFarmDefined.GetInstance().faeryDefines;
            if (defines == null || defines.Count == 0)
            {
                return;
            }

            bool hasPlaced = false;
            for (int i = 0; i < defines.Count; i++)
            {
                var define = defines[i];
                var info = ItemManager.GetItemInfo(define.itemId);
                if (info != null)
                {
                    int loopLimit = 20;
                    while (loopLimit > 0)
                    {
                        loopLimit--;
                        selectDict.TryGetValue(define.itemId, out int numSelect);
                        if (numSelect >= info.count)
                        {
                            break;
                        }
                        uint emptyId = FindEmpty();
                        if (emptyId == 0)
                        {
                            break;
                        }

                        hasPlaced = true;
                        _farmDict[emptyId] = define.itemId;
                        if (selectDict.TryGetValue(define.itemId, out int numA))
                        {
                            selectDict[define.itemId] = 1 + numA;
                        }
                        else
                        {
                            selectDict[define.itemId] = 1;
                        }
                    }

                }
            }

            // If nothing was placed, either no slot was free or no stock was left; both cases show
            // the same limit tip.
            if (hasPlaced)
            {
                RefreshSelectItem();
                _itemSv.UpdateAllItem();
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("培养数量已达上限"));
            }
        }

        /// <summary>
        /// 确定开始种植
        /// </summary>
        /// <param name="go"></param>
        private void OnConfirmClick(GameObject go)
        {
            // Sends only slots within the level's cultivatePlace that have a chosen item and no
            // existing seed. fieldIds and itemIds are parallel, so entry i pairs a slot number
            // with its item id. The panel closes after sending; with nothing to send it shows a
            // tip instead, and with no garden definition nothing happens.
            var define = HomeworldFarmDefined.GetInstance().GetGardenDefine(_curInfo.level);
            if (define != null)
            {
                List<uint> fieldIds = new List<uint>();
                List<uint> itemIds = new List<uint>();
                foreach (var item in _farmDict)
                {
                    if (define.cultivatePlace >= item.Key && item.Value != 0)
                    {
                        var seedInfo = _curInfo.framsItems.Find(p => p.index == item.Key);
                        if (seedInfo == null)
                        {
                            fieldIds.Add(item.Key);
                            itemIds.Add(item.Value);
                        }
                    }
                }

                if (fieldIds.Count > 0)
                {
                    HomeworldFarmManager.ReqSetSeed(fieldIds, itemIds);
                    UIManager.HideModule(HotfixUIModuleName.FarmPlantPanel);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未选择要培养的仙灵"));
                }
            }
        }

        private void OnEmptyClick(GameObject go)
        {
            UIManager.ShowModule("ShopNewPanel", HotfixShopType.HomeworldFurniture);
        }

        public override void Start()
        {
        }
    }
}
