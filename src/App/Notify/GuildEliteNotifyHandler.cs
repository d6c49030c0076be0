/*
 * Computes a 1-or-0 badge for the guild elite action. It re-dispatches on leaving the guild, when
 * the elite action ends and on the elite zero-time event. Init removes each handler before adding
 * it, so repeated calls keep one subscription each. GetCount reads the guild, that weekday's elite
 * definition and the handler's current use count.
 */
using System;
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class GuildEliteNotifyHandler : BaseNotifyHandle
    {
        public GuildEliteNotifyHandler(int type) : base(type) { }

        public override void Destroy()
        {
            base.Destroy();
            GuildManager.OnNotInGuild -= OnNotInGuild;
            GuildManager.guildEliteActionHandler.OnEliteActionEnd -= OnEliteEndEvent;
            GuildManager.guildEliteActionHandler.OnEliteActionZeroTime -= OnTimeResetType;
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void Init()
        {
            GuildManager.OnNotInGuild -= OnNotInGuild;
            GuildManager.OnNotInGuild += OnNotInGuild;
            GuildManager.guildEliteActionHandler.OnEliteActionEnd -= OnEliteEndEvent;
            GuildManager.guildEliteActionHandler.OnEliteActionEnd += OnEliteEndEvent;
            GuildManager.guildEliteActionHandler.OnEliteActionZeroTime -= OnTimeResetType;
            GuildManager.guildEliteActionHandler.OnEliteActionZeroTime += OnTimeResetType;
        }

        void OnNotInGuild()
        {
            DispatchNotify();
        }

        private void OnTimeResetType()
        {
            DispatchNotify();
        }

        void OnEliteEndEvent()
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            if (GuildManager.currentGuildInfo == null)
            {
                return 0;
            }
            // The weekday comes from server local time, so a day with no elite definition yields 0
            // whatever the client clock says.
            var dayOfWeek = TimeManager.GetServerLocalDateTime().DayOfWeek;
            if (GuildEliteActionDefined.GetInstance().GetDef(dayOfWeek) == null || GuildManager.guildEliteActionHandler.currentInfo == null)
            {
                return 0;
            }
            else
            {
                // Both conditions must hold. For example, with eliteFreeTimes 2 and useTimes 1,
                // the count is 1 only if lastQuitDate does not fall within today; a quit earlier
                // today gives 0.
                if (GuildManager.guildEliteActionHandler.currentInfo.useTimes < ProjectDefined.GetInstance().eliteFreeTimes && !TimeManager.IsInTodayTimeLocal(GuildManager.lastQuitDate))
                {
                    return 1;
                }
            }
            return 0;
        }
    }
}
