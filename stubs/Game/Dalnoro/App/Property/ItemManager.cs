// Stand-in for the client's ItemManager: the items and currencies the player holds, as the server reported them.
// Left empty: GetHeroByItemSoul (src's patch replaces it and does not call it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class ItemManager
    {
        public static List<ItemInfo> list = new List<ItemInfo>();
        public static bool isShowExpiration;

        public static event Action<uint, long> OnCountChange;
        public static event Action OnInitializeEvent;
        public static event Action<uint, long, uint> OnUseItemEvent;
        public static event Action<uint, long, uint> OnUseItemErrorEvent;

        // Currencies (ids below 101): the amount the server last reported.
        private static Dictionary<uint, long> _virtualDict = new Dictionary<uint, long>();
        private static List<ItemInfo> _endTimeList = new List<ItemInfo>();
        private static HashSet<uint> _harmoniousIds = new HashSet<uint>();

        // The server pushes the items gained under this command; src names none for it, so the stand-in's own.
        public const string AddItemCommand = "item.add";

        static ItemManager()
        {
            SocketConnection.AddCommandListener(AddItemCommand, OnAddItemFromServer);
        }

        // The server's full item list: an array of {Id, Count, EndTime}.
        public static void Initialize(SpRpcResult obj)
        {
            list.Clear();
            _endTimeList.Clear();
            SpObject[] items = obj == null || obj.Data == null ? null : obj.Data.ToArray();
            if (items != null)
            {
                foreach (SpObject item in items)
                {
                    ItemInfo info = ItemInfo.ToFromProto(item);
                    if (info == null)
                    {
                        continue;
                    }
                    if (info.itemId < 101)
                    {
                        _virtualDict[info.itemId] = info.count;
                        continue;
                    }
                    list.Add(info);
                    if (info.endTime != DateTime.MinValue)
                    {
                        AddEndTimeItem(info);
                    }
                }
            }
            OnInitializeEvent?.Invoke();
        }

        public static void Relogining()
        {
            list.Clear();
            _virtualDict.Clear();
            _endTimeList.Clear();
        }

        private static void OnAddItemFromServer(SpRpcResult obj)
        {
            SpObject[] items = obj.Data.ToArray();
            if (items == null)
            {
                return;
            }
            foreach (SpObject item in items)
            {
                uint id = item["Id"].AsUint();
                long count = item["Count"].AsLong();
                if (id < 101)
                {
                    long old;
                    _virtualDict.TryGetValue(id, out old);
                    SetVirsualItemCount(id, count);
                    DispatchCountChange(id, count - old);
                }
                else
                {
                    if (count > 0 || IsMaxPileItem(id))
                    {
                        AddItem(id, count);
                    }
                    if (item["EndTime"] != null && item["EndTime"].AsLong() != 0)
                    {
                        ItemInfo info = GetItemInfo(id);
                        if (info != null)
                        {
                            info.endTime = new DateTime(1970, 1, 1).AddSeconds(item["EndTime"].AsLong() + Dalnoro.App.TimeDate.TimeManager.serverTimeZone);
                            if (AddEndTimeItem(info))
                            {
                                RefreshEndTime();
                            }
                        }
                    }
                }
                SetIsHarmoniousById(id);
            }
        }

        private static void AddItem(uint id, long count)
        {
            ItemInfo info = GetItemInfo(id);
            if (info == null)
            {
                info = new ItemInfo(id, 0);
                list.Add(info);
            }
            info.count += count;
            if (info.count <= 0)
            {
                list.Remove(info);
                _endTimeList.Remove(info);
            }
            DispatchCountChange(id, count);
        }

        public static void RemoveItem(uint itemId, long count)
        {
            AddItem(itemId, -count);
        }

        public static bool AddEndTimeItem(ItemInfo info)
        {
            if (info == null || _endTimeList.Contains(info))
            {
                return false;
            }
            _endTimeList.Add(info);
            return true;
        }

        private static void RefreshEndTime()
        {
            _endTimeList.Sort((a, b) => a.endTime.CompareTo(b.endTime));
        }

        private static void SetIsHarmoniousById(uint id)
        {
            _harmoniousIds.Add(id);
        }

        public static void ShowExpirationTimePanel()
        {
            isShowExpiration = false;
        }

        public static void SetVirsualItemCount(uint id, long count)
        {
            _virtualDict[id] = count;
        }

        public static long GetItemCount(uint id)
        {
            long count;
            if (_virtualDict.TryGetValue(id, out count))
            {
                return count;
            }
            count = 0;
            foreach (ItemInfo info in list)
            {
                if (info.itemId == id)
                {
                    count += info.count;
                }
            }
            return count;
        }

        public static ItemInfo GetItemInfo(uint id)
        {
            return list.Find(p => p.itemId == id);
        }

        public static List<ItemInfo> GetItemListBySection(uint section)
        {
            return list.FindAll(p => p.definition != null && p.definition.section == section);
        }

        public static List<ItemInfo> GetItemsByPanelFlag(BagPanelFlag flag)
        {
            return list.FindAll(p => p.definition != null && p.definition.panelFlag == flag);
        }

        public static bool IsCanMerge(ItemDefinition def)
        {
            return def != null && def.mergeId != 0;
        }

        public static bool IsMaxPileItem(uint id)
        {
            ItemDefinition def = ItemDefined.GetInstance().GetItemDefinition(id);
            return def != null && def.maxPile > 0 && GetItemCount(id) >= def.maxPile;
        }

        public static bool ItemUseVerify(uint id, long count)
        {
            return GetItemCount(id) >= count;
        }

        public static HeroInfo GetHeroByItemSoul(uint itemId)
        {
            return null;
        }

        public static void UseItemToServer(uint itemId, long count, uint paramData = 0, string msg = "", bool isShow = true, int param = 0)
        {
            SpTable req = new SpTable();
            req.Insert("Id", itemId);
            req.Insert("Count", count);
            req.Insert("UnitId", paramData);
            req.Insert("Param", param);
            if (!string.IsNullOrEmpty(msg))
            {
                req.Insert("msg", msg);
            }
            SocketConnection.SendDiscRetry("c3021", req, sp => DispatchUseItem(itemId, count, paramData), sp => DispatchUseItemError(itemId, count, paramData));
        }

        private static void DispatchCountChange(uint id, long count)
        {
            OnCountChange?.Invoke(id, count);
        }

        private static void DispatchUseItem(uint itemId, long count, uint paramData)
        {
            OnUseItemEvent?.Invoke(itemId, count, paramData);
        }

        private static void DispatchUseItemError(uint itemId, long count, uint paramData)
        {
            OnUseItemErrorEvent?.Invoke(itemId, count, paramData);
        }
    }
}
