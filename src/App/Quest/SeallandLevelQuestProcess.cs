/*
 * Sets the quest step to how many SealLandManager.list entries have reached the level threshold
 * from the definition's para2. It checks at Init, on each init event, and after won fights only.
 * This code only raises progress and never lowers it.
 */
using Dalnoro.App.SealLand;
namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 进入领域最高等级
    /// </summary>
    public class SeallandLevelQuestProcess : BaseQuestProcess
    {
        private uint level;
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            // The threshold comes from Definition.para2, not processParam.
            level = info.Definition.para2.ToUInt32();
            OnSealLandInit();
            // OnSealLandInit runs once before subscribing, so data already loaded counts at once.
            SealLandManager.OnSealLandInit += OnSealLandInit;
            SealLandManager.OnSealLandFight += OnSealLandFight;
        }
        public override void Destroy()
        {
            base.Destroy();
            SealLandManager.OnSealLandInit -= OnSealLandInit;
            SealLandManager.OnSealLandFight -= OnSealLandFight;
        }
        private void OnSealLandFight(bool isWin, byte camp, uint id)
        {
            if (isWin)
            {
                // Example: threshold 5 and maxLevels 3, 5 and 8 give 2, since the test is >=.
                int totalLevel = 0;
                for (int i = 0; i < SealLandManager.list.Count; i++)
                {
                    if (SealLandManager.list[i].maxLevel >= level)
                        totalLevel += 1;
                }
                if (totalLevel > Info.CurrentStep)
                {
                    SetProcessComplete(totalLevel);
                }
            }
        }
        private void OnSealLandInit()
        {
            int totalLevel = 0;
            for (int i = 0; i < SealLandManager.list.Count; i++)
            {
                if (SealLandManager.list[i].maxLevel >= level)
                    totalLevel += 1;
            }
            if (totalLevel > Info.CurrentStep)
            {
                SetProcessComplete(totalLevel);
            }
        }
    }
}
