/*
 * Counts daily challenge runs: a finished fight adds one step, and a mop-up adds its run count.
 * Only non-null results count. Every update goes through the guild visibility check below.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.DailyChallenge;
    using Dalnoro.App.Duplicate;

    public class DailyChallengesFightQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            DuplicateManager.dailyChallengeHandler.OnFinish += OnFinish;
            DailyChallengesManager.OnMopUpEvent += this.OnMopUpEvent;
        }

        private void OnFinish(BattleResultInfo info)
        {
            if (info != null)
            {
                SetProcessComplete(Info.CurrentStep + 1);
            }
        }

        private void OnMopUpEvent(BattleResultInfo info, int times)
        {
            if (info != null)
            {
                // Example: a mop-up of 5 runs at step 2 sets the step to 7.
                SetProcessComplete(Info.CurrentStep + times);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            DuplicateManager.dailyChallengeHandler.OnFinish -= OnFinish;
            DailyChallengesManager.OnMopUpEvent -= this.OnMopUpEvent;
        }

        /// <summary>
        /// Progress passes to the base only for a non-guild quest or a guild quest that is shown;
        /// otherwise the update is dropped, not stored.
        /// </summary>
        public override void SetProcessComplete(long process)
        {
            if (!GuildQuestManager.IsGuildQuest(this.Info) || GuildQuestManager.IsGuildQuestShow(this.Info))
            {
                base.SetProcessComplete(process);
            }
        }
    }
}
