/*
 * Sends the two artifact inscription requests to the server and updates the local inscription
 * state once the server confirms. Before sending, ReqArtifactEnhance merges the consumed items
 * into one cost entry per equipment id and converts them into SpObjects. Each success callback
 * changes the EquipInscriptionInfo that HotEquipInfoUtil returns for the equipment, then raises
 * the matching static event. Nothing changes locally until the server replies, so a failed request
 * leaves the inscription data as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.Property
{
    public static class ArtifactEnhanceManager
    {
        /// <summary>
        /// Raised after a confirmed enhance, once the new stone id is in the activation list, so
        /// listeners read the updated state.
        /// </summary>
        public static Action<EquipInfo, HeroInfo> OnArtifactEnhance;
        /// <summary>
        /// Raised after a confirmed stone swap, once the activation list is updated and the cached
        /// definitions are cleared.
        /// </summary>
        public static Action<EquipInfo, HeroInfo> OnArtifactChange;
        /// <summary>
        /// Only DispatchArtifactBookEnhance raises this; nothing else in this class does.
        /// </summary>
        public static Action<EquipInfo> OnArtifactBookEnhance;

        /// <summary>
        /// The costs are merged and serialized right away, but the inscription state changes only
        /// in the success callback.
        /// </summary>
        public static void ReqArtifactEnhance(HeroInfo heroInfo, EquipInfo equipInfo, ArtifactEnhanceDefinition def,
        List<EquipnDetermineCostInfo> costList)
        {
            // Uses the inscription info current at reply time, not at request time, and creates
            // and registers an empty one when the equipment has none.
            Action<SpRpcResult> successCB = delegate (SpRpcResult result) {
                EquipInscriptionInfo eInfo = HotEquipInfoUtil.GetEquipInscriptionInfo(equipInfo);
                if (eInfo == null)
                {
                    eInfo = new EquipInscriptionInfo();
                    eInfo.equipId = equipInfo.equipId;
                    HotEquipInfoUtil.SetEquipInscriptionInfo(equipInfo, eInfo);
                }
                // Appends without a duplicate check, so enhancing with the same stone twice lists
                // its id twice.
                eInfo.activationList.Add(def.stoneId);

                DispatchArtifactEnhance(equipInfo, heroInfo);
                PropertyManager.ShowItemList("", 1);
            };

            // Merges the cost list into one entry per equipment id, always with type 6. With no
            // inscription info, every count is added: two entries for one id with counts 1 and 2
            // become one entry with count 3. With inscription info, each inscription uid counts
            // once, and a later entry with the same uid adds neither its uid nor its count.
            List<EquipEnhanceCostInfo> poolCost = new List<EquipEnhanceCostInfo>();
            for (int i = 0; i < costList.Count; i++)
            {
                EquipnDetermineCostInfo c = costList[i];
                EquipEnhanceCostInfo t = poolCost.Find(p => p.type == 6 && p.id == c.equipInfo.equipId);
                if (t == null)
                {
                    t = new EquipEnhanceCostInfo(6, c.equipInfo.equipId);
                    poolCost.Add(t);
                }
                var pEqpInfo = HotEquipInfoUtil.GetEquipInscriptionInfo(c.equipInfo);
                if (pEqpInfo != null)
                {
                    if (!t.enhanceList.Contains(pEqpInfo.uid))
                    {
                        t.enhanceList.Add(pEqpInfo.uid);
                        t.count += c.count;
                    }
                }
                else
                {
                    t.count += c.count;
                }
            }

            List<SpObject> costSpList = new List<SpObject>();
            for (int i = 0; i < poolCost.Count; i++)
            {
                var sp = new SpObject();
                EquipEnhanceCostInfo info = poolCost[i];
                sp.Insert("Id", info.id);
                sp.Insert("Count", info.count);
                // The Enhance field is sent only when at least one inscription uid was collected
                // for that equipment.
                if (info.enhanceList.Count > 0)
                {
                    sp.Insert("Enhance", new SpList<int>(info.enhanceList));
                }
                sp.Insert("Type", (byte)6);
                costSpList.Add(sp);
            }

            // Called before the send and not inside the callback, so it runs whether or not the
            // request succeeds.
            PropertyManager.OpenGet();

            SocketConnection.SendAsync(
            "c4473", new SpTable(
            "Uid", ((UnitInfo)heroInfo).uid,
            "Id", equipInfo.equipId,
            "Enhance", def.stoneId,
            "CostList", new SpList<SpObject>(costSpList)),
            successCB);
        }

        /// <summary>
        /// Returns without sending anything when the equipment has no inscription info or no active
        /// definition with the same sequenceId as def. At most one stone per sequence is swapped:
        /// old is the first match.
        /// </summary>
        public static void ReqArtifactChange(HeroInfo heroInfo, EquipInfo equipInfo, ArtifactEnhanceDefinition def)
        {
            var eInfo = HotEquipInfoUtil.GetEquipInscriptionInfo(equipInfo);
            if (eInfo == null)
            {
                return;
            }
            var old = eInfo.defList.Find(p => p.sequenceId == def.sequenceId);
            if (old == null)
            {
                return;
            }

            Action<SpRpcResult> successCB = delegate (SpRpcResult result) {
                if (eInfo != null)
                {
                    // The activation count stays the same, so the defList getter would keep its
                    // stale cache. Setting defList to null makes the next read rebuild it from the
                    // new ids.
                    eInfo.activationList.Remove(old.stoneId);
                    eInfo.activationList.Add(def.stoneId);
                    eInfo.defList = null;
                }
                DispatchArtifactChange(equipInfo, heroInfo);
            };

            SocketConnection.SendAsync(
                        "c4474", new SpTable(
                                                "Uid", ((UnitInfo)heroInfo).uid,
                            "Id", equipInfo.equipId,
                            "OldStoneId", old.stoneId,
                            "NewStoneId", def.stoneId),
                        successCB);
        }

        private static void DispatchArtifactEnhance(EquipInfo eqpInfo, HeroInfo info)
        {
            OnArtifactEnhance?.Invoke(eqpInfo, info);
        }

        private static void DispatchArtifactChange(EquipInfo eqpInfo, HeroInfo info)
        {
            OnArtifactChange?.Invoke(eqpInfo, info);
        }

        /// <summary>
        /// Public, unlike the other two dispatchers, which only the success callbacks in this class
        /// call.
        /// </summary>
        public static void DispatchArtifactBookEnhance(EquipInfo eqpInfo)
        {
            OnArtifactBookEnhance?.Invoke(eqpInfo);
        }
    }
}
