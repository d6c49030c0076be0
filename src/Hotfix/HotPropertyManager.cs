/*
 * Replaces and extends PropertyManager, whose private static lists are read by reflection. The Add
 * methods append acquired hero fetters, furniture, faeries, pet skins and equipment to the
 * "_petGetList" list, merging entries with the same id and type when PropertyManager.isMerge is
 * set. ShowItemList intercepts the item display. It moves items that have a recorded custom-shop
 * selection out of "_itemGetList" into the needAutoExchange queue. StartAutoExchange and
 * OnUseItemFinishContinueExchange then use those items one at a time, each waiting for the
 * item-use reply events. When the queue drains, ShowItemList runs again with the saved title.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Faeries;
using Dalnoro.App.Net;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Marks this class as the hotfix replacement for PropertyManager.
    /// </summary>
    [ReplaceType(typeof(PropertyManager))]
    [AutoInitAndRelease]
    class HotPropertyManager
    {
        /// <summary>
        /// Set when the item list should be shown again once the exchange queue empties, either by
        /// StartAutoExchange or by ShowItemList when a run is already pending.
        /// </summary>
        static bool _show; 
        /// <summary>
        /// Handle invoked with the same title arguments when no item needs exchanging.
        /// </summary>
        private static wxb.Hotfix __Hotfix_ShowItemList;
        /// <summary>
        /// Write-only: it forwards to PropertyManager.isMerge, and every read in this class goes
        /// straight to PropertyManager.
        /// </summary>
        public static bool isMerge
        {
            set
            {
                PropertyManager.isMerge = value;
            }
        }

        /// <summary>
        /// Records one hero fetter, but only while PropertyManager.isOpen holds and the id is
        /// nonzero.
        /// </summary>
        public static void AddHeroFetter(uint id)
        {
            if (PropertyManager.isOpen)
            {
                byte type = (byte)ResourceType.HERO_FETTER;

                if (id != 0)
                {
                    // The private list is fetched by reflection on every call, so this class keeps
                    // no reference of its own.
                    List<ItemGetInfo> _petGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_petGetList")
                        as List<ItemGetInfo>;
                    ItemGetInfo itemInfo = null;
                    // With merging on, a matching id-and-type entry gains one count instead of a
                    // new entry being added. For example, adding fetter 7 twice gives a single
                    // entry with count 2, whereas with merging off it gives two entries with count
                    // 1 each.
                    if (PropertyManager.isMerge)
                    {
                        for (int i = 0; i < _petGetList.Count; ++i)
                        {
                            if (_petGetList[i].id == id && _petGetList[i].type == type)
                            {
                                _petGetList[i].count++;
                                itemInfo = _petGetList[i];
                                break;
                            }
                        }
                    }
                    // Reached when merging is off or no entry matched.
                    if (itemInfo == null)
                    {
                        itemInfo = new ItemGetInfo();
                        itemInfo.id = id;
                        itemInfo.count = 1;
                        itemInfo.type = type;
                        _petGetList.Add(itemInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the same merge-or-add path as AddHeroFetter, keyed on info.id with the FURNITURE
        /// type; info is dereferenced as soon as isOpen holds.
        /// </summary>
        public static void AddFurniture(HomeworldFurnitureInfo info)
        {
            if (PropertyManager.isOpen)
            {
                uint id = info.id;
                byte type = (byte)ResourceType.FURNITURE;

                if (id != 0)
                {
                    List<ItemGetInfo> _petGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_petGetList")
                        as List<ItemGetInfo>;
                    ItemGetInfo itemInfo = null;
                    if (PropertyManager.isMerge)
                    {
                        for (int i = 0; i < _petGetList.Count; ++i)
                        {
                            if (_petGetList[i].id == id && _petGetList[i].type == type)
                            {
                                _petGetList[i].count++;
                                itemInfo = _petGetList[i];
                                break;
                            }
                        }
                    }
                    if (itemInfo == null)
                    {
                        itemInfo = new ItemGetInfo();
                        itemInfo.id = id;
                        itemInfo.count = 1;
                        itemInfo.type = type;
                        _petGetList.Add(itemInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the merge-or-add step once per list entry and skips a zero faeriesId. With merging
        /// on, duplicates within the same list also collapse, because earlier additions are visible
        /// to later iterations.
        /// </summary>
        public static void AddFaeries(List<FaeriesInfo> infos)
        {
            if (PropertyManager.isOpen)
            {
                List<ItemGetInfo> _petGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_petGetList") as List<ItemGetInfo>;
                byte type = (byte)ResourceType.FAERIES;

                for (int i = 0; i < infos.Count; ++i)
                {
                    uint id = infos[i].faeriesId;
                    if (id != 0)
                    {
                        ItemGetInfo itemInfo = null;
                        if (PropertyManager.isMerge)
                        {
                            for (int j = 0; j < _petGetList.Count; ++j)
                            {
                                if (_petGetList[j].id == id && _petGetList[j].type == type)
                                {
                                    _petGetList[j].count++;
                                    itemInfo = _petGetList[j];
                                    break;
                                }
                            }
                        }
                        if (itemInfo == null)
                        {
                            itemInfo = new ItemGetInfo();
                            itemInfo.id = id;
                            itemInfo.count = 1;
                            itemInfo.type = type;
                            _petGetList.Add(itemInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same per-entry merge-or-add as AddFaeries, using each PetSkinInfo.id with
        /// the PET_SKIN type.
        /// </summary>
        public static void AddPetSkin(List<PetSkinInfo> infos)
        {
            if (PropertyManager.isOpen)
            {
                List<ItemGetInfo> _petGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_petGetList") as List<ItemGetInfo>;
                byte type = (byte)ResourceType.PET_SKIN;

                for (int i = 0; i < infos.Count; ++i)
                {
                    uint id = infos[i].id;
                    if (id != 0)
                    {
                        ItemGetInfo itemInfo = null;
                        if (PropertyManager.isMerge)
                        {
                            for (int j = 0; j < _petGetList.Count; ++j)
                            {
                                if (_petGetList[j].id == id && _petGetList[j].type == type)
                                {
                                    _petGetList[j].count++;
                                    itemInfo = _petGetList[j];
                                    break;
                                }
                            }
                        }
                        if (itemInfo == null)
                        {
                            itemInfo = new ItemGetInfo();
                            itemInfo.id = id;
                            itemInfo.count = 1;
                            itemInfo.type = type;
                            _petGetList.Add(itemInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the item list display. Qualifying items are moved to the exchange queue, and
        /// the display either waits for the exchange chain or runs at once.
        /// </summary>
        [ReplaceFunction]
        public static void ShowItemList(string titile = "", byte imgTitle = 1)
        {
            // Saved so that the display deferred until the queue drains uses the same title and
            // image.
            _titleTemp = titile;
            _imgTitleTemp = imgTitle;
            List<ItemGetInfo> _itemGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_itemGetList")
                    as List<ItemGetInfo>;
            // The queue length before this call; a nonzero value means an exchange chain is
            // already running, so new items only join the queue.
            int pending = needAutoExchange.Count;
            // Walks backwards so that RemoveAt(i) does not shift entries that have not been
            // visited yet.
            for (int i = _itemGetList.Count - 1; i >= 0; --i)
            {
                if (_itemGetList[i].type == (byte)ResourceType.ITEM)
                {
                    ItemDefinition def = ItemDefined.GetInstance().GetItemDefinition(_itemGetList[i].id);
                    if(HotItemDefinition.NeedChangeByCustomShop(def))
                    {
                        // The custom shop string is split on commas, and its first three numbers
                        // key the selection lookup, with the third reduced by one. For example,
                        // "5,2,3" looks up 5, 2 and 2.
                        uint[] ids = HotItemDefinition.GetCustomShop(def).ToUintArray(',');         
                        // Only items whose lookup returns something other than -1 are moved out of
                        // the shown list.
                        if (ActivitySelectGiftManager.GetCustomItemSelectPay(ids[0], ids[1], (int)(ids[2] - 1)) != -1)
                        {
                            needAutoExchange.Add(_itemGetList[i]);
                            _itemGetList.RemoveAt(i);
                        }
                    }                  
                }
            }

            // If a chain was already pending, only _show is set so that the running chain shows
            // the list at its end; otherwise a new chain starts with display enabled.
            if (needAutoExchange.Count > 0)
            {
                if (pending > 0) _show = true;
                else StartAutoExchange(true);
            }
            else
            {
                __Hotfix_ShowItemList.Invoke(null, titile, imgTitle);
            }
        }

        /// <summary>
        /// A FIFO queue whose head is the item currently being used for the exchange; it is shared
        /// across calls.
        /// </summary>
        public static List<ItemGetInfo> needAutoExchange = new List<ItemGetInfo>();
        private static string _titleTemp = "";
        private static byte _imgTitleTemp = 0;

        /// <summary>
        /// Requires a non-empty queue. For a SELECT_GIFT head whose selection index is within
        /// effectArray1, it sends the use request and waits for the server reply events. Every
        /// other case logs an error and advances the queue immediately through a direct call.
        /// </summary>
        public static void StartAutoExchange(bool needShow)
        {
            _show = needShow;
            //从头部开始扣道具 头部完成扣除从2以后扣
            ItemGetInfo _data = needAutoExchange[0];         
            ItemDefinition _def = ItemDefined.GetInstance().GetItemDefinition(needAutoExchange[0].id);
            string shop = HotItemDefinition.GetCustomShop(_def);
            uint[] ids = shop.ToUintArray(',');
            int select = ActivitySelectGiftManager.GetCustomItemSelectPay(ids[0], ids[1], (int)(ids[2] - 1));
            if (select != -1)
            {
                if (_def.effectType == (uint)ItemEffectType.SELECT_GIFT)
                {
                    if (_def.effectDef.effectArray1.Length > select)
                    {
                        // The stored selection is set to -1 before the use request, and the
                        // request passes select + 1, so index 0 becomes choice 1.
                        ActivitySelectGiftManager.SetCustomItemSelectPay(ids[0], ids[1], (int)(ids[2] - 1), -1);
                        ItemManager.UseItemToServer(_data.id, _data.count, 0, "", false, select + 1);
                        ActivitySelectGiftManager.ConfirmPay(ids[0], ids[1], false);

                        // Unsubscribing before subscribing keeps a single handler on each event,
                        // even though this runs once per queued item.
                        ItemManager.OnUseItemEvent -= OnUseItemFinishContinueExchange;
                        ItemManager.OnUseItemEvent += OnUseItemFinishContinueExchange;
                        ItemManager.OnUseItemErrorEvent -= OnUseItemFinishContinueExchange;
                        ItemManager.OnUseItemErrorEvent += OnUseItemFinishContinueExchange;
                    }
                    else
                    {
                        // Skips the head without using it; the direct call removes it and moves on
                        // to the next item.
                        OnUseItemFinishContinueExchange(_data.id, _data.count, 0);
                        Debug.LogError("自选礼包 选择参数错误+itemid+" + _def.id + "  max:" + _def.effectDef.effectArray1.Length + " select:" + select);
                    }
                }
                else
                {
                    OnUseItemFinishContinueExchange(_data.id, _data.count, 0);
                    Debug.LogError("自选礼包 效果参数错误+itemid+" + _def.id);
                }
            }
            else
            {
                OnUseItemFinishContinueExchange(_data.id, _data.count, 0);
                Debug.LogError("没有选择该兑换目标"+shop);
            }

        }

        /// <summary>
        /// Advances only when the reported item id matches the queue head, so unrelated item-use
        /// events are ignored; count and parmData are not read. On the last item it detaches both
        /// handlers and, if _show is set, calls ShowItemList again, where pending is now zero.
        /// </summary>
        public static void OnUseItemFinishContinueExchange(uint itemId, long count, uint parmData)
        {
            if (needAutoExchange[0].id == itemId)
            {
                needAutoExchange.RemoveAt(0);
                if (needAutoExchange.Count > 0)
                {
                    StartAutoExchange(_show);
                }
                else
                {
                    ItemManager.OnUseItemEvent -= OnUseItemFinishContinueExchange;
                    ItemManager.OnUseItemErrorEvent -= OnUseItemFinishContinueExchange;
                    if(_show)
                    {
                        ShowItemList(_titleTemp, _imgTitleTemp);
                    }
                }          
            }
        }
        /// <summary>
        /// Always adds a new entry with count 1 and never merges, so each equipment keeps its own
        /// inscription data.
        /// </summary>
        public static void AddEquipInfo(uint equipId, EquipInscriptionInfo tnscriptionInfo)
        {
            if (PropertyManager.isOpen)
            {
                List<ItemGetInfo> _petGetList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_petGetList")
                                                                as List<ItemGetInfo>;

                byte type = (byte)ResourceType.EQUIP;                                                
                ItemGetInfo itemInfo = new ItemGetInfo();
                itemInfo.id = equipId;
                itemInfo.count = 1;
                itemInfo.type = type;
                HotEquipInfoUtil.SetItemGetInfoInscriptionInfo(itemInfo, tnscriptionInfo);
                _petGetList.Add(itemInfo);
            }
        }
    }

     
}
