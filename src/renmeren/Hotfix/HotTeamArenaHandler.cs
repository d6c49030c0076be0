/*
 * Replaces two TeamArenaHandler methods through the wxb hotfix attributes, adding logic around
 * calls to the stored Hotfix fields.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Chat;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;
using wxb;
using Dalnoro.App.Duplicate;
using SpObject = Qingame.Sproto.SpObject; 
    
namespace renmeren.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(TeamArenaHandler))]
    class HotTeamArenaHandler
    {
        private static wxb.Hotfix __Hotfix_TeamArenaJoin;
        private static wxb.Hotfix __Hotfix_NewChatInfo;

        [ReplaceFunction]
        public static void TeamArenaJoin(TeamArenaHandler handler, SpRpcResult sp)
        {
            // When info is null, rank info is requested and the method returns without the stored
            // call, so sp is not passed on.
            if (handler.info == null)
            {
                handler.ReqMyTeamRankInfo();
                return;
            }
            __Hotfix_TeamArenaJoin.Invoke(handler, sp);
        } 
        [ReplaceFunction]
        public static ChatInfo NewChatInfo(SpObject obj)
        {
            // The stored call builds the ChatInfo, and this method then adds title and honor ids
            // as strings.
            ChatInfo info = __Hotfix_NewChatInfo.Invoke(null, obj) as ChatInfo;

            info.passHotData["TitleId"] = UserUtil.GetTitleId(obj, "TitleId", true).ToString();
            info.passHotData["HonorId"] = UserUtil.GetHonorId(obj, "HonorId").ToString();
            // Every info returned here is set to team chat, whatever type the stored call gave it.
            info.type = ChatType.CHAT_TEAM;

            return info;
        }
    }
}
