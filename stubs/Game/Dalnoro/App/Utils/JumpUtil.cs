// Stand-in for the client's jump helpers: kept to what the hot-fix uses.
using Dalnoro.App.UI;

namespace Dalnoro.App.Utils
{
    public static class JumpUtil
    {
        public static void JumpToDailyChallengePanel()
        {
            UIManager.ShowModule("DailyChallengesPanel");
        }
    }
}
