/*
 * Raises the quest step to SnowZoneManager.top whenever top exceeds it. It checks once in Init and
 * again after each fight ends or init callback arrives. A lower top never overwrites the step.
 */
using Dalnoro.App.SnowZone;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Quest
{
    //冰雪荣耀通关等级
    public class SnowZoneFightLevelQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            // This check counts a top that is already known before the handlers are attached.
            if (info.CurrentStep < SnowZoneManager.top)
            {
                SetProcessComplete(SnowZoneManager.top);
            }
            SnowZoneManager.OnFightOver += OnSnowZoneFightOver;
            SnowZoneManager.OnInitBack += OnInitInfo;
        }
        public override void Destroy()
        {
            base.Destroy();
            SnowZoneManager.OnFightOver -= OnSnowZoneFightOver;
            SnowZoneManager.OnInitBack -= OnInitInfo;
        }

        private void OnSnowZoneFightOver()
        {
            if (Info.CurrentStep < SnowZoneManager.top)
            {
                SetProcessComplete(SnowZoneManager.top);
            }
        }
        private void OnInitInfo()
        {
            if (Info.CurrentStep < SnowZoneManager.top)
            {
                SetProcessComplete(SnowZoneManager.top);
            }
        }
    }
}
