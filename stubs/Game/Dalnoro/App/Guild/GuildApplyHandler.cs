// Stand-in for the client's GuildApplyHandler: the players asking to join the guild.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildApplyHandler
    {
        public Dictionary<uint, GuildUserInfo> applyUsers = new Dictionary<uint, GuildUserInfo>();

        public GuildUserInfo GetApplyUser(uint userId)
        {
            return applyUsers.TryGetValue(userId, out GuildUserInfo info) ? info : null;
        }

        public void RemoveApplyUser(uint userId)
        {
            applyUsers.Remove(userId);
        }

        private void HandleApplyListData(SpRpcResult obj)
        {
        }

        private void OnGuildApplyNotifyFromServer(SpRpcResult obj)
        {
        }
    }
}
