/*
 * Raises the quest step to the difficulty of the current hero legend data. It checks at Init and
 * on each HeroLegendManager.OnInit, and skips null data.
 */
using Dalnoro.App.Property;

namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 通关到的难度
    /// </summary>
    public class HeroLegendLevelQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            OnInitInfo();
            HeroLegendManager.OnInit += OnInitInfo;
        }
        public override void Destroy()
        {
            base.Destroy();
            HeroLegendManager.OnInit -= OnInitInfo;
        }

        private void OnInitInfo()
        {
            HeroLegendData legendData = HeroLegendManager.GetCurData();
            if (legendData != null)
            {
                // Only a higher difficulty is written, so this code never lowers progress.
                if (legendData.diffcultDef.difficulty > Info.CurrentStep)
                {
                    SetProcessComplete(legendData.diffcultDef.difficulty);
                }
            }
        }
    }
}
