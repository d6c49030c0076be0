// Stand-in for the client's novice-activity entry: one reward of a novice activity and whether it can be or was taken.
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class NoviceInfo
    {
        public ActivityNoviceDefinition Definition;
        public ActivityInfo activityInfo;
        public bool CanGetAward;
        public bool hasGetAward;
    }
}
