/*
 * Flags pending invitation applications. Five InvitationManager callbacks each call
 * DispatchNotify, and GetCount reports 1 when the apply list is non-empty, but only once enough
 * days have passed since laseTime.
 */
using Qingame;
using Dalnoro.App.Invitation;
using Dalnoro.App.Quest;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    class InvitationApplyNotifyHandler : BaseNotifyHandle
    {
        public InvitationApplyNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Destroy()
        {
            base.Destroy();
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;
            InvitationManager.OnInfoInitBack -= OnInfoInitBack;
            InvitationManager.OnApplyListBack -= OnApplyListBack;
            InvitationManager.OnApplyAddPush -= OnApplyAddPush;
            InvitationManager.OnApplyUserBack -= OnApplyUserBack;
        }

        public override void Reset()
        {
            base.Reset();
        }
        public override void Init()
        {
            // Removing before adding keeps a repeated Init from attaching each handler twice;
            // removing a delegate that is not attached has no effect.
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;
            InvitationManager.OnInfoInitBack -= OnInfoInitBack;
            InvitationManager.OnApplyListBack -= OnApplyListBack;
            InvitationManager.OnApplyAddPush -= OnApplyAddPush;
            InvitationManager.OnApplyUserBack -= OnApplyUserBack;

            InvitationManager.OnDeleteUserBack += OnDeleteUserBack;
            InvitationManager.OnInfoInitBack += OnInfoInitBack;
            InvitationManager.OnApplyListBack += OnApplyListBack;
            InvitationManager.OnApplyAddPush += OnApplyAddPush;
            InvitationManager.OnApplyUserBack += OnApplyUserBack;
        }

        void OnApplyUserBack(uint obj)
        {
            DispatchNotify();
        }

        void OnApplyAddPush(uint obj)
        {
            DispatchNotify();
        }

        void OnApplyListBack()
        {
            DispatchNotify();
        }

        void OnInfoInitBack()
        {
            DispatchNotify();
        }

        void OnDeleteUserBack(uint obj)
        {
            DispatchNotify();
        }


        public override int GetCount()
        {
            // The int cast truncates to whole days, so 2.9 days counts as 2. If
            // invitationAppendTime were 3, nothing would show until at least 3 full days had
            // passed since laseTime.
            if ((int)(TimeManager.GetServerLocalDateTime() - InvitationManager.laseTime).TotalDays < HotProjectDefined.invitationAppendTime)
            {
                return 0;
            }

            if (InvitationManager.applyList.Count > 0)
            {
                return 1;
            }

            return 0;
        }
    }
}
