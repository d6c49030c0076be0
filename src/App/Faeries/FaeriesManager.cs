/*
 * Keeps the client's copy of owned faeries, the illustrated faeries ids, and which hero wears
 * which faeries, and wraps the server requests that change them. ReqInit must run first: it
 * reloads the list, registers the add and remove push handlers, then refreshes the illustrated
 * ids. Each request sends a command through SocketConnection; its callback updates FaeriesInfo
 * fields or the lists and then raises the matching static event. A worn faeries is recorded both
 * as a uid string under FaeriesUid in the hero's passHotData and as heroUid on the FaeriesInfo,
 * and the wear and removal paths update both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.Faeries
{
    public static class FaeriesManager
    {
        /// <summary>
        /// Keys into HeroInfo.passHotData: FaeriesUid holds the uid of an owned faeries as a
        /// string, FaeriesId holds a faeries id read by GetOtherHeroFaeriesId.
        /// </summary>
        public static string FaeriesUid = "Faeries";
        public static string FaeriesEx = "FaeriesEx";
        public static string FaeriesId = "FaeriesId";
        //数据列表
        public static List<FaeriesInfo> list = new List<FaeriesInfo>();

        //已穿戴英雄UID
        public static FaeriesInfo GetMyHeroFaeriesInfo(this HeroInfo heroInfo)
        {
            string daharmaValue;
            // Returns null when the hero is null, has no FaeriesUid entry, or the stored uid
            // matches nothing in list.
            if(heroInfo != null && heroInfo.passHotData.TryGetValue(FaeriesUid, out daharmaValue))
            {
                return GetFaeriesByUid(daharmaValue.ToUInt32());
            }
            return null;
        }

        /// <summary>
        /// Reads a bare id rather than a list entry, for heroes whose faeries is not in list;
        /// returns 0 when the hero is null or the key is absent.
        /// </summary>
        public static uint GetOtherHeroFaeriesId(this HeroInfo heroInfo)
        {
            string daharmaValue;
            if (heroInfo != null && heroInfo.passHotData.TryGetValue(FaeriesId, out daharmaValue))
            {
                return daharmaValue.ToUInt32();
            }
            return 0;
        }
        //移除属性
        public static void RemoveHeroDoblinInfo(this HeroInfo heroInfo)
        {
            // The link is cleared only when the stored uid resolves to an entry in list; otherwise
            // the passHotData key stays in place. A null hero is a no-op because the lookup
            // returns null.
            FaeriesInfo info = heroInfo.GetMyHeroFaeriesInfo();
            if (info != null)
            {
                heroInfo.passHotData.Remove(FaeriesUid);
                info.heroUid = 0;
            }
        }

        //图鉴
        public static List<uint> faeriesIds = new List<uint>();
        //通过id判断是否有精灵
        public static bool HasFaeriesIllustrated(uint id)
        {
            // Linear search over faeriesIds, which RefIllustrated replaces and OnAddServerPush
            // extends.
            return faeriesIds.Contains(id);
        }

        //通过UID获取精灵信息
        public static FaeriesInfo GetFaeriesByUid(uint uid)
        {
            // First entry with that uid, or null.
            return list.Find(p => p.uid == uid);
        }

        #region 接口请求
        //请求列表
        public static void ReqInit()
        {
            // The list is emptied before sending, so it reads as empty until the response arrives.
            list.Clear();
            SocketConnection.SendAsyncDiscRetry("c4351", null, (result) =>
            {
                SpObject[] objects = result.Data.ToArray();
                if (objects != null)
                {
                    for (int i = 0; i < objects.Length; i++)
                    {
                        FaeriesInfo aInfo = FaeriesInfo.CreateFromProto(objects[i]);
                        list.Add(aInfo);
                    }
                }
                // Removing before adding keeps each push handler registered once when ReqInit runs
                // again.
                SocketConnection.RemoveCommandListener("c2244", OnAddServerPush);
                SocketConnection.AddCommandListener("c2244", OnAddServerPush);
                SocketConnection.RemoveCommandListener("c2245", OnRemoveServerPush);
                SocketConnection.AddCommandListener("c2245", OnRemoveServerPush);
                // OnInfoList is raised before the illustrated ids are requested, so listeners see
                // it first.
                DispatchInfoList();
                RefIllustrated();
            });
            
        }


        //刷新图鉴
        public static void RefIllustrated()
        {
            // Cleared at once; if the response lacks FaeriesId it stays empty, and a null
            // conversion becomes a new empty list.
            faeriesIds.Clear();
            SocketConnection.SendAsyncDiscRetry("c4372", null, (result) =>
            {
                if (result.Data["FaeriesId"] != null)
                {
                    faeriesIds = SpUtil.ToUintList(result.Data["FaeriesId"]);
                    if (faeriesIds == null)
                    {
                        faeriesIds = new List<uint>();
                    }
                }
                DispatchIllustrated();
            });
            
        }

        /// <summary>
        /// Handles the removal push: each uid found in list is dropped and detached from its hero,
        /// and the event then receives every pushed uid, including ones not found.
        /// </summary>
        private static void OnRemoveServerPush(SpRpcResult obj)
        {
            if (obj.Data["Uid"] != null)
            {
                uint[] uids = SpUtil.ToUintArray(obj.Data["Uid"]);
                if (uids != null)
                {
                    for (int i = 0; i < uids.Length; i++)
                    {
                        uint uid = uids[i];
                        FaeriesInfo info = list.Find(p => p.uid == uid);
                        if (info != null)
                        {
                            list.Remove(info);
                            RemoveHero(info);
                        }
                    }
                    DispatchRemovePush(uids);
                }
            }
        }

        /// <summary>
        /// Does nothing when the faeries is not worn or when HeroManager no longer knows the hero.
        /// </summary>
        private static void RemoveHero(FaeriesInfo info)
        {
            if (info.heroUid != 0)
            {
                HeroInfo heroInfo = HeroManager.GetInfoByUid(info.heroUid);
                if (heroInfo != null)
                {
                    RemoveHeroDoblinInfo(heroInfo);
                }
            }
        }

        /// <summary>
        /// Handles the add push. New entries are appended in one batch, and their ids join
        /// faeriesIds without duplicates, so the illustrated set stays current without a new
        /// request. HotPropertyManager is told before the event fires.
        /// </summary>
        private static void OnAddServerPush(SpRpcResult obj)
        {
            SpObject[] objects = obj.Data.ToArray();
            if (objects != null)
            {
                List<FaeriesInfo> aList = new List<FaeriesInfo>();
                for (int i = 0; i < objects.Length; i++)
                {
                    FaeriesInfo aInfo = FaeriesInfo.CreateFromProto(objects[i]);
                    if (!faeriesIds.Contains(aInfo.faeriesId))
                    {
                        faeriesIds.Add(aInfo.faeriesId);
                    }
                    aList.Add(aInfo);
                }
                list.AddRange(aList);
                HotPropertyManager.AddFaeries(aList);
                DispatchAddPush(aList);
            }
        }

        //请求升级
        public static void ReqLevelUp(FaeriesInfo info, List<FaeriesUpItemInfo> infos)
        {
            // A null list sends nothing and raises no event.
            if (infos == null)
            {
                return;
            }
            //精灵
            List<uint> aFaeriesList = new List<uint>();
            //道具
            List<SpObject> aItemList = new List<SpObject>();

            // Expected exp gain, used only to predict the result when the response carries no
            // data.
            long exp = 0;

            for (int i = 0; i < infos.Count; i++)
            {
                FaeriesUpItemInfo aInfo = infos[i];
                if (aInfo.faeriesInfo != null)
                {
                    // A consumed faeries counts once, by uid, with its exp.
                    if (aInfo.useCount > 0)
                    {
                        aFaeriesList.Add(aInfo.faeriesInfo.uid);
                        exp += aInfo.exp;
                    }
                }
                else if (aInfo.itemInfo != null)
                {
                    // Items are sent as Id/Count pairs and add their exp multiplied by count.
                    if (aInfo.useCount > 0)
                    {
                        SpObject aTable = new SpObject();
                        aTable.Insert("Id", aInfo.itemInfo.itemId);
                        aTable.Insert("Count", aInfo.useCount);
                        aItemList.Add(aTable);
                        exp += aInfo.exp * aInfo.count;
                    }
                }
            }

            SpTable table = new SpTable();
            table.Insert("ItemList", new SpList<SpObject>(aItemList));
            table.Insert("Uid", info.uid);
            table.Insert("CostUid", new SpList<uint>(aFaeriesList));

            SocketConnection.SendAsyncDiscRetry("c4352", table, (result) =>
            {
                // Level before the update, compared afterwards to decide whether to show the
                // success tip.
                uint nowLv = info.level;
                if (result != null && result.Data != null)
                {
                    if (result.Data["Level"] != null)
                    {
                        info.level = result.Data["Level"].AsUint();
                    }
                    if (result.Data["Exp"] != null)
                    {
                        info.exp = result.Data["Exp"].AsUint();
                    }
                }
                else
                {
                    // Local prediction: add the expected exp, derive the level from the quality
                    // table, then cap it at the next phase's advanceLevel. Example: exp gives
                    // level 35 and the next phase's advanceLevel is 30, so level becomes 30. The
                    // level is only ever raised here.
                    info.exp += (uint)exp;
                    uint lv = FaeriesDefined.GetInstance().GetLevelByExp(info.def.quality, info.exp);
                    if (lv > info.level)
                    {
                        FaeriesAdvancedDefinition aDef = FaeriesDefined.GetInstance().GetAdvancedDef(info.faeriesId, (byte)(info.phase + 1));
                        if (aDef != null && aDef.advanceLevel < lv)
                        {
                            lv = aDef.advanceLevel;
                        }
                        info.level = lv;
                    }
                }

                if (nowLv != info.level)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("升级成功"));
                }
                // Raised whether or not the level changed.
                DispatchLevelUp(info);
            });
           
        }

        //请求突破
        public static void ReqBreach(FaeriesInfo info, List<FaeriesSelectItemInfo> selectList)
        {
            // Only entries with rawData above 0 are sent. Items send rawData as Count, faeries
            // send just their uid, and each list is added to the table only when it is non-empty.
            SpTable table = new SpTable();
            List<SpObject> itemList = new List<SpObject>();
            List<uint> faeriesList = new List<uint>();
            for (int i = 0; i < selectList.Count; i++)
            {
                FaeriesSelectItemInfo aInfo = selectList[i];
                if (aInfo.rawData > 0)
                {
                    SpObject aTable = new SpObject();
                    if (aInfo.itemInfo != null)
                    {
                        aTable.Insert("Id", aInfo.itemInfo.itemId);
                        aTable.Insert("Count", aInfo.rawData);
                        itemList.Add(aTable);
                    }
                    else if(aInfo.faeriesInfo != null)
                    {
                        faeriesList.Add(aInfo.faeriesInfo.uid);
                    }
                }
            }
            if (faeriesList.Count > 0)
            {
                table.Insert("CostUid", new SpList<uint>(faeriesList));
            }
            if (itemList.Count > 0)
            {
                table.Insert("ItemList", new SpList<SpObject>(itemList));
            }
            table.Insert("Uid", info.uid);
            // OpenGet before the send pairs with ShowItemList in the callback, the same pattern
            // ReqBlack and ReqDecompose follow.
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4353", table, (result) =>
            {
                // Phase is raised locally without reading the response; adDef reloads on its next
                // read because the phase changed.
                info.phase++;
                DispatchBreach(info);
                PropertyManager.ShowItemList();
            });
            
        }


        //请求重置
        public static void ReqBlack(FaeriesInfo info)
        {
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4354", new SpTable("Uid", info.uid), (result) =>
            {
                // Level and phase go back to 1 before the item list is shown and OnBlack is
                // raised.
                info.ToBlack();
                PropertyManager.ShowItemList();
                DispatchBlack(info);
            });
            
        }

        /// <summary>
        /// Sends all uids in one request. The callback does not touch list, which changes only
        /// through OnRemoveServerPush, and the parameterless DispatchBlack raises OnDecompose.
        /// </summary>
        public static void ReqDecompose(List<FaeriesInfo> infos)
        {
            List<uint> uids = new List<uint>();
            for (int i = 0; i < infos.Count; i++)
            {
                uids.Add(infos[i].uid);
            }
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4355", new SpTable("Uid", new SpList<uint>(uids)), (result) =>
            {
                PropertyManager.ShowItemList();
                DispatchBlack();
            });
            
        }
        
        //锁定
        public static void ReqLock(FaeriesInfo info)
        {
            // Sends the inverted current state (locked sends 0, unlocked sends 1) and flips isLock
            // once the callback runs.
            SocketConnection.SendAsyncDiscRetry("c4356", new SpTable("Uid", info.uid, "IsLock", info.isLock ? 0 : 1), (result) =>
            {
                info.isLock = !info.isLock;
                DispatchLock(info);
            });
            
        }

        //穿戴
        public static void ReqWear(HeroInfo heroInfo, FaeriesInfo info)
        {
            SocketConnection.SendAsyncDiscRetry("c4357", new SpTable("HeroUid", heroInfo.uid, "Uid", info.uid), (result) =>
            {
                // The hero's previous faeries, if any, is detached before the new uid is stored in
                // passHotData and on the new faeries.
                FaeriesInfo nowInfo = heroInfo.GetMyHeroFaeriesInfo();
                if (nowInfo != null)
                {
                    nowInfo.heroUid = 0;
                }
               
                heroInfo.passHotData[FaeriesUid] = info.uid.ToString();
                info.heroUid = heroInfo.uid;
                DispatchWear(heroInfo.uid, info.uid);
            });
        }

        //取下
        public static void ReqPut(HeroInfo heroInfo, FaeriesInfo info)
        {
            // Only the hero uid is sent; the event reports the uid of the info passed in, not one
            // read from the hero.
            SocketConnection.SendAsyncDiscRetry("c4358", new SpTable("HeroUid", heroInfo.uid), (result) =>
            {
                RemoveHeroDoblinInfo(heroInfo);
                DispatchPut(heroInfo.uid, info.uid);
            });
        }

        #endregion

        #region  派发
        /// <summary>
        /// Each event is a single public delegate raised only when non-null; assigning one with =
        /// instead of += replaces every other listener.
        /// </summary>
        public static Action OnInfoList;
        private static void DispatchInfoList()
        {
            if (OnInfoList != null)
            {
                OnInfoList();
            }
        }

        public static Action OnIllustrated;
        private static void DispatchIllustrated()
        {
            if (OnIllustrated != null)
            {
                OnIllustrated();
            }
        }

        public static Action<uint[]> OnRemovePush;
        private static void DispatchRemovePush(uint[] uids)
        {
            if (OnRemovePush != null)
            {
                OnRemovePush(uids);
            }
        }

        public static Action<List<FaeriesInfo>> OnAddPush;
        private static void DispatchAddPush(List<FaeriesInfo> infos)
        {
            if (OnAddPush != null)
            {
                OnAddPush(infos);
            }
        }

        public static Action<FaeriesInfo> OnLevelUp;
        private static void DispatchLevelUp(FaeriesInfo info)
        {
            if (OnLevelUp != null)
            {
                OnLevelUp(info);
            }
        }

        public static Action<FaeriesInfo> OnBreach;
        private static void DispatchBreach(FaeriesInfo info)
        {
            if (OnBreach != null)
            {
                OnBreach(info);
            }
        }

        public static Action<FaeriesInfo> OnBlack;
        private static void DispatchBlack(FaeriesInfo info)
        {
            if (OnBlack != null)
            {
                OnBlack(info);
            }
        }

        public static Action OnDecompose;
        /// <summary>
        /// Overload without a parameter; it raises OnDecompose, not OnBlack.
        /// </summary>
        private static void DispatchBlack()
        {
            if (OnDecompose != null)
            {
                OnDecompose();
            }
        }

        public static Action<FaeriesInfo> OnLock;
        private static void DispatchLock(FaeriesInfo info)
        {
            if (OnLock != null)
            {
                OnLock(info);
            }
        }

        public static Action<uint, uint> OnWear;
        private static void DispatchWear(uint heroUid, uint uid)
        {
            if (OnWear != null)
            {
                OnWear(heroUid, uid);
            }
        }

        public static Action<uint, uint> OnPut;
        private static void DispatchPut(uint heroUid, uint uid)
        {
            if (OnPut != null)
            {
                OnPut(heroUid, uid);
            }
        }

        #endregion
    }
}
