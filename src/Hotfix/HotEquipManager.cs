/*
 * Keeps the client's equipment list and hero equipment in step with server replies. OnEquipUpdate
 * merges added equipment into EquipManager.list and splits each added count: one
 * HotPropertyManager.AddEquipInfo call per activated inscription, and the rest goes to
 * PropertyManager.AddEquip. OnRemoveEquip lowers counts, and either drops the entry or refreshes
 * its inscription group. ReqEquipUp and ReqMagicUp build requests whose reply callbacks update the
 * hero and compare fight power or attributes. Every result is announced by calling a non-public
 * Dispatch method of EquipManager by name through ClassPrivateTool.CallStaticMethod, so those
 * method names and argument lists must match.
 */
using System;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils.Pool;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix {

    [AutoInitAndRelease, ReplaceType(typeof(EquipManager))]
    class HotEquipManager {




        #region OnEquipUpdate(添加装备
        /// <summary>
        /// Handles each pushed record separately. A known Id has its count raised; an unknown Id is
        /// built as a new EquipInfo. After either branch, DispatchEquipAdd fires with the entry and
        /// the Unload flag.
        /// </summary>
        [ReplaceFunction]
        static void OnEquipUpdate(SpRpcResult obj) {
            SpObject[] equipArray = obj.Data.ToArray();
            if (equipArray != null) {
                // The new entries built below are appended to this shared list, not to a copy.
                List<EquipInfo> hotEquipList = EquipManager.list;

                for (int i = 0; i < equipArray.Length; i++) {
                    SpObject equip = equipArray[i];

                    EquipInfo localEquip = EquipManager.GetEquipInfo(equip["Id"].AsUint());
                    if (localEquip != null) {
                        // The old group is read here, before SetEquipInscriptionGroupInfo
                        // overwrites it, because the comparison below needs both the old and new
                        // slot counts.
                        EquipInscriptionGroupInfo oldEquipInscriptionInfoGroup = HotEquipInfoUtil.GetEquipInscriptionGroupInfo(localEquip);
                        int equipCount = equip["Count"].AsInt();
                        localEquip.count += equipCount;
                        // Each activated inscription that gets its own property entry uses up one
                        // unit of the added count. Whatever is left over is added as plain
                        // equipment at the end.
                        int leftEquipCount = equipCount;     // 使用数量
                        EquipInscriptionGroupInfo newEquipInscriptionInfoGroup = EquipInscriptionGroupInfo.CreateFromProto(equip, localEquip.equipId);

                        // 有铭文信息的才进行操作
                        if(newEquipInscriptionInfoGroup != null) {
                            // 赋值
                            HotEquipInfoUtil.SetEquipInscriptionGroupInfo(localEquip, newEquipInscriptionInfoGroup);

                            // Any exception in the inscription handling is caught and ignored, so
                            // the leftover count below is still passed to
                            // PropertyManager.AddEquip.
                            try {
                                // 为空代表初始状态，则只检查合成数量
                                if(oldEquipInscriptionInfoGroup == null) {
                                    // 系统直接添加的
                                    using (Dictionary<int, EquipInscriptionInfo>.Enumerator enumerator = newEquipInscriptionInfoGroup.dict.GetEnumerator()) {
                                        while (enumerator.MoveNext()) {
                                            KeyValuePair<int, EquipInscriptionInfo> keyValue = enumerator.Current;

                                            // 如果没激活的也不处理战力
                                            if (leftEquipCount > 0 && keyValue.Value.activationList.Count > 0) {
                                                HotPropertyManager.AddEquipInfo(localEquip.equipId, keyValue.Value);
                                                --leftEquipCount;
                                            }
                                        }
                                    }
                                } else {
                                    // 更换槽位数量增加，需要额外添加战力
                                    if(newEquipInscriptionInfoGroup.dict.Count > oldEquipInscriptionInfoGroup.dict.Count) {
                                        // 允许使用的，不是旧有的则算战力
                                        int slotCount = newEquipInscriptionInfoGroup.dict.Count - oldEquipInscriptionInfoGroup.dict.Count;

                                        using (Dictionary<int, EquipInscriptionInfo>.Enumerator enumerator = newEquipInscriptionInfoGroup.dict.GetEnumerator()) {
                                            while (enumerator.MoveNext()) {
                                                KeyValuePair<int, EquipInscriptionInfo> keyValue = enumerator.Current;
                                                // A key already in the old group is treated as
                                                // existing and is skipped. A new key must also be
                                                // activated, and both the count budget and the slot
                                                // budget must stay positive.
                                                if (!oldEquipInscriptionInfoGroup.dict.ContainsKey(keyValue.Key) && leftEquipCount > 0 
                                                    && keyValue.Value.activationList.Count > 0 && slotCount > 0) {
                                                    HotPropertyManager.AddEquipInfo(localEquip.equipId, keyValue.Value);
                                                    --leftEquipCount;
                                                    --slotCount;
                                                }
                                            }
                                        }
                                    }
                                }
                            } catch {
                            }
                        }

                        // If no inscription group was parsed, leftEquipCount still equals Count,
                        // and the whole addition goes here.
                        if (leftEquipCount > 0) {
                            PropertyManager.AddEquip(localEquip.equipId, leftEquipCount);
                        }
                    } else {
                        // The count comes from the proto, so localCount starts at the full
                        // received amount. Units not taken by activated inscriptions fall through
                        // to AddEquip.
                        localEquip = EquipInfo.ToFromProto(equip, null);
                        localEquip.isNew = true;
                        // 加上数量
                        int localCount = localEquip.count;
                        // An entry with no definition is never added to the list and gets no
                        // property entries, but it is still passed to DispatchEquipAdd below.
                        if (localEquip.definition != null) {
                            hotEquipList.Add(localEquip);
                            try {
                                // 如果是初次创建，需要添加新的战力
                                EquipInscriptionGroupInfo localEquipInscriptionGroupInfo = HotEquipInfoUtil.GetEquipInscriptionGroupInfo(localEquip);
                                if (localEquipInscriptionGroupInfo != null) {
                                    using (Dictionary<int, EquipInscriptionInfo>.Enumerator enumerator = localEquipInscriptionGroupInfo.dict.GetEnumerator()) {
                                        while (enumerator.MoveNext()) {
                                            KeyValuePair<int, EquipInscriptionInfo> keyValue = enumerator.Current;

                                            // 如果没激活的也不处理战力
                                            if (localCount > 0 && keyValue.Value.activationList.Count > 0) {
                                                HotPropertyManager.AddEquipInfo(localEquip.equipId, keyValue.Value);
                                                --localCount;
                                            }
                                        }
                                    }
                                }
                            } catch {
                            }
                            if (localCount > 0) {
                                PropertyManager.AddEquip(localEquip.equipId, localCount);
                            }
                        }
                    }
                    // Unload is optional in the record and defaults to false when the field is
                    // absent.
                    bool unload = false;
                    if (equip["Unload"] != null) {
                        unload = equip["Unload"].AsBoolean();
                    }
                    
                    ClassPrivateTool.CallStaticMethod(typeof(EquipManager), "DispatchEquipAdd", localEquip, unload);
                }
            }
        }


        #endregion


        #region 删除装备
        /// <summary>
        /// Ids not found locally are skipped with no dispatch. When a count drops to zero or below,
        /// the entry leaves the list. DispatchEquipRemove still fires for it, with the non-positive
        /// count.
        /// </summary>
        [ReplaceFunction]
        static void OnRemoveEquip(SpRpcResult obj) {
            SpObject[] equipArray = obj.Data.ToArray();
            if (equipArray != null) {
                List<EquipInfo> hotEquipList = EquipManager.list;

                for (int i = 0; i < equipArray.Length; i++) {
                    SpObject equip = equipArray[i];

                    EquipInfo localEquip = EquipManager.GetEquipInfo(equip["Id"].AsUint());
                    if (localEquip != null) {
                        int equipCount = equip["Count"].AsInt();
                        localEquip.count -= equipCount;
                        if (localEquip.count <= 0) {
                            hotEquipList.Remove(localEquip);
                        } else {
                            // 装备数量变化，装备的铭文特殊属性要改变
                            EquipInscriptionGroupInfo equipInscriptionGroupInfo = EquipInscriptionGroupInfo.CreateFromProto(equip, localEquip.equipId);
                            if(equipInscriptionGroupInfo != null) {
                                HotEquipInfoUtil.SetEquipInscriptionGroupInfo(localEquip, equipInscriptionGroupInfo);
                            } else {
                                HotEquipInfoUtil.ClearEquipInscriptionGroupInfo(localEquip);
                            }
                        }
                        ClassPrivateTool.CallStaticMethod(typeof(EquipManager), "DispatchEquipRemove", localEquip);
                    }
                }
            }
        }


        #endregion


        #region 装备强化


        #region 装备升阶
        /// <summary>
        /// Merges the cost list into one EquipEnhanceCostInfo per type and id pair, serialises it
        /// as the ItemList, and sends it with the hero uid and equipment id. The reply callback
        /// shows obtained items, reports a fight-power rise, moves the hero from id to nextId, and
        /// dispatches DispatchEquipUp.
        /// </summary>
        [ReplaceFunction]
        public static void ReqEquipUp(HeroInfo heroInfo, uint id, List<EquipRankUpInfo> costList, uint nextId) {
            Action<SpRpcResult> action = null;
            List<EquipEnhanceCostInfo> costProtoList = new List<EquipEnhanceCostInfo>();
            for (int i = 0; i < costList.Count; i++) {
                EquipRankUpInfo rankUpInfo = costList[i];
                // A cost with no itemInfo is an equipment cost and is keyed by ObjType.Equip and
                // equipId. All other costs are keyed by ObjType.Item and itemId.
                if(rankUpInfo.itemInfo == null) {
                    EquipEnhanceCostInfo rankUpProtoInfo = costProtoList.Find(p => p.type == (int)ObjType.Equip && p.id == rankUpInfo.equipInfo.equipId);
                    if (rankUpProtoInfo == null) {
                        rankUpProtoInfo = new EquipEnhanceCostInfo((int)ObjType.Equip, rankUpInfo.equipInfo.equipId);
                        costProtoList.Add(rankUpProtoInfo);
                    }

                    // For equipment with an inscription, each inscription uid is listed once in
                    // Enhance, and its useCount is added only the first time that uid appears. Two
                    // costs sharing one uid therefore add a single count.
                    EquipInscriptionInfo equipInscriptionInfo = HotEquipInfoUtil.GetEquipInscriptionInfo(rankUpInfo.equipInfo);
                    if(equipInscriptionInfo != null) {
                        if (!rankUpProtoInfo.enhanceList.Contains(equipInscriptionInfo.uid)) {
                            rankUpProtoInfo.enhanceList.Add(equipInscriptionInfo.uid);
                            rankUpProtoInfo.count += rankUpInfo.useCount;
                        }
                    } else {
                        // Equipment with no inscription just sums useCount. Two plain costs of
                        // equipId 7 with useCount 1 each give one entry with Count 2.
                        rankUpProtoInfo.count += rankUpInfo.useCount;
                    }
                } else {
                    EquipEnhanceCostInfo rankUpProtoInfo = costProtoList.Find(p => p.type == (int)ObjType.Item && p.id == rankUpInfo.itemInfo.itemId);
                    if (rankUpProtoInfo == null) {
                        rankUpProtoInfo = new EquipEnhanceCostInfo((int)ObjType.Item, rankUpInfo.itemInfo.itemId);
                        costProtoList.Add(rankUpProtoInfo);
                    }
                    rankUpProtoInfo.count += rankUpInfo.useCount;

                }




            }

            List<SpObject> costSPList = new List<SpObject>();
            for (int i = 0; i < costProtoList.Count; i++) {
                SpObject costInfo = new SpObject();
                EquipEnhanceCostInfo protoInfo = costProtoList[i];
                costInfo.Insert("Id", protoInfo.id);
                costInfo.Insert("Count", protoInfo.count);
                // Enhance is written only when at least one inscription uid was collected. Entries
                // for items and plain equipment carry Id, Count and Type only.
                if (protoInfo.enhanceList.Count > 0) {
                    costInfo.Insert("Enhance", new SpList<int>(protoInfo.enhanceList));
                }
                costInfo.Insert("Type", protoInfo.type);
                costSPList.Add(costInfo);
            }

            // The fight power is recorded before the request is sent. The callback reads
            // heroInfo.fightPower again after the reply to get the difference.
            int lastFight = 0;
            // 有英雄再统计战斗力
            if (heroInfo != null) {
                lastFight = heroInfo.fightPower;
            }
            action = delegate (SpRpcResult sp) {
                EquipDefinition info = EquipDefined.GetInstance().GetEquipDefinition(nextId);

                PropertyManager.ShowItemList("", 1);

                // The tip appears only when a starting value was recorded and the new value is
                // strictly higher. A drop or an unchanged value shows nothing.
                if(lastFight != 0 && heroInfo != null) {
                    int nowFight = heroInfo.fightPower;

                    if(nowFight > lastFight) {
                        UIManager.ShowFloatFightPowerChangeTips(lastFight, nowFight, false);
                    }
                }

                if (heroInfo != null)
                    HeroManager.ChangeHeroEquip(heroInfo, id, nextId);

                ClassPrivateTool.CallStaticMethod(typeof(EquipManager), "DispatchEquipUp", id, nextId);
            };
            // OpenGet runs before the send, and the reply calls PropertyManager.ShowItemList("",
            // 1). This is the same pairing used by SendAwardToServer.
            PropertyManager.OpenGet();
            // Uid is taken from heroInfo only when a hero is given; otherwise the default is sent.
            SocketConnection.SendAsyncDiscRetry(
                "c3504",
                new SpTable("Uid", heroInfo != null ? heroInfo.uid : 0, "Id", id, "ItemList", new SpList<SpObject>(costSPList)),
                action);
        }


        #endregion


        #region 幻化洗炼
        /// <summary>
        /// Passes the hero and the constant 1 to HotfixEquipManager.HotfixReqMagicChangeSave and
        /// returns its result.
        /// </summary>
        [ReplaceFunction]
        public static bool ReqMagicChangeSave(HeroInfo heroInfo)
        {
            return HotfixEquipManager.HotfixReqMagicChangeSave(heroInfo, 1);
        }


        #endregion


        #region 幻化升阶
        /// <summary>
        /// Does nothing without a hero or with eqipId 0. The reply updates the hero's equipment and
        /// the magic library entry, then dispatches the attribute change.
        /// </summary>
        [ReplaceFunction]
        public static void ReqMagicUp(HeroInfo heroInfo, uint eqipId, uint nextId, bool isLock = false)
        {
            if (heroInfo == null || eqipId == 0)
            {
                return;
            }
            Action<SpRpcResult> callback = null;
            callback = delegate (SpRpcResult result)
            {
                // AttrId is optional in the reply and stays 0 when absent. The same value is
                // passed to ChangeHeroEquip and stored in the library entry.
                uint magicAttrId = 0;
                if (result.Data["AttrId"] != null)
                {
                    magicAttrId = result.Data["AttrId"].AsUint();
                }
                EquipDefinition definison = EquipDefined.GetInstance().GetEquipDefinition(nextId);
                // The ItemGetPanel with a single entry for nextId is shown only when the next
                // definition exists and its artifactGrowId is 0.
                if (definison != null && definison.artifactGrowId == 0)
                {
                    ItemGetInfo itemGetInfo = new ItemGetInfo();
                    itemGetInfo.id = nextId;
                    itemGetInfo.type = 6;
                    itemGetInfo.count = 1;
                    List<ItemGetInfo> infos = new List<ItemGetInfo>();
                    infos.Add(itemGetInfo);
                    UIManager.ShowModule("ItemGetPanel", LangDefined.GetText("核心升级"), infos, (byte)MsgBoxShowMode.NoShowJump);
                }

                // The fixed attributes are taken before ChangeHeroEquip and again after it.
                // Computing both after the change would make the difference empty.
                UnitParam myParam = PoolCache.GetObject<UnitParam>();

                CreateUnitParam.CreateMyUnitParamAllAttr(myParam, heroInfo);

                DoubleTable attrDt1 = UnitAttributeUtil.CreateFixedAttribute(myParam);

                HeroManager.ChangeHeroEquip(heroInfo, eqipId, nextId, magicAttrId);

                UnitParam myParam2 = PoolCache.GetObject<UnitParam>();

                CreateUnitParam.CreateMyUnitParamAllAttr(myParam2, heroInfo);

                DoubleTable attrDt2 = UnitAttributeUtil.CreateFixedAttribute(myParam2);

                PoolCache.PutObject(myParam2);

                // attrDt2 is the state after the change and is passed first; attrDt1 is the state
                // before it.
                DoubleTable attrChange = HeroUtil.GetHeroAttrChange(attrDt2, attrDt1);

                List<HeroMagicLibInfo> HeroMagicLibInfos = null;

                // 洗练
                object data;

                // The hero's MagicLib list lives in emptyHotObject. If the key is missing or holds
                // another type, this update is skipped.
                if (heroInfo.emptyHotObject != null)
                {
                    if (heroInfo.emptyHotObject.TryGetValue("MagicLib", out data))
                    {
                        HeroMagicLibInfos = data as List<HeroMagicLibInfo>;

                        if (HeroMagicLibInfos != null)
                        {
                            // Only the Artifact slot is changed. It takes the new id and attribute
                            // id, so the library matches the equipment just changed.
                            HeroMagicLibInfo heroMagicLibInfo = HeroMagicLibInfos.Find(p => p.index == (int)MagicType.Artifact);

                            if (heroMagicLibInfo != null)
                            {
                                heroMagicLibInfo.id = nextId;
                                heroMagicLibInfo.magicAttrId = magicAttrId;
                            }
                        }
                    }
                }

                ClassPrivateTool.CallStaticMethod(typeof(EquipManager), "DispatchEquipMagicUp", heroInfo.uid, eqipId, nextId, attrChange);

            };

            SocketConnection.SendAsyncDiscRetry(
                "c3505",
                new SpTable(
                    "Uid", heroInfo.uid,
                    "Id", eqipId,
                    "IsLock", isLock),
                callback);
        }
        #endregion


        #endregion
    }
}
