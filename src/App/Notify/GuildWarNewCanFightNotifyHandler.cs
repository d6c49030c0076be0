/*
 * Computes a 1-or-0 badge telling the player they can fight in the new guild war. It re-dispatches
 * on line changes, fight results, the Zero daily reset and member requests for the player's own
 * side at position 0. Init calls base.Init before subscribing, and Destroy undoes each
 * subscription.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    public class GuildWarNewCanFightNotifyHandler : BaseNotifyHandle
    {
        public GuildWarNewCanFightNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            GuildWarNewManager.OnChangeLine += OnChangeLine;
            GuildWarNewManager.OnFightOver += OnFightOver;
            GuildWarNewManager.OnRequestMember += OnRequestMember;
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        void OnRequestMember(bool isMy, int pos)
        {
            // Member requests count only when they are for the player's own side and position 0.
            if (isMy && pos == 0)
            {
                DispatchNotify();
            }
        }

        void OnTimeReset(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                DispatchNotify();
            }
        }

        void OnChangeLine(int arg1, int arg2)
        {
            DispatchNotify();
        }

        void OnFightOver(bool obj)
        {
            DispatchNotify();
        }

        public override void Destroy()
        {
            base.Destroy();
            GuildWarNewManager.OnChangeLine -= OnChangeLine;
            GuildWarNewManager.OnFightOver -= OnFightOver;
            GuildWarNewManager.OnRequestMember -= OnRequestMember;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        public override int GetCount()
        {
            // All six checks must pass: a guild exists, the match type is positive, the status
            // equals 4, the player is signed in, the current line is non-zero and at least one
            // action point is left.
            if (GuildManager.currentGuildInfo != null && GuildWarNewManager.currentMatchType > 0 && GuildWarNewManager.GetStatus() == 4 && GuildWarNewManager.IsSignIn() && GuildWarNewManager.GetCurrentLine() != 0 && GuildWarNewManager.GetLeftActionPoint() > 0)
            {
                return 1;
            }
            return 0;
        }
    }
}
