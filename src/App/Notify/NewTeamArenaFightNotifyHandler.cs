/*
 * Counts reasons to visit the team arena, returning 0, 1 or 2. Arena data, fight and sign-up
 * events from HotfixArenaManager.newTeamArenaHandler, together with team membership events from
 * FriendTeamManager, all call DispatchNotify, and Destroy detaches the same eight handlers that
 * Init attaches.
 */
using Qingame;
using Dalnoro.App.Arena;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class NewTeamArenaFightNotifyHandler : BaseNotifyHandle
    {
        public NewTeamArenaFightNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Init()
        {
            HotfixArenaManager.newTeamArenaHandler.OnDataBack += OnDataBack;
            HotfixArenaManager.newTeamArenaHandler.OnFightSuccess += OnFightSuccess;
            FriendTeamManager.OnJoinTeamPush += OnJoinTeamPush;
            FriendTeamManager.OnTeamMsgChangePush += OnTeamMsgChangePush;
            FriendTeamManager.OnInviteAcceptSuccess += OnInviteAcceptSuccess;
            FriendTeamManager.OnQuitSuccess += OnQuitSuccess;
            FriendTeamManager.OnTeamDataBack += OnTeamDataBack;
            HotfixArenaManager.newTeamArenaHandler.OnSignPush += OnSignPush;
        }

        /// <summary>
        /// One point is added when fights remain, and another when the arena is open, sign-up is in
        /// progress, the team is full and it is not yet signed. Example: 2 fights left and a full
        /// unsigned team during sign-up give 2; no fights left and an already signed team give 0.
        /// </summary>
        public override int GetCount()
        {
            int count = 0;
            int tempCount = HotfixArenaManager.newTeamArenaHandler.LeftFightTimes;
            count += (tempCount > 0) ? 1 : 0;

            bool isOpen =HotfixArenaManager.newTeamArenaHandler.IsOpen(false);
            bool inSignTime = HotfixArenaManager.newTeamArenaHandler.IsSignTime();
            bool isSigned = HotfixArenaManager.newTeamArenaHandler.IsSigned(false);
            // Signing is suggested only for a full team, which is why team join, quit and accept
            // events also re-dispatch.
            bool isTeamFull = FriendTeamManager.IsFull();

            if (isOpen && inSignTime && isTeamFull && !isSigned)
            {
                count++;
            }
        
            return count;
        }
        public override void Destroy()
        {
            HotfixArenaManager.newTeamArenaHandler.OnDataBack -= OnDataBack;
            HotfixArenaManager.newTeamArenaHandler.OnFightSuccess -= OnFightSuccess;
            FriendTeamManager.OnJoinTeamPush -= OnJoinTeamPush;
            FriendTeamManager.OnTeamMsgChangePush -= OnTeamMsgChangePush;
            FriendTeamManager.OnInviteAcceptSuccess -= OnInviteAcceptSuccess;
            FriendTeamManager.OnQuitSuccess -= OnQuitSuccess;
            FriendTeamManager.OnTeamDataBack -= OnTeamDataBack;
            HotfixArenaManager.newTeamArenaHandler.OnSignPush -= OnSignPush;
        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Each callback ignores its arguments and only re-dispatches, since GetCount reads fresh
        /// state every time.
        /// </summary>
        void OnDataBack()
        {
            DispatchNotify();
        }

        void OnFightSuccess()
        {
            DispatchNotify();
        }

        void OnJoinTeamPush(FriendTeamMemberInfo info)
        {
            DispatchNotify();
        }

        void OnTeamMsgChangePush(FriendTeamMsgInfo info)
        {
            DispatchNotify();
        }

        void OnInviteAcceptSuccess(int id, bool accept)
        {
            DispatchNotify();
        }

        void OnQuitSuccess()
        {
            DispatchNotify();
        }

        void OnTeamDataBack()
        {
            DispatchNotify();
        }

        void OnSignPush(bool sign)
        {
            DispatchNotify();
        }
    }
}
