/*
 * Replaces GuildDefinition.ParseExtend to copy the optional "maxLiveness" value from the config
 * node into source.passHotData.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(GuildDefinition))]
    class HotGuildDefinition
    {
        //额外添加属性
        [ReplaceFunction]
        public static void ParseExtend(GuildDefinition source, BS2Info bS2Info, int[] node)
        {
            string str;
            // The value is stored as the raw string without parsing, so readers must convert it. A
            // node without the key leaves passHotData unchanged.
            if(bS2Info.TryGetValue(node, "maxLiveness", out str))
            {
                source.passHotData["maxLiveness"] = str;
            }
            
        }
    }
}
