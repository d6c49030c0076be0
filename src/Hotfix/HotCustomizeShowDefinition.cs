using Qingame.Utils;
using Dalnoro.App.Mail;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(CustomizeShowDefinition))]
    [AutoInitAndRelease]
    public static class HotCustomizeShowDefinition
    {
        static wxb.Hotfix __Hotfix_ParseExtend;

        /// <summary>
        /// Each optional config field is copied into passHotData only when it is present. Absent
        /// keys stay absent, so readers must use TryGetValue.
        /// </summary>
        [ReplaceFunction]
        static void ParseExtend(CustomizeShowDefinition def, BS2Info bS2Info, int[] node)
        {
            string value = string.Empty;
            if (bS2Info.TryGetValue(node, "attrTypes", out value))
            {
                def.passHotData["attrTypes"] = value;
            }
            if (bS2Info.TryGetValue(node, "attrValues", out value))
            {
                def.passHotData["attrValues"] = value;
            }
            if (bS2Info.TryGetValue(node, "groupType", out value))
            {
                def.passHotData["groupType"] = value;
            }
            if (bS2Info.TryGetValue(node, "param", out value))
            {
                def.passHotData["param"] = value;
            }
            if (bS2Info.TryGetValue(node, "timeLimitDes", out value))
            {
                // Only timeLimitDes is stored as localised text. The other fields keep their raw
                // strings.
                def.passHotData["timeLimitDes"] = LangDefined.GetText(value);
            }
            if (bS2Info.TryGetValue(node, "flag", out value))
            {
                def.passHotData["flag"] = value;
            }

        }

        /// <summary>
        /// Returns 0 when "groupType" was not configured, so 0 means no group.
        /// </summary>
        public static uint GroupId(this CustomizeShowDefinition def)
        {
            if (def.passHotData.TryGetValue("groupType", out string value))
            {
                return value.ToUInt32();
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when "param" was not configured.
        /// </summary>
        public static uint Param(this CustomizeShowDefinition def)
        {
            if (def.passHotData.TryGetValue("param", out string value))
            {
                return value.ToUInt32();
            }
            return 0;
        }
    }
}
