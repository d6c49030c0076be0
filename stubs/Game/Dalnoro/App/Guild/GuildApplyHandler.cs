// Stand-in for the client's GuildApplyHandler: the players asking to join the guild.
// Left empty: HandleApplyListData, OnGuildApplyNotifyFromServer (src's patches replace them).
using System;
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildApplyHandler
    {
        private List<GuildUserInfo> _applyList = new List<GuildUserInfo>();

        public event Action OnApplyListChanged;
        // Whether another guild accepted, and that guild's id.
        public event Action<bool, uint> OnOtherGuildAcceptOrDecline;

        public GuildUserInfo GetApplyUser(uint userId)
        {
            return _applyList.Find(p => p.userId == userId);
        }

        public void RemoveApplyUser(uint userId)
        {
            _applyList.RemoveAll(p => p.userId == userId);
        }

        private void DispatchApplyListChanged()
        {
            OnApplyListChanged?.Invoke();
        }

        private void DispatchOtherGuildAcceptOrDecline(bool isAccept, uint guildId)
        {
            OnOtherGuildAcceptOrDecline?.Invoke(isAccept, guildId);
        }

        private void HandleApplyListData(SpRpcResult obj)
        {
        }

        private void OnGuildApplyNotifyFromServer(SpRpcResult obj)
        {
        }
    }
}
