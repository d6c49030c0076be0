/*
 * Replaces ActivityCardDayDefinition.ParseExtend. It reads six config fields: prePrice becomes an
 * integer, des, title and subTitle are passed through LangDefined.GetText, and levelNum and
 * totalDay are kept as raw strings in passHotData.
 */
using Qingame.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityCardDayDefinition))]
    class HotActivityCardDayDefinition
    {
        private static wxb.Hotfix __Hotfix_ParseExtend;

        [ReplaceFunction]
        static void ParseExtend(ActivityCardDayDefinition source, BS2Info bS2Info, int[] node)
        {
            string value;

            bS2Info.TryGetValue(node, "prePrice", out value);
            source.prePrice = value.ToInt32();

            bS2Info.TryGetValue(node, "levelNum", out value);
            source.passHotData["levelNum"] = value;

            bS2Info.TryGetValue(node, "des", out value);
            source.des = LangDefined.GetText(value);

            bS2Info.TryGetValue(node, "title", out value);
            source.title = LangDefined.GetText(value);

            bS2Info.TryGetValue(node, "subTitle", out value);
            source.subTitle = LangDefined.GetText(value);

            bS2Info.TryGetValue(node, "totalDay", out value);
            // LastJoinTime in HotActivityCardDayHandler reads totalDay back and uses it in place
            // of the child count when it parses to a positive number.
            source.passHotData["totalDay"] = value;
        }
    }
}
