// Stand-in for the client's quest state: one achievement quest, its progress and whether its award was taken.
// Left empty: ParseExtend (the client's hook for a quest's extra data; src reads nothing it would set).
using Dalnoro.Defined;
using Qingame.Sproto;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Quest
{
    public class QuestInfo : BaseGameHotFixInfoExtend
    {
        public uint Id;
        public long CurrentStep;
        public bool hasGetAward;
        public bool NeedAlwaysListening;

        public AchieveDefinition Definition
        {
            get { return AchieveDefined.GetInstance().GetQuestDefinition(Id); }
        }

        // The definition carries the process parameters (stepMax, para1, para2).
        public AchieveDefinition processParam
        {
            get { return Definition; }
        }

        public bool IsStepComplete
        {
            get { return processParam != null && CurrentStep >= processParam.stepMax; }
        }

        public bool CanGetAward
        {
            get { return IsStepComplete && !hasGetAward; }
        }

        public void ParseExtend(SpObject sp)
        {
        }
    }
}
