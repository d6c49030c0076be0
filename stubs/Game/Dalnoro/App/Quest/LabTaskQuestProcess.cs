// Stand-in for the client's LabTaskQuestProcess: tracks the progress of one quest.
// Left empty: OnSpeedEvent (src's patch replaces it whole).
using Dalnoro.App.Lab;

namespace Dalnoro.App.Quest
{
    public class LabTaskQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
        }

        public void OnSpeedEvent(uint arg1, LabItemInfo info)
        {
        }
    }
}
