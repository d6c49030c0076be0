// Stand-in for the client's GuildApplyHandler: the players asking to join the guild.
// The server pushes another guild's answer to the player's application as "guild.applyNotify" (Type, Id, Name, as src reads
// it), and the applicants are asked with "guild.applyList" (answered with ApplyList): the stand-in's own names, src names none.
// Left empty: HandleApplyListData, OnGuildApplyNotifyFromServer (src's patches replace them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildApplyHandler
    {
        public const string ApplyNotifyCommand = "guild.applyNotify";
        public const string ApplyListCommand = "guild.applyList";

        private List<GuildUserInfo> _applyList = new List<GuildUserInfo>();

        public GuildApplyHandler()
        {
            SocketConnection.AddCommandListener(ApplyNotifyCommand, OnGuildApplyNotifyFromServer);
        }

        // The players asking to join the guild.
        public void RequestApplyList()
        {
            SocketConnection.SendAsync(ApplyListCommand, null, HandleApplyListData);
        }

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
