// Stand-in for the client's HeroOnlyRankUpQuestProcess: holds the fields the hot-fix reads.

namespace Dalnoro.App.Quest
{
    public class HeroOnlyRankUpQuestProcess : BaseQuestProcess
    {
        public override void Destroy()
        {
            base.Destroy();
        }
        public override void Init(QuestInfo info)
        {
            base.Init(info);
        }
        private byte _rank;
    }
}
