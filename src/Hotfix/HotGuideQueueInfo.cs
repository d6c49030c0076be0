/*
 * Replaces GuideQueueInfo.ParseExtend to record, for steps aimed at FuncOpenPanel, a mapping from
 * the function id parsed out of pathInfo to the step id. Release clears the shared static map.
 */
#region

using System.Collections.Generic;
using Qingame.Utils;
using wxb;

#endregion

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuideQueueInfo))]
    public static class HotGuideQueueInfo
    {
        /// <summary>
        /// Keyed by function id; a later step with the same function id overwrites the earlier one.
        /// </summary>
        public static Dictionary<uint, uint> tempGuideFuncMap = new Dictionary<uint, uint>();

        public static void Release()
        {
            tempGuideFuncMap.Clear();
        }

        [ReplaceFunction]
        public static void ParseExtend(GuideQueueInfo info, BS2Info bS2Info, int[] node)
        {
            if (info.panelName == "FuncOpenPanel")
            {
                var funcId = StringExtend.ToUInt32(info.pathInfo);
                // A parsed id of zero is not stored.
                if (funcId != 0)
                {
                    tempGuideFuncMap[funcId] = info.id;
                }
            }
        }
    }
}
