/*
 * Loads the doctor-lab extension config from a byte stream into a static dictionary keyed by
 * activity id, where each id holds one ActivityDoctorLabSymDefinition per config row. Each row
 * carries a sequence, group, vip level, upgrade parameter list and cost fields kept in
 * def.passHotData. Lookups filter an id's rows to those matching the running activity's current
 * sequence and then index that filtered list by position. Initializeactivity_doctorExtend clears
 * and refills the dictionary, so lookups only see data after it has run.
 */
using wxb;
using Dalnoro.Defined;
using UnityEngine;
using System.Collections.Generic;
using Qingame.Utils;
using Qingame.Sproto;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.App.Util;
using Dalnoro.App.Activity;
using Dalnoro.App;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// One entry of upgradeLevelParam: an award id, the level it raises to, and a limit count, each
    /// parsed from a string.
    /// </summary>
    public class DoctorLevelUpgradeParam
    {
        public uint awardId;
        public uint upLevel;
        public int limitNum;
        public DoctorLevelUpgradeParam(string awardId, string upLevel, string limitNum)
        {
            this.awardId = awardId.ToUInt32();
            this.upLevel = upLevel.ToUInt32();
            this.limitNum = StringExtend.ToInt32(limitNum);
        }
    }
    /// <summary>
    /// Wraps one config row's definition with its group, vip level and upgrade params; several
    /// instances can share one id.
    /// </summary>
    public class ActivityDoctorLabSymDefinition
    {
        public int group;
        public ActivityDoctorLabExtendDefinition def;
        public int VipLvl;
        /// <summary>
        /// Falls back to 0 when no definition is attached.
        /// </summary>
        public uint id
        {
            get
            {
                if(def == null)
                {
                    return 0;
                }
                else
                {
                    return def.id;
                }
            }
        }
        public List<DoctorLevelUpgradeParam> upgradeParams = new List<DoctorLevelUpgradeParam>();
        public ActivityDoctorLabSymDefinition(ActivityDoctorLabExtendDefinition def, int group)
        {
            this.def = def;
            this.group = group;
        }
        //兼容一下老代码
        public ActivityDoctorLabSymDefinition(ActivityDoctorLabExtendDefinition def)
        {
            this.def = def;
            this.group = 1;
        }
        public override string ToString()
        {
            return string.Format("{0}-{1}",id,group);
        }
        /// <summary>
        /// Linear search where the first match wins; returns 0 when no param has that awardId,
        /// which cannot be told apart from a configured upLevel of 0.
        /// </summary>
        public uint GetUpLevel(uint awardId)
        {
            foreach(var v in upgradeParams)
            {
                if (v.awardId == awardId)
                {
                    return v.upLevel;
                }
            }
            return 0;
        }
    }
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityExtendDefined))]
    class HotActivityExtendDefined
    {
        /// <summary>
        /// Rows with the same def.id are appended in config order, and that order is what the
        /// positional group index in GetDoctorLabExtendDef(id, group) relies on.
        /// </summary>
        private static Dictionary<uint, List<ActivityDoctorLabSymDefinition>> _activityDoctorLabExtendDic = new Dictionary<uint, List<ActivityDoctorLabSymDefinition>>();
        [ReplaceFunction]
        public static void Initializeactivity_doctorExtend(ActivityExtendDefined defined, byte[] bytes)
        {
            // Clearing first makes a repeated load replace earlier data instead of adding to it.
            _activityDoctorLabExtendDic.Clear();
            BS2Info bS2 = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bS2.nodeList.Count; i++)
            {
                int[] node = bS2.nodeList[i];
                var def = new ActivityDoctorLabExtendDefinition(bS2, node);
                string tempStr = "";
                bS2.TryGetValue(node, "sequence", out tempStr);
                // A missing or empty sequence defaults to "1".
                def.passHotData["sequence"] = string.IsNullOrEmpty(tempStr)?"1":tempStr;

                bS2.TryGetValue(node, "group", out tempStr);
                // The group value is stored on the wrapper, but lookups index by list position
                // rather than by this value.
                var group = tempStr.ToInt32();
                var symDef = new ActivityDoctorLabSymDefinition(def, group);
                bS2.TryGetValue(node, "vip", out tempStr);
                symDef.VipLvl = tempStr.ToInt32();

                symDef.upgradeParams.Clear();
                bS2.TryGetValue(node,"upgradeLevelParam",out tempStr);
                // For example, "101,3,5;102,4,2" yields two params: award 101 to level 3 with
                // limit 5, and award 102 to level 4 with limit 2. Entries with fewer than three
                // comma fields are skipped.
                var param = tempStr.ToStringArray(';');
                if(param!=null)
                {
                    foreach(var v in param)
                    {
                        var temp = v.ToStringArray(',');
                        if (temp != null && temp.Length>=3)
                        {
                            var newparam = new DoctorLevelUpgradeParam(temp[0],temp[1],temp[2]);
                            symDef.upgradeParams.Add(newparam);
                        }
                    }
                }
                
                bS2.TryGetValue(node, "costId3", out tempStr);
                def.passHotData["costId3"] = tempStr;
                bS2.TryGetValue(node, "costId1Des", out tempStr);
                // Description keys are translated through LangDefined at load time, so the stored
                // text is already localized.
                def.passHotData["costId1Des"] = LangDefined.GetText(tempStr);
                bS2.TryGetValue(node, "costId3Des", out tempStr);
                def.passHotData["costId3Des"] = LangDefined.GetText(tempStr);
                if (_activityDoctorLabExtendDic.ContainsKey(def.id))
                {
                    _activityDoctorLabExtendDic[def.id].Add(symDef);
                }
                else
                {
                    _activityDoctorLabExtendDic.Add(def.id, new List<ActivityDoctorLabSymDefinition>() { symDef});
                }
            }
        }
        
        /// <summary>
        /// The replaced single-definition getter returns the first sequence-matching row (position
        /// 0), or null.
        /// </summary>
        [ReplaceFunction]
        public static ActivityDoctorLabExtendDefinition GetDoctorLabExtendDef(ActivityExtendDefined defined, uint id)
        {
            var symDef = GetDoctorLabExtendDef(id, 0);
            if (symDef == null)
            {
                return null;
            }
            else
            {
                return symDef.def;
            }
        }
        /// <summary>
        /// use alone 
        /// </summary>
        public static List<ActivityDoctorLabSymDefinition> GetDoctorLabExtendDef(uint id)
        {
            List<ActivityDoctorLabSymDefinition> result = null;
            _activityDoctorLabExtendDic.TryGetValue(id, out result);
            if (result!=null && result.Count > 0)
            {
                var info = ActivityManager.GetActivityInfo(id);
                if (info != null)
                {
                    // The activity's current sequence is turned into a string to compare against
                    // each row's passHotData sequence.
                    var a = ActivityRewardShowUtil.GetSequence(info).ToString();
                    result = result.FindAll(x =>
                    {
                        return ActivityRewardShowUtil.IsEqualSequce(a, x.def.passHotData);
                    });
                }
            }
            return result;
        }
        public static ActivityDoctorLabSymDefinition GetDoctorLabExtendDef(uint id, int group)
        {
            var extendDefs = GetDoctorLabExtendDef(id);
            // group is a zero-based position in the filtered list; for example, group 1 with two
            // matching rows returns the second row. A negative or out-of-range position gives
            // null.
            if (extendDefs != null && group >= 0 && extendDefs.Count > group)
            {
                return extendDefs[group];
            }
            return null;
        }
        /// <summary>
        /// Count of sequence-matching rows for the id, or 0 when the id is unknown.
        /// </summary>
        public static int GetDoctorLabGroup(uint id)
        {
            var extendDefs = GetDoctorLabExtendDef(id);
            if (extendDefs == null) return 0;
            return extendDefs.Count;
        }
    }

    /// <summary>
    /// Reads back the cost values stored in passHotData at load; a missing key gives 0 or an empty
    /// string.
    /// </summary>
    public static class HotActivityDoctorLabExtendDefinitionUnit
    {
        public static uint GetCostId3(this ActivityDoctorLabExtendDefinition def)
        {
            string cost;
            if(def.passHotData.TryGetValue("costId3", out cost))
            {
                return cost.ToUInt32();
            }
            return 0;
        }
        public static string GetCostId1Des(this ActivityDoctorLabExtendDefinition def)
        {
            string cost;
            if (def.passHotData.TryGetValue("costId1Des", out cost))
            {
                return cost;
            }
            return string.Empty;
        }
        public static string GetCostId3Des(this ActivityDoctorLabExtendDefinition def)
        {
            string cost;
            if (def.passHotData.TryGetValue("costId3Des", out cost))
            {
                return cost;
            }
            return string.Empty;
        }
    }
}
