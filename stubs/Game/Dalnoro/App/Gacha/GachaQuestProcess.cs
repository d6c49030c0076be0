// Stand-in for the client's class GachaQuestProcess: a quest that counts the heroes drawn at the gacha.
using System.Collections.Generic;
using Dalnoro.App.Quest;

namespace Dalnoro.App.Gacha
{
    public class GachaQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GachaManager.OnLotteryHeroComplete += OnLotteryHeroComplete;
        }

        public override void Destroy()
        {
            GachaManager.OnLotteryHeroComplete -= OnLotteryHeroComplete;
            base.Destroy();
        }

        private void OnLotteryHeroComplete(byte type, int times, List<GachaResultItemInfo> getList)
        {
            SetProcessComplete(Info.CurrentStep + times);
        }
    }
}
