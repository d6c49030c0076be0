/*
 * Two quest process types that add nothing, so all their behaviour comes from BaseQuestProcess.
 */
using Dalnoro.App.Duplicate;

namespace Dalnoro.App.Quest
{
    class ThreeThroneQuestProcess : BaseQuestProcess
    {
    }

    public class ThreeThroneRankQuestProcess : BaseQuestProcess
    {
    }

}
