/*
 * Stores the showInWorld config value of a marquee definition in its passHotData and reads it back
 * as a byte, with constants that name the display modes.
 */
using Qingame.Utils;
using wxb;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(MarqueeDefinition))]
    [AutoInitAndRelease]
    class HotMarqueeDefinition
    {
        private static wxb.Hotfix __Hotfix_ParseExtend;
        #region override

        /// <summary>
        /// Whatever TryGetValue returns for showInWorld is stored, overwriting any earlier value.
        /// </summary>
        [ReplaceFunction]
        public static void ParseExtend(MarqueeDefinition def, BS2Info bS2Info, int[] node)
        {
            string str;
            bS2Info.TryGetValue(node, "showInWorld", out str);
            def.passHotData["showInWorld"] = str;
        }
        #endregion
    }

    public static class HotMarqueeDefinitionUnit
    {
        /// <summary>
        /// The stored string is parsed with ToByte. A missing key returns 0, the same value as
        /// Marquee.
        /// </summary>
        public static byte GetShowInWorld(this MarqueeDefinition def)
        {
            string str;
            if (def.passHotData.TryGetValue("showInWorld", out str))
            {
                return str.ToByte();
            }
            return 0;
        }

        /// <summary> 跑马灯展示 </summary>
        public static byte Marquee = 0;
        /// <summary> 聊天窗口展示 </summary>
        public static byte ShowChat = 1;
        /// <summary> 跑马灯和聊天窗口均展示 </summary>
        public static byte All = 2;
    }
}
