// Stand-in for the client's HaveHeroStarQuestProcess: holds the fields the hot-fix reads.

namespace Dalnoro.App.Quest
{
    public class HaveHeroStarQuestProcess : BaseQuestProcess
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
