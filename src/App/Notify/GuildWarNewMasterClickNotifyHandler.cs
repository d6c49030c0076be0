/*
 * Computes a 1-or-0 badge for the guild leader during the new guild war. It re-dispatches on guild
 * info responses and on the Zero daily reset.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class GuildWarNewMasterClickNotifyHandler : BaseNotifyHandle
    {
        public GuildWarNewMasterClickNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            GuildManager.OnGuildInfoBack += GuildManager_OnGuildInfoBack;
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        private void OnTimeReset(TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                DispatchNotify();
            }
        }

        private void GuildManager_OnGuildInfoBack(ActorGuildInfo obj)
        {
            DispatchNotify();
        }

        public override void Destroy()
        {
            base.Destroy();
            GuildManager.OnGuildInfoBack -= GuildManager_OnGuildInfoBack;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        public override int GetCount()
        {
            // The badge shows only for the leader (leaderId equals the role id), with match type
            // not -2 and status 3. It also requires GetCLickOnceType to return false for the given
            // key, so once that flag is set the badge stays at 0.
            if (GuildManager.currentGuildInfo != null && GuildManager.currentGuildInfo.leaderId == UserManager.roleId && GuildWarNewManager.currentMatchType != -2 && GuildWarNewManager.GetStatus() == 3 && !HotfixPlayerPrefsUtil.GetCLickOnceType("App.GuildWarMasterClick"))
            {
                return 1;
            }
            return 0;
        }
    }
}
