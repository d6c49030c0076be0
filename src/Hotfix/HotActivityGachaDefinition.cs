/*
 * Replaces ActivityGachaDefinition.ParseExtend, copying extra config columns into passHotData and
 * setting the two "again" button labels; the original parser is not called. Some keys are stored
 * only when non-empty, so readers must handle their absence, while others are always written.
 */
using UnityEngine;
using Dalnoro.Defined;
using Qingame.Utils;
using Dalnoro.App;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityGachaDefinition))]
    public class HotActivityGachaDefinition
    {
        static wxb.Hotfix __Hotfix_ParseExtend;

        [ReplaceFunction]
        static void ParseExtend(ActivityGachaDefinition source, BS2Info bS2Info, int[] node)
        {
            string tempStr;
            // diamondsLimitTimes, superHero, type, name and costExchangeIds are stored only when
            // non-empty; otherwise the key is left as it was.
            bS2Info.TryGetValue(node, "diamondsLimitTimes", out tempStr);
            if(!string.IsNullOrEmpty(tempStr))
            {
                source.passHotData["diamondsLimitTimes"] = tempStr;
            }

            bS2Info.TryGetValue(node, "superHero", out tempStr);
            if(!string.IsNullOrEmpty(tempStr))
            {
                source.passHotData["superHero"] = tempStr;
            }

            bS2Info.TryGetValue(node, "type", out tempStr);
            if(!string.IsNullOrEmpty(tempStr))
            {
                source.passHotData["type"] = tempStr;
            }

            // When the column exists its text is translated; otherwise the label is an empty
            // string.
            source.againBtnDes1 = bS2Info.TryGetValue(node, "againBtnDes1", out tempStr) ? LangDefined.GetText(tempStr) : string.Empty;
            
            source.againBtnDes10 = bS2Info.TryGetValue(node, "againBtnDes10", out tempStr) ? LangDefined.GetText(tempStr) : string.Empty;

            bS2Info.TryGetValue(node, "group", out tempStr);
            // group is always written, defaulting to "0".
            source.passHotData["group"] = string.IsNullOrEmpty(tempStr)?"0":tempStr;

            bS2Info.TryGetValue(node, "showId", out tempStr);
            // showId, boxBgId, activityGroup and spGroup are written even when the column is
            // missing, with whatever value TryGetValue produced.
            source.passHotData["showId"] = tempStr;

            bS2Info.TryGetValue(node, "des", out tempStr);
            // des is translated only when non-empty and is stored as an empty string otherwise.
            source.passHotData["des"] = !string.IsNullOrEmpty(tempStr) ? LangDefined.GetText(tempStr) : string.Empty;

            bS2Info.TryGetValue(node, "boxBgId", out tempStr);
            source.passHotData["boxBgId"] = tempStr;

            bS2Info.TryGetValue(node, "activityGroup", out tempStr);
            source.passHotData["activityGroup"] = tempStr;

            bS2Info.TryGetValue(node, "spGroup", out tempStr);
            source.passHotData["spGroup"] = tempStr;

            bS2Info.TryGetValue(node, "name", out tempStr);
            if(!string.IsNullOrEmpty(tempStr))
            {
                source.passHotData["name"] = tempStr;
            }

            bS2Info.TryGetValue(node, "costExchangeIds", out tempStr);
            if (!string.IsNullOrEmpty(tempStr))
            {
                source.passHotData["costExchangeIds"] = tempStr;
            }
        }
    }
}
