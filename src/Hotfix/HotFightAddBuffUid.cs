/*
 * Adds a buff coefficient and a duration override to FightAddBuffUid decoding. Both creation paths
 * store field "k" as a duration string in passHotData, and GetOtherBuff reads it back into a
 * SkillBuffDefinition.
 */
namespace Dalnoro.Hotfix
{
    using App.Fight;
    using Defined;
    using Qingame.Sproto;
    using System;
    using System.Collections;
    using wxb;

    /// <summary>
    /// Buff数据解析:系数及持续时间修改
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(FightAddBuffUid))]
    class HotFightAddBuffUid
    {
        static wxb.Hotfix __Hotfix_CreateFromProto;
        static wxb.Hotfix __Hotfix_CreateFromTable;

        [ReplaceFunction]
        static SkillBuffDefinition GetOtherBuff(FightAddBuffUid uid)
        {
            string durationHotData;
            // A missing key, or a duration that parses to 0, returns null. Otherwise the result
            // carries only the duration, for example "5" gives 5.
            if (uid != null && uid.passHotData.TryGetValue("duration", out durationHotData))
            {
                int duration = durationHotData.ToInt32();
                if (duration != 0)
                {
                    return new SkillBuffDefinition { duration = duration };
                }
            }
            return null;
        }

        [ReplaceFunction]
        public static FightAddBuffUid CreateFromProto(SpObject data)
        {
            FightAddBuffUid result = null;
            // The object is built here only when "d" is a long, and the coefficient is taken as a
            // whole number. Any other data goes through the original decoder.
            if (data["d"] != null && data["d"].IsLong())
            {
                result = new FightAddBuffUid();
                if (data["b"] != null)
                    result.uid = data["b"].AsUint();

                if (data["c"] != null)
                    result.cellIndex = data["c"].AsByte();

                if (data["d"] != null)
                    result.buffCoef = (float?)data["d"].AsLong();

                if (data["e"] != null)
                    result.sourceIndex = data["e"].AsByte();

                if (data["f"] != null)
                    result.buffId = data["f"].AsUint();
            }
            else
            {
                result = __Hotfix_CreateFromProto.Invoke(null, data) as FightAddBuffUid;
            }
            // The duration is stored as text so that GetOtherBuff can parse it. It is added after
            // either path has produced the result.
            if (data["k"] != null)
            {
                result.passHotData["duration"] = data["k"].AsUint().ToString();
            }
            return result;
        }

        [ReplaceFunction]
        public static FightAddBuffUid CreateFromTable(System.Collections.Hashtable table)
        {
            // The original builds the object first. Only the coefficient and the duration are
            // overwritten from the table.
            FightAddBuffUid result = __Hotfix_CreateFromTable.Invoke(null, table) as FightAddBuffUid;
            if (table["d"] != null)
            {
                // The table path keeps any fractional part of the coefficient.
                result.buffCoef = (float)Convert.ToDouble(table["d"]);
            }
            if (table["k"] != null)
            {
                // The duration is converted to an integer before being stored, matching the
                // integer parse in GetOtherBuff.
                result.passHotData["duration"] = Convert.ToInt32(table["k"]).ToString();
            }
            return result;
        }
    }
}
