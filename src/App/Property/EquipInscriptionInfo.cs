/*
 * Models the inscriptions on a piece of equipment. A group holds one record per inscription, and
 * each record holds the stone ids activated on it. The defList property resolves those ids to
 * ArtifactEnhanceDefinitions for the record's equipId and drops any id that has no definition.
 * GetAllAttr reads that list and adds up the attribute values. Records get their uid from their
 * position in the server list, and ArtifactEnhanceManager uses that uid in its cost lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qingame.Sproto;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Property
{
    public class EquipInscriptionGroupInfo
    {
        public uint equipId;
        public Dictionary<int, EquipInscriptionInfo> dict = new Dictionary<int, EquipInscriptionInfo>();

        /// <summary>
        /// Returns a new list, so sorting it leaves dict untouched. Records with more activated
        /// stones come first. List.Sort is not stable, so records with equal counts may come out in
        /// any order.
        /// </summary>
        public List<EquipInscriptionInfo> GetListAndSort()
        {
            List<EquipInscriptionInfo> inscriptions = new List<EquipInscriptionInfo>();
            foreach (var keyValuePair in dict)
            {
                inscriptions.Add(keyValuePair.Value);
            }
            inscriptions.Sort(InscriptionSort);
            return inscriptions;
        }

        private static int InscriptionSort(EquipInscriptionInfo x, EquipInscriptionInfo y)
        {
            if (x.activationList.Count < y.activationList.Count)
            {
                return 1;
            }
            if (x.activationList.Count > y.activationList.Count)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Returns null, not an empty group, when EnhanceList is absent or empty. Uids are 1-based
        /// positions: three entries get uids 1, 2 and 3.
        /// </summary>
        public static EquipInscriptionGroupInfo CreateFromProto(SpObject sp, uint equipId)
        {
            if (sp["EnhanceList"] != null)
            {
                var inscriptionList = SpUtil.ToSpObjectArray(sp["EnhanceList"]);
                if (inscriptionList != null && inscriptionList.Length > 0)
                {
                    EquipInscriptionGroupInfo curInfo = new EquipInscriptionGroupInfo();
                    curInfo.equipId = equipId;
                    for (int i = 0; i < inscriptionList.Length; i++)
                    {
                        int uid = i + 1;
                        var equipInscriptionInfo = EquipInscriptionInfo.CreateFromProto(inscriptionList[i], equipId);
                        equipInscriptionInfo.uid = uid;
                        curInfo.dict[uid] = equipInscriptionInfo;
                    }
                    return curInfo;
                }
            }
            return null;
        }
    }

    public class EquipInscriptionInfo
    {
        public uint equipId;
        public int uid;
        private List<ArtifactEnhanceDefinition> _defList;
        public List<ArtifactEnhanceDefinition> defList
        {
            get
            {
                // The list is rebuilt whenever it is null or its size differs from activationList.
                // Unknown ids are gathered during the loop and removed afterwards. Example: ids
                // [10, 20, 30] where 20 has no definition give defList [def10, def30], and
                // activationList becomes [10, 30]. The sizes then match, so later reads reuse the
                // cache.
                if (_defList == null || _defList.Count != activationList.Count)
                {
                    _defList = new List<ArtifactEnhanceDefinition>();
                    var enhanceDefs = ArtifactEnhanceDefined.GetInstance().GetDefList(equipId);
                    // When no definitions exist for the equipment, the result is empty but
                    // activationList keeps its ids. The sizes stay unequal, so the lookup repeats
                    // on every read.
                    if (enhanceDefs != null)
                    {
                        List<uint> notValidList = new List<uint>();

                        for (int i = 0; i < activationList.Count; i++)
                        {
                            var def = enhanceDefs.Find(p => p.stoneId == activationList[i]);
                            if (def != null)
                            {
                                _defList.Add(def);
                            }
                            else
                            {
                                notValidList.Add(activationList[i]);
                            }
                        }
                        for (int i = 0; i < notValidList.Count; i++)
                        {
                            activationList.Remove(notValidList[i]);
                        }
                    }
                }
                return _defList;
            }
            // ArtifactEnhanceManager sets this to null after a stone swap to force a rebuild when
            // the activation count does not change.
            set => _defList = value;
        }

        public List<uint> activationList = new List<uint>();

        /// <summary>
        /// uid stays 0 here and is assigned by EquipInscriptionGroupInfo.CreateFromProto.
        /// </summary>
        public static EquipInscriptionInfo CreateFromProto(SpObject sp, uint equipId)
        {
            var info = new EquipInscriptionInfo();
            if (sp["Id"] != null)
            {
                info.activationList = SpUtil.ToUintList(sp["Id"]);
            }
            info.equipId = equipId;
            return info;
        }

        /// <summary>
        /// Unlike CreateFromProto, this returns null instead of an empty record when Enhance is
        /// absent.
        /// </summary>
        public static EquipInscriptionInfo CreateFromProtoHero(SpObject sp, uint equipId)
        {
            if (sp["Enhance"] != null)
            {
                var info = new EquipInscriptionInfo();
                info.activationList = SpUtil.ToUintList(sp["Enhance"]);
                info.equipId = equipId;
                return info;
            }
            return null;
        }

        /// <summary>
        /// Adds baseValue[j] to the attribute for type[j], across all resolved definitions. A
        /// definition whose arrays differ in length contributes nothing, and unknown attribute ids
        /// are skipped. Example: two definitions with type [5] and baseValues [10] and [3] give
        /// {attribute 5: 13}.
        /// </summary>
        public Dictionary<AttributeDefinition, double> GetAllAttr()
        {
            Dictionary<AttributeDefinition, double> dict = new Dictionary<AttributeDefinition, double>();
            var defs = defList;
            if (defs == null)
            {
                return dict;
            }
            for (int i = 0; i < defs.Count; i++)
            {
                var def = defs[i];
                if (def != null && def.type != null && def.baseValue != null)
                {
                    if (def.baseValue.Length == def.type.Length)
                    {
                        for (int j = 0; j < def.type.Length; j++)
                        {
                            var attributeDef = AttributeDefined.GetInstance().GetAttributeDefinition(def.type[j]);
                            if (attributeDef != null)
                            {
                                if (dict.TryGetValue(attributeDef, out var d))
                                {
                                    dict[attributeDef] = d + def.baseValue[j];
                                }
                                else
                                {
                                    dict[attributeDef] = def.baseValue[j];
                                }
                            }
                        }
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Keeps only the first definition for each sequenceId. The chosen stone ids are appended
        /// to the existing activationList, which is not cleared or checked for duplicates. Example:
        /// (seq 1, stone A), (seq 1, stone B), (seq 2, stone C) add A and C.
        /// </summary>
        public void SetArtifactBook(List<ArtifactEnhanceDefinition> aList)
        {
            Dictionary<uint, ArtifactEnhanceDefinition> dict = new Dictionary<uint, ArtifactEnhanceDefinition>();
            for (int i = 0; i < aList.Count; i++)
            {
                var def = aList[i];
                if (!dict.ContainsKey(def.sequenceId))
                {
                    dict[def.sequenceId] = def;
                }
            }
            foreach (var t in dict)
            {
                activationList.Add(t.Value.stoneId);
            }
        }
    }
}
