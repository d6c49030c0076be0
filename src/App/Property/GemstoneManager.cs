/*
 * Sends gemstone requests for a hero's equipment (wear, remove, level up, lock) to the server and
 * updates local hero and item data once each reply arrives. Each Req method builds an SpTable and
 * sends it with SendAsyncDiscRetry, passing only a reply handler. That handler edits state and
 * then raises the matching static event so listeners can refresh. Per hero, gems are kept in
 * emptyHotObject under "Gem" as a list of EquipGemstonePartInfo, one per part, each holding an
 * ordered gem list. Remove and level-up use a 0-based index locally but send index+1 to the
 * server.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.Property
{
    public static class GemstoneManager
    {
        /// <summary>
        /// Receives the hero uid and the gem id after a level-up reply has been applied.
        /// </summary>
        public static Action<uint, uint> OnUpGemstone;

        public static Action<HeroInfo> OnPutGemstone;

        public static Action<HeroInfo> OnWearGemstone;

        public static Action<uint> OnLockGemstone;

        /// <summary>
        /// Local data changes only when the reply arrives. The new gem starts at level 1 and is
        /// appended to the end of its part's list, so its position equals the number of gems
        /// already in that part.
        /// </summary>
        public static void ReqWearGemstone(HeroInfo heroInfo, byte part, ItemInfo itemInfo)
        {
            Action<SpRpcResult> gemInfoHandler = delegate (SpRpcResult result)
            {
                EquipGemstoneInfo equipGemstoneInfo = new EquipGemstoneInfo();
                equipGemstoneInfo.id = itemInfo.itemId;
                equipGemstoneInfo.level = 1;

                if (heroInfo.emptyHotObject == null)
                {
                    heroInfo.emptyHotObject = new Dictionary<string, object>();
                }

                EquipGemstonePartInfo equipGemstonePartInfo = null;
                object value;
                // If the part already has an entry, the gem joins that entry's list, so gems on
                // one part share a single list. Otherwise a part entry is created and appended; if
                // the hero has no "Gem" entry at all, a new part list is stored first.
                if (heroInfo.emptyHotObject.TryGetValue("Gem", out value))
                {
                    List<EquipGemstonePartInfo> gemPartList = value as List<EquipGemstonePartInfo>;

                    equipGemstonePartInfo = gemPartList.Find(p =>
                    {
                        return p.part == part;
                    });
                    if (equipGemstonePartInfo != null)
                    {
                        equipGemstonePartInfo.list.Add(equipGemstoneInfo);
                    }
                    else
                    {
                        equipGemstonePartInfo = new EquipGemstonePartInfo();
                        equipGemstonePartInfo.part = part;
                        equipGemstonePartInfo.list.Add(equipGemstoneInfo);
                        gemPartList.Add(equipGemstonePartInfo);
                    }
                }
                else
                {
                    List<EquipGemstonePartInfo> gemPartList = new List<EquipGemstonePartInfo>();

                    equipGemstonePartInfo = new EquipGemstonePartInfo();
                    equipGemstonePartInfo.part = part;
                    equipGemstonePartInfo.list.Add(equipGemstoneInfo);
                    gemPartList.Add(equipGemstonePartInfo);

                    heroInfo.emptyHotObject["Gem"] = gemPartList;
                }

                if (equipGemstonePartInfo != null)
                {
                    // The equipment at that part gets the same list object as the hero's part
                    // entry. Later changes to the part list, such as removals in ReqPutGemstone,
                    // are therefore seen through the equipment too. If nothing is equipped at the
                    // part, only the hero record changes.
                    EquipInfo equipInfo = heroInfo.GetEquipInfoByPart(part);

                    if (equipInfo != null)
                    {
                        if (equipInfo.emptyHotObject == null)
                        {
                            equipInfo.emptyHotObject = new Dictionary<string, object>();
                        }

                        equipInfo.emptyHotObject["Gem"] = equipGemstonePartInfo.list;
                    }
                }

                DispatchWearGemstone(heroInfo);
            };

            SpTable sendParams = new SpTable(new object[] {
            "Uid",heroInfo.uid
            ,"Part",part
            ,"Id",itemInfo.itemId
            });

            // The last argument is null, so no prompt handler runs for this request.
            SocketConnection.SendAsyncDiscRetry("c4215", sendParams, gemInfoHandler, null);
        }

        /// <summary>
        /// Removes the gem at a 0-based position within a part. For example, index 0 is sent as
        /// Index 1, and RemoveAt(0) runs on reply, shifting later gems down by one. RemoveAt throws
        /// if index is not below the part's gem count. When the hero has no "Gem" entry or no entry
        /// for the part, only the item list and event run.
        /// </summary>
        public static void ReqPutGemstone(HeroInfo heroInfo, byte part, int index, EquipGemstoneInfo gemInfo)
        {

            Action<SpRpcResult> gemInfoHandler = delegate (SpRpcResult result)
            {
                if (heroInfo.emptyHotObject != null)
                {
                    object value;
                    if (heroInfo.emptyHotObject.TryGetValue("Gem", out value))
                    {
                        List<EquipGemstonePartInfo> gemPartList = value as List<EquipGemstonePartInfo>;

                        var p = gemPartList.Find(pp =>
                        {
                            return pp.part == part;
                        });
                        if (p != null)
                        {
                            p.list.RemoveAt(index);
                        }
                    }
                }

                PropertyManager.ShowItemList("", 1);
                DispatchPutGemstone(heroInfo);
            };

            // OpenGet runs before sending, and ShowItemList runs in the reply handler, so both
            // happen in that order around each removal.
            PropertyManager.OpenGet();

            SpTable sendParams = new SpTable(new object[] {
            "Uid",heroInfo.uid
            ,"Part",part
            ,"Id",gemInfo.id
            ,"Index",index+1
            });

            SocketConnection.SendAsyncDiscRetry("c4216", sendParams, gemInfoHandler, null);
        }

        /// <summary>
        /// Only cost entries with useCount above zero are sent. Each becomes an SpObject with Id,
        /// Count and Type, where Type is 6 when itemInfo is null and 5 otherwise. For example,
        /// costs {id 10, use 0} and {id 11, use 3, itemInfo set} send one entry: {Id 11, Count 3,
        /// Type 5}.
        /// </summary>
        public static void ReqUpGemstone(HeroInfo heroInfo, byte part, int index, EquipGemstoneInfo gemInfo, List<GemstoneUpItemInfo> costList)
        {
            List<SpObject> upCostList = new List<SpObject>();
            for (int i = 0; i < costList.Count; i++)
            {
                GemstoneUpItemInfo gemstoneUpItemInfo = costList[i];
                if (gemstoneUpItemInfo.useCount > 0)
                {
                    SpObject spObject = new SpObject();
                    spObject.Insert("Id", gemstoneUpItemInfo.id);
                    spObject.Insert("Count", gemstoneUpItemInfo.useCount);

                    if (gemstoneUpItemInfo.itemInfo == null)
                    {
                        spObject.Insert("Type", (byte)6);
                    }
                    else
                    {
                        spObject.Insert("Type", (byte)5);
                    }

                    upCostList.Add(spObject);
                }
            }

            Action<SpRpcResult> gemInfoHandler = (result) =>
            {
                // Level and Exp are applied only when present in the reply, so a reply carrying
                // only Exp leaves the level unchanged. isMax is checked after these updates, which
                // chooses between ShowItemList and Clear.
                if (result.Data["Level"] != null)
                {
                    gemInfo.level = result.Data["Level"].AsUint();
                }

                if (result.Data["Exp"] != null)
                {
                    gemInfo.exp = result.Data["Exp"].AsUint();
                }

                if (gemInfo.isMax)
                {
                    PropertyManager.ShowItemList("", 1);
                }
                else
                {
                    PropertyManager.Clear();
                }

                GemstoneManager.DispatchUpGemstone(heroInfo.uid, gemInfo.id);
            };

            PropertyManager.OpenGet();

            SpTable sendParams = new SpTable(new object[] {
            "Uid",heroInfo.uid
            ,"Part",part
            ,"Id",gemInfo.id
            ,"Index",index+1
            ,"CostList",new SpList<SpObject>(upCostList)
            });

            SocketConnection.SendAsyncDiscRetry("c4217", sendParams, gemInfoHandler, null);
        }

        /// <summary>
        /// The item is looked up again when the reply arrives. If ItemManager no longer returns it,
        /// the lock flag is not set and OnLockGemstone is not raised.
        /// </summary>
        public static void ReqLock(uint itemId, bool isLock)
        {
            Action<SpRpcResult> gemInfoPromptHandler = (result) =>
            {
                ItemInfo itemInfo = ItemManager.GetItemInfo(itemId);
                if (itemInfo != null)
                {
                    itemInfo.SetLock(isLock);

                    GemstoneManager.DispatchLockGemstone(itemId);
                }
            };

            SpTable sendParams = new SpTable(new object[] {
            "Id",itemId
            ,"IsLock",isLock
            });

            SocketConnection.SendAsyncDiscRetry("c4486", sendParams, gemInfoPromptHandler, null);
        }

        /// <summary>
        /// Each Dispatch method raises its event only when there are subscribers and does nothing
        /// otherwise. They are public, so code outside this class can raise them too.
        /// </summary>
        public static void DispatchUpGemstone(uint uid, uint id)
        {
            if (OnUpGemstone != null)
            {
                OnUpGemstone(uid, id);
            }
        }

        public static void DispatchPutGemstone(HeroInfo heroInfo)
        {
            if (OnPutGemstone != null)
            {
                OnPutGemstone(heroInfo);
            }
        }

        public static void DispatchWearGemstone(HeroInfo heroInfo)
        {
            if (OnWearGemstone != null)
            {
                OnWearGemstone(heroInfo);
            }
        }

        public static void DispatchLockGemstone(uint itemId)
        {
            if (OnLockGemstone != null)
            {
                OnLockGemstone(itemId);
            }
        }
    }
}
