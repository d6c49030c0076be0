/*
 * Adds the draw count of each senior-pool gacha completion to the quest step; step 10 and a
 * 10-draw give 20. Other pool types are ignored. Init removes the handler before adding it, so a
 * repeated Init subscribes once.
 */
using System.Collections.Generic;
using Dalnoro.App.Gacha;

namespace Dalnoro.App.Quest
{
    //高级寻宝次数
    public class SeniorGachaQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GachaManager.OnLotteryHeroComplete -= OnLotteryHeroComplete;
            GachaManager.OnLotteryHeroComplete += OnLotteryHeroComplete;
        }
        public override void Destroy()
        {
            GachaManager.OnLotteryHeroComplete -= OnLotteryHeroComplete;
            base.Destroy();
        }
        private void OnLotteryHeroComplete(byte type, int times, List<GachaResultItemInfo> getList)
        {
            if ((byte)GachaDefine.EPoolType.Senior == type)
            {
                SetProcessComplete(_info.CurrentStep + times);
            }
        }
    }
}
