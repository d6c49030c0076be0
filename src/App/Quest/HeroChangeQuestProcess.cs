/*
 * Adds one to the quest step for each GeneManager.OnRecomHeroEvent, and Destroy unsubscribes the
 * handler.
 */
using Dalnoro.App.Gene;

namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 更换推荐阵容
    /// </summary>
    public class HeroChangeQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GeneManager.OnRecomHeroEvent += OnRecomHeroEvent;
        }

        private void OnRecomHeroEvent()
        {
            SetProcessComplete(Info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            GeneManager.OnRecomHeroEvent -= OnRecomHeroEvent;
        }
    }
}
