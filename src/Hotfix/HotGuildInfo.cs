/*
 * Copies the optional ServerId and Liveness fields from the server object into passHotData as
 * strings, in place of GuildInfo.ParseExtend. It then runs des and notice through
 * IntroductionDefined.GetDes with kinds 2 and 1.
 */
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会信息
    /// </summary>
    [ReplaceType(typeof(GuildInfo))]
    [AutoInitAndRelease]
    class HotGuildInfo
	{
        [ReplaceFunction]
        static void ParseExtend(GuildInfo info, SpObject spObject, string commandId = null)
        {
            // A missing field leaves any earlier passHotData entry for that key in place instead
            // of removing it.
            if (spObject["ServerId"] != null)
            {
                info.passHotData["ServerId"] = spObject["ServerId"].AsUint().ToString();
            }
            if (spObject["Liveness"] != null)
            {
                info.passHotData["Liveness"] = spObject["Liveness"].AsInt().ToString();
            }

            info.des =  IntroductionDefined.Instance().GetDes(info.des, 2).des;
            info.notice = IntroductionDefined.Instance().GetDes(info.notice, 1).des;
        }
    }
}
