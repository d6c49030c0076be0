// Stand-in for the client's HeroCampQuestProcess: counts heroes of its camp (the quest's para2) ranked up to Rank.
using Dalnoro.App.Property;

namespace Dalnoro.App.Quest
{
    public class HeroCampQuestProcess : BaseQuestProcess
    {
        // The rank a hero of the camp counts at (src reads it and moves the quest for heroes ranked up to 5 at once).
        private static byte Rank = 5;

        private byte _camp;

        public override void Destroy()
        {
            HeroManager.OnRankUpEvent -= HeroManager_OnRankUpEvent;
            base.Destroy();
        }
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            if (info.processParam != null)
            {
                byte.TryParse(info.processParam.para2, out _camp);
            }
            HeroManager.OnRankUpEvent += HeroManager_OnRankUpEvent;
        }

        private void HeroManager_OnRankUpEvent(HeroInfo hero)
        {
            if (hero.rank == Rank && hero.definition != null && hero.definition.camp == _camp)
            {
                SetProcessComplete(Info.CurrentStep + 1);
            }
        }
    }
}
