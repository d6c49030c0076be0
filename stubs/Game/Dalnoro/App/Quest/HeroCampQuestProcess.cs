// Stand-in for the client's HeroCampQuestProcess: counts rank-ups of heroes of its camp.
using Dalnoro.App.Property;

namespace Dalnoro.App.Quest
{
    public class HeroCampQuestProcess : BaseQuestProcess
    {
        public override void Destroy()
        {
            HeroManager.OnRankUpEvent -= HeroManager_OnRankUpEvent;
            base.Destroy();
        }
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            HeroManager.OnRankUpEvent += HeroManager_OnRankUpEvent;
        }
        private byte _camp;

        private void HeroManager_OnRankUpEvent(HeroInfo hero)
        {
            if (hero.definition != null && hero.definition.camp == _camp)
            {
                SetProcessComplete(Info.CurrentStep + 1);
            }
        }
    }
}
