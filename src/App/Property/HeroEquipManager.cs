/*
 * Keeps a per-hero magic library of numbered slots, each holding a magic id and an attribute id,
 * working alongside EquipManager. Private static fields and a private dispatch method of
 * EquipManager are reached through ClassPrivateTool. Slots are stored in the hero's emptyHotObject
 * under "MagicLib" as a List<HeroMagicLibInfo>, found by their index field rather than list
 * position. Unlocking adds slots, saving writes EquipManager's pending ids into a slot, and
 * selecting copies a slot's ids into the hero's MagicInfo. Each step raises its event after the
 * server reply.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Property
{
    /// <summary>
    /// index is the slot number that lookups match with Find; it is not the position in the list.
    /// </summary>
    public class HeroMagicLibInfo
    {
        public int index;
        public uint id;
        public uint magicAttrId;
        public bool isLock = false;
    }

    public class HotfixEquipManager
    {
        public static Action<uint> OnUnlockMagicLib;

        public static Action<uint> OnMagicLibSelect;

        /// <summary>
        /// Returns false without sending when heroInfo is null, when _heroMagicUid is 0, or when
        /// _heroMagicUid belongs to another hero. Returns true once the request is sent, which does
        /// not mean it succeeded.
        /// </summary>
        public static bool HotfixReqMagicChangeSave(HeroInfo heroInfo, int index)
        {
            uint _heroMagicUid = (uint)ClassPrivateTool.GetStaticNoPublicField(typeof(EquipManager), "_heroMagicUid");

            if (heroInfo == null || _heroMagicUid == 0 || _heroMagicUid != heroInfo.uid)
            {
                return false;
            }

            // _magicId and _magicAttrId are read when the reply arrives, not when the request is
            // sent. Slot 1 also becomes the hero's equipped magic through ChangeHeroEquipMagic;
            // other slots only update the library entry. A missing library or slot still leads to
            // the dispatch and cleanup below.
            Action<SpRpcResult> changeInfoHandler = delegate (SpRpcResult result)
            {
                uint _magicId = (uint)ClassPrivateTool.GetStaticNoPublicField(typeof(EquipManager), "_magicId");
                uint _magicAttrId = (uint)ClassPrivateTool.GetStaticNoPublicField(typeof(EquipManager), "_magicAttrId");

                if (index == 1)
                {
                    HeroManager.ChangeHeroEquipMagic(heroInfo, _magicId, _magicAttrId);
                }

                if (heroInfo.emptyHotObject != null)
                {
                    List<HeroMagicLibInfo> libList = null;
                    object value;
                    if (heroInfo.emptyHotObject.TryGetValue("MagicLib", out value))
                    {
                        libList = value as List<HeroMagicLibInfo>;
                        if (libList != null)
                        {
                            HeroMagicLibInfo libInfo = libList.Find(p =>
                            {
                                return p.index == index;
                            });

                            if (libInfo != null)
                            {
                                libInfo.id = _magicId;
                                libInfo.magicAttrId = _magicAttrId;
                            }
                        }
                    }
                }
                // DispatchEquipMagicChangeSave runs before CleanMagicAttrId, so listeners receive
                // the pending ids before cleanup.
                ClassPrivateTool.CallStaticMethod(typeof(EquipManager), "DispatchEquipMagicChangeSave", new object[] { heroInfo.uid, _magicId, _magicAttrId });
                EquipManager.CleanMagicAttrId();
            };

            Action<SpRpcResult> changeInfoPromptHandler = delegate (SpRpcResult result)
            {
                // Here CleanMagicAttrId runs before the fields are read, so the dispatched ids are
                // whatever remains after cleaning, the reverse of the success handler's order.
                EquipManager.CleanMagicAttrId();
                uint _magicId = (uint)ClassPrivateTool.GetStaticNoPublicField(typeof(EquipManager), "_magicId");
                uint _magicAttrId = (uint)ClassPrivateTool.GetStaticNoPublicField(typeof(EquipManager), "_magicAttrId");
                ClassPrivateTool.CallStaticMethod(typeof(EquipManager), "DispatchEquipMagicChangeSave", new object[] { heroInfo.uid, _magicId, _magicAttrId });
                // Error 400 also shows an alert; for any other error, only the dispatch above
                // happens.
                if (result.Error == 400)
                {
                    UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("离线时间过长,转换数据已失效"));
                }
            };

            SpTable changeParams = new SpTable(new object[] {
            "Index", index
            });

            SocketConnection.SendAsyncDiscRetry("c3509", changeParams, changeInfoHandler, changeInfoPromptHandler);

            return true;
        }


        /// <summary>
        /// Uses SendAsync rather than the retry variant. On reply, the hero is looked up by uid; if
        /// the hero is not found, nothing is stored but OnUnlockMagicLib is still raised.
        /// </summary>
        public static void ReqUnlockMagicLib(uint uid, int index)
        {
            Action<SpRpcResult> changeInfoHandler = delegate (SpRpcResult result)
            {
                HeroInfo heroInfo = HeroManager.GetInfoByUid(uid);
                if (heroInfo != null)
                {
                    if (heroInfo.emptyHotObject == null)
                    {
                        heroInfo.emptyHotObject = new Dictionary<string, object>();
                    }

                    List<HeroMagicLibInfo> libList = null;
                    object value;
                    if (heroInfo.emptyHotObject.TryGetValue("MagicLib", out value))
                    {
                        libList = value as List<HeroMagicLibInfo>;
                    }
                    if (libList == null)
                    {
                        libList = new List<HeroMagicLibInfo>();
                        heroInfo.emptyHotObject["MagicLib"] = libList;
                    }
                    // An empty library is first seeded with slot 1 taken from the current
                    // magicInfo. For example, a first unlock of index 2 yields slot 1 holding the
                    // current equipId and magicAttrId, then slot 2 with ids 0. Unlocking index 1
                    // finds the seeded slot, so no duplicate is added.
                    if (libList.Count <= 0)
                    {
                        MagicInfo magicInfo = heroInfo.magicInfo;
                        if (magicInfo != null)
                        {
                            HeroMagicLibInfo firstLibInfo = new HeroMagicLibInfo();
                            firstLibInfo.index = 1;
                            firstLibInfo.id = magicInfo.equipId;
                            firstLibInfo.magicAttrId = magicInfo.magicAttrId;
                            libList.Add(firstLibInfo);
                        }
                    }

                    HeroMagicLibInfo libInfo = libList.Find(p =>
                    {
                        return p.index == index;
                    });

                    if (libInfo == null)
                    {
                        libInfo = new HeroMagicLibInfo();
                        libInfo.index = index;
                        libList.Add(libInfo);
                    }
                }

                DispatchUnlockMagicLib(uid);
            };

            SpTable changeParams = new SpTable(new object[] {
            "Uid",uid
            ,"Index",index
            });

            SocketConnection.SendAsync("c4195", changeParams, changeInfoHandler, null);
        }

        /// <summary>
        /// Returns without sending when heroInfo is null. On reply, the slot's ids are copied into
        /// magicInfo and the slot number is stored as a string under passHotData "MagicIndex", so
        /// index 3 becomes "3". If the slot or the library is missing, magicInfo is left unchanged,
        /// but OnMagicLibSelect is still raised.
        /// </summary>
        public static void ReqMagicLibSelect(HeroInfo heroInfo, int index)
        {
            if (heroInfo == null)
            {
                return;
            }

            Action<SpRpcResult> changeInfoHandler = null;
            changeInfoHandler = delegate (SpRpcResult result)
            {
                MagicInfo magicInfo = heroInfo.magicInfo;
                if (magicInfo != null)
                {
                    List<HeroMagicLibInfo> libList = null;
                    object value;
                    if (heroInfo.emptyHotObject != null && heroInfo.emptyHotObject.TryGetValue("MagicLib", out value))
                    {
                        libList = value as List<HeroMagicLibInfo>;
                        if (libList != null)
                        {
                            HeroMagicLibInfo libInfo = libList.Find(p =>
                            {
                                return p.index == index;
                            });

                            if (libInfo != null)
                            {
                                magicInfo.equipId = libInfo.id;
                                magicInfo.magicAttrId = libInfo.magicAttrId;
                                magicInfo.passHotData["MagicIndex"] = libInfo.index.ToString();
                            }
                        }
                    }
                }

                DispatchMagicLibSelect(heroInfo.uid);
            };

            SpTable sendParams = new SpTable(new object[] {
                "Uid",heroInfo.uid
                ,"Index",index
            });

            SocketConnection.SendAsyncDiscRetry("c4196", sendParams, changeInfoHandler, null);
        }


        /// <summary>
        /// Raises the event only when there are subscribers. Unlike GemstoneManager's dispatchers,
        /// these are private, so only this class raises them.
        /// </summary>
        private static void DispatchUnlockMagicLib(uint uid)
        {
            if (OnUnlockMagicLib != null)
            {
                OnUnlockMagicLib(uid);
            }
        }

        private static void DispatchMagicLibSelect(uint uid)
        {
            if (OnMagicLibSelect != null)
            {
                OnMagicLibSelect(uid);
            }
        }
    }
}
