/*
 * Reads four optional fields from a function-open config node into the definition's passHotData as
 * raw strings. The extension methods read them back with defaults. A missing key leaves any
 * earlier value in place, and the numeric getters return 0 when the key is absent or does not
 * parse, so "abc" gives the same result as no entry.
 */
using Qingame;
using UnityEngine;
using Qingame.Utils;

using Dalnoro.App.PlayerLog;

using Dalnoro.Defined;

using XLua;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(FuncOpenTipsDefinition))]
    class HotFuncOpenTipsDefinition {
        [ReplaceFunction()]
        public static void ParseExtend(FuncOpenTipsDefinition source, BS2Info bS2Info,int[] node)
        {
            string tmp;
            // Each key is copied only if present; there is no parsing here, and that is left to
            // the getters below.
            if (bS2Info.TryGetValue(node, "isNotice", out tmp))
            {
                source.passHotData["isNotice"] = tmp;
            }
            if (bS2Info.TryGetValue(node, "ShowInMainSceneLevel", out tmp))
            {
                source.passHotData["ShowInMainSceneLevel"] = tmp;
            }
            if (bS2Info.TryGetValue(node, "sort", out tmp))
            {
                source.passHotData["sort"] = tmp;
            }
            if (bS2Info.TryGetValue(node, "openDes", out tmp))
            {
                source.passHotData["openDes"] = tmp;
            }
        }
    }

    public static class FuncOpenTipsDefinitionEx
    {
        public static int showInMainSceneLevel(this FuncOpenTipsDefinition def)
        {
            string showInMainSceneLevel;
            var KSort = 0;
            // int.TryParse sets KSort to 0 on failure, but the else branch returns 0 explicitly
            // anyway.
            if (def.passHotData.TryGetValue("ShowInMainSceneLevel", out showInMainSceneLevel) && int.TryParse(showInMainSceneLevel, out KSort))
            {
                return KSort;
            }
            else
            {
                return 0;
            }
        }
        public static int GetSort(this FuncOpenTipsDefinition def)
        {
            string sort;
            var KSort = 0;
            if (def.passHotData.TryGetValue("sort", out sort) && int.TryParse(sort, out KSort))
            {
                return KSort;
            }
            else
            {
                return 0;
            }
        }
        public static string GetOpenDes(this FuncOpenTipsDefinition def)
        {
            string openDes;
            // A missing entry gives an empty string, while a stored empty value is returned as is.
            if (def.passHotData.TryGetValue("openDes", out openDes))
            {
                return openDes;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
