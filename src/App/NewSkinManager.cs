/*
 * Keeps the client-side list of owned skins (ClothesInfo) in step with the server and mirrors each
 * change onto heroes. ReqInitialize fills _list and activeIds from two requests and registers push
 * handlers that later add and remove skins. The Req* methods send a command and, on reply, update
 * local state before firing the matching On* event. A skin and the hero wearing it point at each
 * other through ClothesInfo.heroUid and the hero's "Skin" entry, which SetClothesInfo keeps
 * consistent, while GetClothesList, the sort comparers and IsActive read this shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App
{
    public static class NewSkinManager
    {
        #region 数据
        /// <summary>
        /// Backing store of owned skins; it is public and list returns this same instance, so
        /// callers share it.
        /// </summary>
        public static List<ClothesInfo> _list = new List<ClothesInfo>();
        //获取新皮肤列表
        public static List<ClothesInfo> list
        {
            get
            {
                return _list;
            }
        }
        /// <summary>
        /// 皮肤持有数没有限制
        /// </summary>
        public static int limitCount
        {
            // Set to int.MaxValue, so VerifyHeroCount refuses only when the count would pass that
            // value.
            get { return int.MaxValue; }
        }

        /// <summary>
        /// 皮肤实际持有数量
        /// </summary>
        public static int listCount
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Definition ids reported by the c4192 reply and extended by pushed additions; null until
        /// then, and IsActive treats null as none.
        /// </summary>
        public static List<uint> activeIds;

        /// <summary>
        /// Scratch buffers reused by GetClothesList; the list it returns is this one, so the next
        /// call clears it.
        /// </summary>
        private static List<ClothesInfo> _tempList = new List<ClothesInfo>();
        private static List<uint> _tempId = new List<uint>();
        #endregion

        #region 业务
        /// <summary>
        /// 取得新皮肤信息
        /// </summary>
        public static ClothesInfo GetInfoByUid(uint uid)
        {
            // Linear scan by uid; the first match wins, and null comes back when no skin has that
            // uid.
            for (int i = 0; i < _list.Count ; i++)
            {
                if (_list[i].uid == uid)
                {
                    return _list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 请求新角色服装方案
        /// </summary>
        public static void ReqInitialize(Action callback)
        {
            // Both requests go out at once and their replies are handled separately; callback runs
            // only after the c4186 list is rebuilt, must not be null, and does not wait for c4192.
            SocketConnection.SendAsyncDiscRetry("c4186", null,
                p =>
                {
                    Initialize(p);
                    callback();
                });

            //请求插图狂潮
            SocketConnection.SendAsyncDiscRetry("c4192", null, InitializeBook);
        }

        private static void InitializeBook(SpRpcResult obj)
        {
            // A reply without Id leaves activeIds null rather than an empty list.
            if (obj.Data["Id"] != null)
            {
                activeIds = obj.Data["Id"].ToUintList();
            }
            else
            {
                activeIds = null;
            }
        }

        private static void Initialize(SpRpcResult result)
        {
            // Clearing first makes this a full replace, so repeat calls do not duplicate entries.
            _list.Clear();
            // A null array is tolerated and leaves the list empty.
            SpObject[] data = result.Data.ToArray();

            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    ClothesInfo newInfo = ClothesInfo.CreateFromProto(data[i]);
                    // Entries whose skin or attribute definition cannot be resolved are logged and
                    // left out, so the skins stored here have both.
                    if ((null != newInfo.definition) && (null != newInfo.attrDef))
                    {
                        _list.Add(newInfo);
                    }
                    else
                    {
                        Debug.LogError("Skin definition = null:" + newInfo.id + " " + newInfo.level);
                    }
                }
            }

            // Removing before adding keeps a repeat initialize from registering each push handler
            // twice.
            SocketConnection.RemoveCommandListener("c2222", OnRemoveNewSkin);
            SocketConnection.AddCommandListener("c2222", OnRemoveNewSkin);

            SocketConnection.RemoveCommandListener("c2223", OnAddNewSkin);
            SocketConnection.AddCommandListener("c2223", OnAddNewSkin);

            DispatchNewSkinInit();
        }

        public static List<ClothesInfo> GetClothesList(HeroInfo info, bool needAll)
        {
            // Collects owned skins for the hero's unitId; with needAll it then appends a
            // placeholder for each listed definition of that unit the hero lacks, marked inactive
            // at level 1. Example: owned id 7 with definitions 7 and 9 gives owned 7 plus
            // placeholder 9.
            _tempList.Clear();
            _tempId.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                ClothesInfo temp = list[i];
                if (temp.skinDefinition.chara == info.unitId)
                {
                    _tempList.Add(temp);
                    _tempId.Add(temp.id);
                }
            }
            if (needAll)
            {
                List<ClothesDefinition> allClothesList = ClothesDefined.GetInstance().newSkinList;
                for (int i = 0; i < allClothesList.Count; i++)
                {
                    ClothesDefinition _ClothesDefinition = allClothesList[i];
                    // _tempId stops a definition id already present, from an owned skin or an
                    // earlier placeholder, from being added again.
                    if (_ClothesDefinition.skinDefinition.chara == info.unitId && _tempId.IndexOf(_ClothesDefinition.id) == -1)
                    {
                        ClothesInfo _ClothesInfo = new ClothesInfo(_ClothesDefinition.id);
                        _ClothesInfo.isActive = false;
                        _ClothesInfo.level = 1;
                        _tempList.Add(_ClothesInfo);
                        _tempId.Add(_ClothesDefinition.id);
                    }
                }
            }
            // Only the id buffer is cleared; _tempList stays filled for the caller.
            _tempId.Clear();
            return _tempList;
        }

        private static void OnAddNewSkin(SpRpcResult result)
        {
            // Handles pushed additions: a skin with both definitions is stored, recorded in the
            // item-get list and marked in activeIds.
            SpObject[] data = result.Data.ToArray();
            List<ClothesInfo> clothesList = new List<ClothesInfo>();
            for (int i=0;i<data.Length;i++)
            {
                
                ClothesInfo newInfo = ClothesInfo.CreateFromProto(data[i]);

                if ((null != newInfo.definition) && (null != newInfo.attrDef))
                {
                    clothesList.Add(newInfo);

                    _list.Add(newInfo);
                    AddGet(newInfo);
                    // activeIds is created on demand and holds each id once.
                    if(activeIds == null)
                    {
                        activeIds = new List<uint>();
                    }
                    if(activeIds.IndexOf(newInfo.id) == -1)
                    {
                        activeIds.Add(newInfo.id);
                    }
                    
                }
                else
                {
                    Debug.LogError("NewSkin definition = null" + newInfo.id + "_" + newInfo.level);
                }
            }
            // Fires even when no entry was valid, with an empty list.
            DispatchAddClothes(clothesList);
        }
        private static void AddGet(ClothesInfo info)
        {
            // Does nothing unless PropertyManager.isOpen is set; it reaches the private static
            // _heroGetList by reflection, and a missing or mistyped field yields null and is
            // skipped.
            if (PropertyManager.isOpen)
            {
                List<ItemGetInfo> itemList = ClassPrivateTool.GetStaticNoPublicField(typeof(PropertyManager), "_heroGetList") as List<ItemGetInfo>;
                if (null != itemList)
                {
                    ItemGetInfo _ItemGetInfo = null;
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        // Repeat gains of the same skin id raise one entry's count, so two pushes
                        // of id 7 leave count 2.
                        if (itemList[i].id == info.id && itemList[i].type == (byte)ItemGetInfo.Type.NEW_SKIN)
                        {
                            itemList[i].count++;
                            _ItemGetInfo = itemList[i];
                            break;
                        }
                    }

                    if (null == _ItemGetInfo)
                    {
                        _ItemGetInfo = new ItemGetInfo();
                        _ItemGetInfo.id = info.id;
                        _ItemGetInfo.count = 1;
                        _ItemGetInfo.type = (byte)ItemGetInfo.Type.NEW_SKIN;
                        itemList.Add(_ItemGetInfo);
                    }
                }
            }
        }

        private static void OnRemoveNewSkin(SpRpcResult obj)
        {
            // Each pushed uid that is found locally is unbound from its hero and dropped, and
            // unknown uids are skipped.
            if (obj != null && obj.Data["Uid"] != null)
            {
                uint[] id = obj.Data["Uid"].ToUintArray();
                for (int i = 0; i < id.Length; i++)
                {
                    ClothesInfo info = GetInfoByUid(id[i]);
                    if (info == null)
                    {
                        continue;
                    }
                    // A worn skin is unbound first, which clears that hero's Skin entry and
                    // skinId.
                    if (info.heroUid != 0)
                    {
                        HeroInfo heroInfo = HeroManager.GetInfoByUid(info.heroUid);
                        if (heroInfo != null)
                        {
                            heroInfo.SetClothesInfo(null);
                        }
                    }

                    if (info != null)
                    {
                        _list.Remove(info);
                    }
                    // Heroes of that unit still showing this definition id are reset to 0 only
                    // when no other owned copy shares the id.
                    if (null != info.skinDefinition && _list.Find(p => p.id == info.id) == null)
                    {
                        List<HeroInfo> heroList = HeroManager.GetHeroListByUnitId(info.skinDefinition.chara);
                        for (int j=0;j < heroList.Count; j++)
                        {
                            var _HeroInfo = heroList[j];
                            if (_HeroInfo.GetHeroShowClothes() == info.id)
                            {
                                _HeroInfo.SetHeroShowClothes(0);
                            }
                        }
                    }
                }
            }
            // Fires even when the message carried no uids.
            DispatchRemoveClothes();
        }

        /// <summary>
        /// 请求新皮肤升级
        /// </summary>
        public static void ReqNewLevelUp(uint uid, List<SpObject> costList)
        {
            // OpenGet before sending pairs with ShowItemList in the reply so gained items are
            // shown; ItemList is sent only for a non-empty costList, which must not be null.
            PropertyManager.OpenGet();
            SpTable pro = new SpTable();
            pro.Insert("Uid", uid);
            if (costList.Count > 0)
            {
                pro.Insert("ItemList", new SpList<SpObject>(costList));
            }

            SocketConnection.SendAsyncDiscRetry("c4187", pro,
                p =>
                {
                    RobotLevelUp(p, uid);
                    PropertyManager.ShowItemList("", (int)PropertySource.ReceiveAwardType.SelfOpen);
                    DispatchNewSkinLevelUp(uid);
                });
        }

        /// <summary>
        /// 请求隐藏皮肤
        /// </summary>
        public static void ReqHideSkin(HeroInfo info, bool isHide)
        {
            
        }

        private static void RobotLevelUp(SpRpcResult p, uint uid)
        {
            // Exp is required for any update; Level is applied only when the reply includes it.
            if (p.Data["Exp"] != null)
            {
                ClothesInfo info = GetInfoByUid(uid);
                if (info != null)
                {
                    info.exp = p.Data["Exp"].AsInt();
                    if (p.Data["Level"] != null)
                    {
                        info.level = p.Data["Level"].AsUint();
                    }
                }
            }
        }
        #region 穿戴皮肤
        public static void ReqNewSkinWear(ClothesInfo info, uint heroUid, uint clothesId)
        {
            // Without an owned skin only the display changes: no Uid is sent, and the hero's shown
            // clothes id is set to clothesId once the reply arrives.
            if (null == info)
            {
                SocketConnection.SendAsyncDiscRetry("c4188",
                    new SpTable("HeroUid", heroUid, "ClothesId", clothesId),
                    p =>
                    {
                        HeroInfo _HeroInfo = HeroManager.GetInfoByUid(heroUid);
                        if (null != _HeroInfo)
                        {
                            _HeroInfo.SetHeroShowClothes(clothesId);
                        }
                        DispatchNewSkinOnlyShow(heroUid);
                    });

                return;
            }
            // A skin worn by another hero is first taken off that hero, and the wear request goes
            // out only in the put-out callback, after local state is cleared.
            if (info.heroUid != 0 && info.heroUid != heroUid)
            {
                ReqNewSkinPutOut(info.heroUid, () =>
                {
                    SocketConnection.SendAsyncDiscRetry("c4188",
                    new SpTable("Uid",info.uid, "HeroUid", heroUid, "ClothesId", clothesId),
                    p =>
                    {
                        NewSkinWear(p, info.uid, heroUid, clothesId);
                        DispatchNewSkinWear(info.uid);
                    });
                });
            }
            else
            {
                SocketConnection.SendAsyncDiscRetry("c4188",
                        new SpTable("Uid", info.uid, "HeroUid", heroUid, "ClothesId", clothesId),
                        p =>
                        {
                            NewSkinWear(p, info.uid, heroUid, clothesId);
                            DispatchNewSkinWear(info.uid);
                        });
            }
        }

        private static void NewSkinWear(SpRpcResult p, uint uid, uint heroUid, uint clothesId)
        {
            // Skipped unless both the hero and the skin exist locally; the previous wearer loses
            // its shown id and binding before the new hero gets both.
            HeroInfo info = HeroManager.GetInfoByUid(heroUid);
            ClothesInfo clothes = GetInfoByUid(uid);
            if (clothes != null && info != null)
            {
                if (clothes.heroUid != 0)
                {
                    HeroInfo _heroInfo = HeroManager.GetInfoByUid(clothes.heroUid);
                    if (_heroInfo != null)
                    {
                        _heroInfo.SetHeroShowClothes(0);
                        _heroInfo.SetClothesInfo(null);
                    }
                }
                // If the same hero was already wearing it, it is cleared and then set again.
                info.SetHeroShowClothes(clothesId);
                info.SetClothesInfo(clothes);
            }
        }

        public static ClothesInfo GetSkinInfo(this HeroInfo info)
        {
            if (info == null)
            {
                return null;
            }

            // The binding lives in the hero's emptyHotObject under the key Skin; any missing step,
            // or a value that is not a ClothesInfo, yields null.
            if (info.emptyHotObject != null)
            {
                if (info.emptyHotObject.ContainsKey("Skin"))
                {
                    return info.emptyHotObject["Skin"] as ClothesInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// 设置角色绑定皮肤
        /// </summary>
        public static void SetClothesInfo(this HeroInfo info, ClothesInfo skinInfo)
        {
            // Keeps the two-way link: the hero's Skin entry and the skin's heroUid point at each
            // other, and skinId mirrors the skin's definition id.
            if (info.emptyHotObject == null)
            {
                info.emptyHotObject = new Dictionary<string, object>();
            }

            // Clearing resets any old skin's heroUid to 0 and sets skinId to 0.
            if (skinInfo == null)
            {
                if (info.emptyHotObject.ContainsKey("Skin"))
                {
                    ClothesInfo clothesInfo = info.emptyHotObject["Skin"] as ClothesInfo;
                    clothesInfo.heroUid = 0;
                    info.emptyHotObject.Remove("Skin");
                }
                info.skinId = 0;
            }
            else
            {
                // A skin still bound to a different hero is first unbound there, which also fires
                // that hero's skin-changed event.
                HeroInfo heroInfo = HeroManager.GetInfoByUid(skinInfo.heroUid);
                if (heroInfo != null && heroInfo.uid != info.uid)
                {
                    SetClothesInfo(heroInfo, null);
                }

                // The hero's previous skin, if any, is released before the new one is stored.
                if (info.emptyHotObject.ContainsKey("Skin"))
                {
                    ClothesInfo clothesInfo = info.emptyHotObject["Skin"] as ClothesInfo;
                    clothesInfo.heroUid = 0;
                }
                info.emptyHotObject["Skin"] = skinInfo;
                skinInfo.heroUid = info.uid;
                info.skinId = skinInfo.skinDefinition.id;
            }

            // Fires on both binding and clearing.
            HeroManager.DispathHeroSkinChanged(info,(byte)HeroManager.DispatchHeroSkinType.SKIN);
        }
        #endregion

        #region 脱装备
        public static void ReqNewSkinPutOut(uint heroUid, Action callback = null)
        {
            // callback runs after local state is cleared and the put-out event is raised, which
            // ReqNewSkinWear relies on.
            SocketConnection.SendAsyncDiscRetry("c4189", new SpTable("HeroUid", heroUid),
                p =>
                {
                    NewSkinPutOut(p, heroUid);
                    DispatchNewSkinPutOut(heroUid);
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        private static void NewSkinPutOut(SpRpcResult p, uint heroUid)
        {
            // Clears both the shown clothes id and the skin binding; a hero not held locally is
            // ignored, but the event still fires.
            HeroInfo info = HeroManager.GetInfoByUid(heroUid);
            if (info != null)
            {
                info.SetHeroShowClothes(0);
                info.SetClothesInfo(null);
            }
            DispatchNewSkinPutOut(heroUid);
        }
        #endregion

        #region 锁定/解锁
        /// <param name="isLock">true/false代表锁/解锁</param>
        public static void ReqClothesLock(uint uid, bool isLock)
        {
            // The local lock flag is set from the requested value once the reply arrives, not from
            // reply data.
            SocketConnection.SendAsyncDiscRetry("c4191", new SpTable("Uid", uid, "IsLock", isLock),
                p =>
                {
                    NewSkinLock(p, uid, isLock);
                    DispatchClothesLock(uid);
                });
        }

        private static void NewSkinLock(SpRpcResult p, uint uid, bool isLock)
        {
            ClothesInfo info = GetInfoByUid(uid);
            if (info != null)
            {
                info.isLock = isLock;
            }
        }
        #endregion

        #region 分解
        /// <summary>
        /// Uids selected for decomposition; emptied when the decompose reply arrives.
        /// </summary>
        public static List<uint> disposeSelect = new List<uint>();

        /// <summary>
        /// 请求新皮肤分解
        /// </summary>
        public static void ReqRobotDispose(List<uint> uids)
        {
            PropertyManager.OpenGet();
            // Reply handling clears the selection, then shows gained items and fires the decompose
            // event.
            SocketConnection.SendAsyncDiscRetry("c4190", new SpTable("Uid", new SpList<uint>(uids)),
                p =>
                {
                    disposeSelect.Clear();
                    RobotDecompose(p, uids);
                    PropertyManager.ShowItemList("", (int)PropertySource.ReceiveAwardType.SelfOpen);
                    DispatchClothesDecompose();
                });
        }
        #endregion
        #endregion
        #region 图鉴
        /// <summary>
        /// 排序服装图鉴
        /// </summary>
        public static int SortClothesBook(ClothesDefinition a, ClothesDefinition b)
        {
            // Higher star comes first, then lower id: star 5 sorts before star 3, and two star-4
            // entries with ids 9 and 12 put 9 first.
            if (a.star > b.star)
            {
                return -1;
            }
            else if (a.star < b.star)
            {
                return 1;
            }

            if (a.id > b.id)
            {
                return 1;
            }
            else if (a.id < b.id)
            {
                return -1;
            }

            return 0;
        }
        #endregion

        #region 排序
        /// <summary>
        /// 排序服装
        /// </summary>
        public static int SortClothesList(ClothesInfo a, ClothesInfo b)
        {
            // Worn skins come first, then higher level, then book order, so an unworn level 10
            // still follows a worn level 2.
            if (a.heroUid != 0 && b.heroUid == 0)
            {
                return -1;
            }
            else if (a.heroUid == 0 && b.heroUid != 0)
            {
                return 1;
            }
            if (a.level > b.level)
            {
                return -1;
            }
            else if (a.level < b.level)
            {
                return 1;
            }
            return SortClothesBook(a.definition, b.definition);
        }
        #endregion

        #region 新角色分解通知
        public static Action OnNewSkinInit = null;
        public static Action<uint> OnNewSkinLevelUp = null;
        public static Action<uint> OnNewSkinRankUp = null;
        public static Action<uint> OnNewSkinWear = null;
        public static Action<uint> OnNewSkinOnlyShow = null;
        public static Action<uint> OnNewSkinPut = null;
        public static Action OnNewSkinRemove = null;
        public static Action<List<ClothesInfo>> OnNewSkinAdd = null;
        public static Action<uint> OnNewSkinLock = null;
        public static Action OnNewSkinDecompose = null;
        public static Action<uint> OnHideSkin = null;

        //分解
        private static void RobotDecompose(SpRpcResult p, List<uint> uids)
        {
        }

        private static void DispatchNewSkinInit()
        {
            // Each Dispatch method invokes its event only when a handler is attached.
            if (OnNewSkinInit != null)
            {
                OnNewSkinInit();
            }
        }

        private static void DispatchNewSkinLevelUp(uint uid)
        {
            if (OnNewSkinLevelUp != null)
            {
                OnNewSkinLevelUp(uid);
            }
        }

        private static void DispatchNewSkinRankUp(uint uid)
        {
            if (OnNewSkinRankUp != null)
            {
                OnNewSkinRankUp(uid);
            }
        }

        private static void DispatchNewSkinWear(uint uid)
        {
            if (OnNewSkinWear != null)
            {
                OnNewSkinWear(uid);
            }
        }

        private static void DispatchNewSkinOnlyShow(uint heroUid)
        {
            if (OnNewSkinOnlyShow != null)
            {
                OnNewSkinOnlyShow(heroUid);
            }
        }

        private static void DispatchNewSkinPutOut(uint heroUid)
        {
            if (OnNewSkinPut != null)
            {
                OnNewSkinPut(heroUid);
            }
        }

        private static void DispatchRemoveClothes()
        {
            if (OnNewSkinRemove != null)
            {
                OnNewSkinRemove();
            }
        }

        private static void DispatchAddClothes(List<ClothesInfo> list)
        {
            if (OnNewSkinAdd != null)
            {
                OnNewSkinAdd(list);
            }
        }

        private static void DispatchClothesLock(uint uid)
        {
            if (OnNewSkinLock != null)
            {
                OnNewSkinLock(uid);
            }
        }

        private static void DispatchClothesDecompose()
        {
            if (OnNewSkinDecompose != null)
            {
                OnNewSkinDecompose();
            }
        }
        #endregion

        #region 限制验证
        public static bool VerifyHeroCount(long addNewNum, bool isAlert = true)
        {
            // The sum is a long, so adding to listCount cannot overflow before the compare; 10
            // owned plus 5 is far below the limit and passes.
            if (listCount + addNewNum > limitCount)
            {
                if (isAlert)
                {
                    ShowLimitAlert();
                }
                return false;
            }
            return true;
        }

        private static void DispatchHideSkin(uint heroUid)
        {
            if (OnHideSkin != null)
            {
                OnHideSkin(heroUid);
            }
        }

        public static void ShowLimitAlert()
        {
            // Shows a floating tip with the localized limit message.
            UIManager.ShowFloatTips(LangDefined.GetText("皮肤持有数已达上限！请扩展上限后领取"), 1);
        }
        #endregion

        #region 辅助
        public static bool IsActive(uint id)
        {
            // Null activeIds means no data, so every id reads as inactive.
            if (activeIds == null)
            {
                return false;
            }
            return !(activeIds.IndexOf(id) == -1);
        }
        #endregion
    }
}
