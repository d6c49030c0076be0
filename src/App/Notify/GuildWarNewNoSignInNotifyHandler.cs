/*
 * Computes a 1-or-0 badge warning that the guild has not signed up for the new guild war. It
 * re-dispatches on sign-in, cancellation, fight status changes, member requests for the player's
 * own side at position 0, and the Zero daily reset. Init subscribes after base.Init, and Destroy
 * removes each subscription.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    public class GuildWarNewNoSignInNotifyHandler : BaseNotifyHandle
    {
        public GuildWarNewNoSignInNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            GuildWarNewManager.OnSignIn += OnSignIn;
            GuildWarNewManager.OnCancelSignIn += OnCancelSignIn;
            GuildWarNewManager.OnRequestMember += OnRequestMember;
            GuildWarNewManager.OnFightStatus += OnFightStatus;
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        public override void Destroy()
        {
            base.Destroy();
            GuildWarNewManager.OnSignIn -= OnSignIn;
            GuildWarNewManager.OnCancelSignIn -= OnCancelSignIn;
            GuildWarNewManager.OnRequestMember -= OnRequestMember;
            GuildWarNewManager.OnFightStatus -= OnFightStatus;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        void OnTimeReset(TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                DispatchNotify();
            }
        }

        void OnFightStatus()
        {
            DispatchNotify();
        }

        void OnRequestMember(bool isMy, int pos)
        {
            // Only member requests for the player's own side at position 0 trigger a dispatch.
            if (isMy && pos == 0)
            {
                DispatchNotify();
            }
        }

        void OnCancelSignIn(int obj)
        {
            DispatchNotify();
        }

        void OnSignIn(int obj)
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            // The sign-up window applies only when a guild exists, the status equals 2, the guild
            // level is at least guildWarOpenLevel and the match type is not -2. Within that window
            // the badge is 1 until IsSignIn becomes true; for example, a level-5 guild with an
            // open level of 6 always gets 0.
            if (GuildManager.currentGuildInfo != null && GuildWarNewManager.GetStatus() == 2 && GuildManager.currentGuildInfo.level >= HotProjectDefined.guildWarOpenLevel && GuildWarNewManager.currentMatchType != -2)
            {
                if (GuildWarNewManager.IsSignIn())
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
