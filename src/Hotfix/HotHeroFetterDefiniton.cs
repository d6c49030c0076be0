/*
 * Adds a localised description to hero fetter definitions. ParseExtend stores the translated des
 * field under passHotData's des key, and GetDes reads it back or returns an empty string.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix {
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroFetterDefiniton))]
    public static class HotHeroFetterDefiniton {
        [ReplaceFunction]
        public static void ParseExtend(HeroFetterDefiniton def, BS2Info bS2Info, int[] node) {
            string des;
            bS2Info.TryGetValue(node, "des", out des);
            // An empty or missing des stores nothing, so any earlier value for the key is kept.
            if (!string.IsNullOrEmpty(des))
            {
                ((BaseGameHotfixBsDefineExtend)def).passHotData["des"] = LangDefined.GetText(des);
            }
        }
        public static string GetDes(this HeroFetterDefiniton def)
        {
            if (((BaseGameHotfixBsDefineExtend)def).passHotData.ContainsKey("des"))
            {
                return ((BaseGameHotfixBsDefineExtend)def).passHotData["des"];
            }
            return "";
        }
    }
}
