/*
 * Extends pay-prize definition parsing at runtime. The replacement ParseExtend first runs the
 * replaced method, then copies seven raw string attributes from the config node into the
 * definition's passHotData dictionary. The extension methods read the stored "isSingle" value back
 * as a byte and compare it with SingleAndNeedGet, so they depend on ParseExtend having already run
 * for that definition.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using wxb;
using UnityEngine;
using Dalnoro.App.Utils;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPayPrizeDefinition))]
    class HotActivityPayPrizeDefinition
	{
        private static wxb.Hotfix __Hotfix_ParseExtend;

        [wxb.ReplaceFunction]
        static void ParseExtend(ActivityPayPrizeDefinition source, BS2Info bS2Info, int[] node)
        {
            // The replaced ParseExtend runs before the extra keys are copied, so its parsing is
            // kept and the keys below are added on top.
            __Hotfix_ParseExtend.Invoke(source, bS2Info, node);
            string v;
            // Every key is written whether or not the lookup succeeds, so after this method
            // passHotData holds all seven keys.
            bS2Info.TryGetValue(node, "showNum", out v);
            source.passHotData["showNum"] = v;
            bS2Info.TryGetValue(node, "showName", out v);
            source.passHotData["showName"] = v;
            bS2Info.TryGetValue(node, "extra", out v);
            source.passHotData["extra"] = v;
            bS2Info.TryGetValue(node, "mailId", out v);
            source.passHotData["mailId"] = v;
            bS2Info.TryGetValue(node, "tran", out v);
            source.passHotData["tran"] = v;
            bS2Info.TryGetValue(node, "day", out v);
            source.passHotData["day"] = v;
            bS2Info.TryGetValue(node, "isSingle", out v);
            source.passHotData["isSingle"] = v;
        }
    }

    public static class HotActivityPayPrizeDefinitionUtil
    {
        /// <summary>
        /// This is the isSingle value that IsSingleAndNeedGet tests for. It is a mutable static, so
        /// changing it changes every later check.
        /// </summary>
        public static byte SingleAndNeedGet = 2;

        public static byte SingleType(this ActivityPayPrizeDefinition def)
        {
            string val;
            def.passHotData.TryGetValue("isSingle", out val);
            return val.ToByte();
        }

        public static bool IsSingleAndNeedGet(this ActivityPayPrizeDefinition def)
        {
            return def.SingleType() == SingleAndNeedGet;
        }
    }
}
