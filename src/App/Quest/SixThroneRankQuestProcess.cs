/*
 * Declares a quest process that overrides nothing from BaseQuestProcess.
 */
using Dalnoro.App.SnowZone;

namespace Dalnoro.App.Quest
{
    public class SixThroneRankQuestProcess : BaseQuestProcess
    {
    }
}
