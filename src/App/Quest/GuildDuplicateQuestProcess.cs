/*
 * Adds one quest step for every guild boss fight finish. The subscription is made only after one
 * coroutine yield, and Destroy removes the handler and stops the coroutine if it is still pending.
 * Progress passes through the guild visibility check.
 */
namespace Dalnoro.App.Quest
{
    using Qingame.Utils;
    using UnityEngine;
    using Dalnoro.App.Duplicate;
    using Dalnoro.App.Guild;

    public class GuildDuplicateQuestProcess : BaseQuestProcess
    {
        /// <summary>
        /// Pending subscription coroutine; Destroy stops it so it cannot subscribe after teardown.
        /// </summary>
        Coroutine coroutine;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            coroutine = Tick.StartCoroutineInvoke(Delay());
        }

        System.Collections.IEnumerator Delay()
        {
            // The handler is added only after this first yield, not during Init.
            yield return 1;
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish += OnGuildDuplicateFinish;
        }

        public override void SetProcessComplete(long process)
        {
            // Updates for a guild quest that is not shown are dropped, not deferred.
            if (!GuildQuestManager.IsGuildQuest(this.Info) || GuildQuestManager.IsGuildQuestShow(this.Info))
            {
                base.SetProcessComplete(process);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateFinish -= OnGuildDuplicateFinish;
            if (coroutine != null)
            {
                Tick.StopCoroutineInvoke(coroutine);
            }
        }

        void OnGuildDuplicateFinish(BattleResultInfo info)
        {
            SetProcessComplete(this.Info.CurrentStep + 1);
        }
    }
}
