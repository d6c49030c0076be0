using Dalnoro.App.Notify;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DailyChallegeNotifyHandle))]
    [AutoInitAndRelease]
    internal class HotDailyChallegeNotifyHandle
    {
        /// <summary>
        /// The badge count is 1 or 0 only. It shows whether any open challenge has attempts left,
        /// not how many.
        /// </summary>
        [ReplaceFunction]
        public static int GetCount(DailyChallegeNotifyHandle handler)
        {
            if (DailyChallengesManager.IsHasTimes())
            {
                return 1;
            }

            return 0;
        }
    }
}
