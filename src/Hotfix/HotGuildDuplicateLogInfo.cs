/*
 * Copies the optional ServerId of a guild duplicate log entry into its passHotData as a decimal
 * string, and does nothing when the field is missing or info is null.
 */
using Qingame.Sproto;
using Dalnoro.App.Guild;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会副本日志热更工具
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildDuplicateLogInfo))]
    class HotGuildDuplicateLogInfo
    {
        [ReplaceFunction]
        public static void ParseExtend(GuildDuplicateLogInfo info, SpObject spObject, string commandId = null)
        {
            if (spObject["ServerId"] != null && info != null)
            {
                info.passHotData["ServerId"] = spObject["ServerId"].AsUint().ToString();
            }
        }
    }
}
