/*
 * Rewrites a guild description or notice returned by the server through
 * IntroductionDefined.GetDes, with kind 2 for Des and kind 1 for Notice. The text is then handed
 * to GuildOperateHandler's own OnAlterGuildBackFromServer, and other name types pass through
 * unchanged.
 */
using Dalnoro.App.Guild;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildOperateHandler))]
    public static class HotGuildOperateHandler
    {
        private static wxb.Hotfix __Hotfix_OnAlterGuildBackFromServer;

        [ReplaceFunction]
        static void OnAlterGuildBackFromServer(GuildOperateHandler source, string content, GuildNameType type)
        {
            if (type == GuildNameType.Des)
            {
                content = IntroductionDefined.Instance().GetDes(content,2).des;
            }
            if(type == GuildNameType.Notice)
            {
                content = IntroductionDefined.Instance().GetDes(content, 1).des;
            }
            __Hotfix_OnAlterGuildBackFromServer.Invoke(source, content, type);
        }
    }
}
