/*
 * Adds one quest step for every chapter settlement. The guild visibility check in
 * SetProcessComplete decides whether the step is kept.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.DeadlyTrain;

    public class DeadlyTrainFightQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            DeadlyTrainManager.OnChapterSettlement += OnFinish;
        }

        public override void Destroy()
        {
            base.Destroy();
            DeadlyTrainManager.OnChapterSettlement -= OnFinish;
        }

        public override void SetProcessComplete(long process)
        {
            // Updates for a guild quest that is not shown are dropped, not deferred.
            if (!GuildQuestManager.IsGuildQuest(this.Info) || GuildQuestManager.IsGuildQuestShow(this.Info))
            {
                base.SetProcessComplete(process);
            }
        }

        void OnFinish()
        {
            SetProcessComplete(this.Info.CurrentStep + 1);
        }
    }
}
