/*
 * Reads four optional extra VIP fields into each definition's passHotData and turns a VIP
 * description list into display rows. ParseExtend copies the new, up, showLv and maxTime values
 * when the config node has them. GetDesDatas splits a comma-separated description and flags each
 * entry as new or up by its 1-based position in the other two lists. HotVIPDefinitionUtil reads
 * maxTime for the player's current VIP level.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.Defined;
using wxb;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(VIPDefinition))]
    class HotVIPDefinition
    {
        [ReplaceFunction()]
        public new static void ParseExtend(VIPDefinition source, BS2Info bS2Info, int[] node)
        {
            string value;
            // Each key is copied only when present, so a missing key leaves any value already in
            // passHotData unchanged.
            if (bS2Info.TryGetValue(node, "new", out value))
            {
                source.passHotData["new"] = value;
            }
            if (bS2Info.TryGetValue(node, "up", out value))
            {
                source.passHotData["up"] = value;
            }
            if (bS2Info.TryGetValue(node, "showLv", out value))
            {
                source.passHotData["showLv"] = value;
            }
            if (bS2Info.TryGetValue(node, "maxTime", out value))
            {
                source.passHotData["maxTime"] = value;
            }
        }

        /// <summary>
        /// outValue is cleared first and refilled with one row per description entry. newDes and
        /// upDes hold 1-based positions: for des "a,b,c", newDes "2" and upDes "1,3", b is new
        /// while a and c are up. An empty or null list marks no entry.
        /// </summary>
        public static void GetDesDatas(List<VipDesData> outValue,
            string des, string newDes, string upDes)
        {
            outValue.Clear();
            string[] dess = StringExtend.ToStringArray(des, ',');
            List<int> newss = null;
            if (!string.IsNullOrEmpty(newDes))
            {
                newss = new List<int>(StringExtend.ToIntArray(newDes, ','));
            }
            List<int> ups = null;
            if (!string.IsNullOrEmpty(upDes))
            {
                ups = new List<int>(StringExtend.ToIntArray(upDes, ','));
            }
            for (int i = 0; i < dess.Length; ++i)
            {
                VipDesData vd = new VipDesData();
                vd.des = dess[i];
                if (newss != null)
                {
                    vd.isNew = !(newss.IndexOf(i + 1) == -1);
                }
                else
                {
                    vd.isNew = false;
                }
                if (ups != null)
                {
                    vd.isUp = !(ups.IndexOf(i + 1) == -1);
                }
                else
                {
                    vd.isUp = false;
                }
                outValue.Add(vd);
            }
        }
    }

    public static class HotVIPDefinitionUtil
    {
        /// <summary>
        /// Falls back to the highest VIP level's definition when the current level has none, and
        /// returns 0 when neither exists.
        /// </summary>
        public static int GetNowVipMaxTime()
        {
            var def = VIPDefined.GetInstance().GetVIPDefinition(UserManager.vipLevel);
            if (def != null)
            {
                return def.GetMaxTime();
            }
            def = VIPDefined.GetInstance().GetVIPDefinition(VIPDefined.GetInstance().maxVipLevel);
            if (def != null)
            {
                return def.GetMaxTime();
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when the definition carries no maxTime value.
        /// </summary>
        public static int GetMaxTime(this VIPDefinition def)
        {
            if (def.passHotData.ContainsKey("maxTime"))
            {
                return def.passHotData["maxTime"].ToInt32();
            }
            return 0;
        }
    }
}
