/*
 * In place of GuildUserInfo.ParseExtend, passes a member's signature through
 * IntroductionDefined.GetDes with kind 3; the server object itself is not read.
 */
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildUserInfo))]
    class HotGuildUserInfo
    {
        [ReplaceFunction]
        static void ParseExtend(GuildUserInfo info, SpObject spObject, string commandId = null)
        {		
            info.signature = IntroductionDefined.Instance().GetDes(info.signature,3).des;
        }
    }
}
