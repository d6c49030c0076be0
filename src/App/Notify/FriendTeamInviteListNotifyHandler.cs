/*
 * Counts team invitations for a player who is not yet in a team. Loading the invitation list and
 * accepting an invitation, whether it succeeds or fails, each call DispatchNotify. Init adds the
 * handlers without removing them first, so it should be followed by Destroy before another Init.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FriendTeam;

namespace Dalnoro.App.Notify
{
    public class FriendTeamInviteListNotifyHandler : BaseNotifyHandle
    {
        public FriendTeamInviteListNotifyHandler(int type) : base(type, 0) { }

        public override void Init()
        {
            FriendTeamManager.OnInvitationListBack += this.OnInvitationListBack;
            FriendTeamManager.OnInviteAcceptSuccess += this.OnInviteAcceptSuccess;
            FriendTeamManager.OnInviteAcceptError += this.OnInviteAcceptError;
        }

        public override int GetCount()
        {
            // Once the player is in a team, pending invitations no longer count.
            if (FriendTeamManager.HasTeam())
            {
                return 0;
            }
            // Passes through the manager's invitation count, so this handler can report more than
            // 1.
            return FriendTeamManager.InviteCount();
        }

        public override void Destroy()
        {
            FriendTeamManager.OnInvitationListBack -= this.OnInvitationListBack;
            FriendTeamManager.OnInviteAcceptSuccess -= this.OnInviteAcceptSuccess;
            FriendTeamManager.OnInviteAcceptError -= this.OnInviteAcceptError;
        }

        public override void Reset()
        {
            base.Reset();
        }


        private void OnInvitationListBack(List<FriendTeamInviteInfo> list)
        {
            DispatchNotify();
        }

        private void OnInviteAcceptSuccess(int teamid, bool accept)
        {
            DispatchNotify();
        }

        private void OnInviteAcceptError(int teamid)
        {
            DispatchNotify();
        }
    }
}
