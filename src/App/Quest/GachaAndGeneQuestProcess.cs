/*
 * Counts hero recruitment: gene hero creation adds four steps per time, and gacha draws of type 2
 * add one per draw. Init removes each handler before adding it, and Destroy removes both.
 */
namespace Dalnoro.App.Quest
{
    using System.Collections.Generic;
    using Dalnoro.App.Gacha;
    using Dalnoro.App.Gene;

    public class GachaAndGeneQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GachaManager.OnLotteryHeroComplete -= OnLotteryHeroComplete;
            GachaManager.OnLotteryHeroComplete += OnLotteryHeroComplete;
            GeneManager.OnCreateHeroEvent -= OnCreateHeroEvent;
            GeneManager.OnCreateHeroEvent += OnCreateHeroEvent;
        }

        private void OnCreateHeroEvent(byte type, int times)
        {
            // Example: creating twice adds 8 steps.
            this.SetProcessComplete(this.Info.CurrentStep + times * 4);
        }

        private void OnLotteryHeroComplete(byte type, int times, List<GachaResultItemInfo> arg3)
        {
            // Only type 2 draws count; a type 2 draw of 10 adds 10 steps, and other types add
            // nothing.
            if (type == 2)
            {
                this.SetProcessComplete(this.Info.CurrentStep + times);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            GachaManager.OnLotteryHeroComplete -= OnLotteryHeroComplete;
            GeneManager.OnCreateHeroEvent -= OnCreateHeroEvent;
        }
    }
}
