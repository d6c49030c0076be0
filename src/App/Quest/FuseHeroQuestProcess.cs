/*
 * Adds one quest step for every hero rank-up, whichever hero it was.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Property;

    public class FuseHeroQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            HeroManager.OnRankUpEvent += OnRankUpEvent;
        }

        private void OnRankUpEvent(HeroInfo info)
        {
            this.SetProcessComplete(this.Info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            HeroManager.OnRankUpEvent -= OnRankUpEvent;
        }
    }
}
