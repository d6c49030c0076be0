/*
 * Marks pending join requests for the player's friend team. GetCount answers 1 only when the
 * player has a team, leads it, the team has room and the apply list is non-empty. Six team events
 * each call DispatchNotify: the apply list load, pushes of applications, joins and team messages,
 * handled applications, and apply list changes. Init removes every handler before adding it again,
 * so repeated calls leave one subscription per event, and Destroy removes them.
 */
using UnityEngine;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.User;

namespace Dalnoro.App.Notify
{
    public class FriendTeamApplyNotifyHandler : BaseNotifyHandle
    {

        public FriendTeamApplyNotifyHandler(int type) : base(type, 0) { }
        public override void Destroy()
        {
            base.Destroy();
            FriendTeamManager.OnApplyLsitBack -= this.OnApplyLsitBack;
            FriendTeamManager.OnTeamMsgChangePush -= this.OnTeamMsgChangePush;
            FriendTeamManager.OnJoinTeamPush -= this.OnJoinTeamPush;
            FriendTeamManager.OnHandleApplyBack -= this.OnHandleApplyBack;
            FriendTeamManager.OnApplyChange -= this.OnApplyChange;
            FriendTeamManager.OnApplyPush -= this.OnApplyPush;
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void Init()
        {
            FriendTeamManager.OnApplyLsitBack -= this.OnApplyLsitBack;
            FriendTeamManager.OnTeamMsgChangePush -= this.OnTeamMsgChangePush;
            FriendTeamManager.OnJoinTeamPush -= this.OnJoinTeamPush;
            FriendTeamManager.OnHandleApplyBack -= this.OnHandleApplyBack;
            FriendTeamManager.OnApplyChange -= this.OnApplyChange;
            FriendTeamManager.OnApplyPush -= this.OnApplyPush;

            FriendTeamManager.OnApplyLsitBack += this.OnApplyLsitBack;
            FriendTeamManager.OnTeamMsgChangePush += this.OnTeamMsgChangePush;
            FriendTeamManager.OnJoinTeamPush += this.OnJoinTeamPush;
            FriendTeamManager.OnHandleApplyBack += this.OnHandleApplyBack;
            FriendTeamManager.OnApplyChange += this.OnApplyChange;
            FriendTeamManager.OnApplyPush += this.OnApplyPush;
        }

        /// <summary>
        /// Event payloads are unused throughout; each handler only triggers a dispatch.
        /// </summary>
        private void OnApplyPush(uint obj)
        {
            this.DispatchNotify();
        }

        private void OnApplyChange()
        {
            this.DispatchNotify();
        }

        private void OnHandleApplyBack(uint obj)
        {
            this.DispatchNotify();
        }

        private void OnJoinTeamPush(FriendTeamMemberInfo obj)
        {
            this.DispatchNotify();
        }

        private void OnTeamMsgChangePush(FriendTeamMsgInfo obj)
        {
            this.DispatchNotify();
        }

        private void OnApplyLsitBack()
        {
            this.DispatchNotify();
        }

        public override int GetCount()
        {
            // The conditions short-circuit left to right, so leader, capacity and apply list are
            // queried only when a team exists. A non-leader or a full team gets 0 even with
            // applications waiting.
            if (FriendTeamManager.HasTeam() && FriendTeamManager.IsLeader(UserManager.roleId) && !FriendTeamManager.IsFull() && FriendTeamManager.applyList.Count > 0)
            {
                return 1;
            }
            return 0;
        }
    }
}
