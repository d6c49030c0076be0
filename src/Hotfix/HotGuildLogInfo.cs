/*
 * Copies up to three optional fields of a guild log entry into its passHotData, and only the
 * fields that are present. ServerId and TargetServerId are stored as decimal strings, while Params
 * is kept as the raw string. A null info skips everything.
 */
using Qingame.Sproto;
using Dalnoro.App.Guild;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会日志热更工具
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildLogInfo))]
    class HotGuildLogInfo
    {
        [ReplaceFunction]
        public static void ParseExtend(GuildLogInfo info, SpObject spObject, string commandId = null)
        {
            if (null != info)
            {
                if (spObject["ServerId"] != null)
                {
                    info.passHotData["ServerId"] = spObject["ServerId"].AsUint().ToString();
                }
                if (spObject["TargetServerId"] != null)
                {
                    info.passHotData["TargetServerId"] = spObject["TargetServerId"].AsUint().ToString();
                }
                if (spObject["Params"] != null)
                {
                    info.passHotData["Params"] = spObject["Params"].AsString();
                }
            }
        }
    }
}
