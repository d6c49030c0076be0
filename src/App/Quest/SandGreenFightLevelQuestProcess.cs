/*
 * Raises the quest step to SandGreenManager.top whenever top exceeds it, after each fight ends and
 * after each init callback. Init itself checks nothing, so progress waits for one of those events,
 * and a lower top never overwrites the step.
 */
using Dalnoro.App.SnowZone;

namespace Dalnoro.App.Quest
{
    //历史最大关卡
    public class SandGreenFightLevelQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            SandGreenManager.OnFightOver += OnSandGreenFightOver;
            SandGreenManager.OnInitBack += OnInitInfo;
        }
        public override void Destroy()
        {
            base.Destroy();
            SandGreenManager.OnFightOver -= OnSandGreenFightOver;
            SandGreenManager.OnInitBack -= OnInitInfo;
        }

        private void OnSandGreenFightOver()
        {
            if (Info.CurrentStep < SandGreenManager.top)
            {
                SetProcessComplete(SandGreenManager.top);
            }
        }
        private void OnInitInfo()
        {
            if (Info.CurrentStep < SandGreenManager.top)
            {
                SetProcessComplete(SandGreenManager.top);
            }
        }
    }
}
