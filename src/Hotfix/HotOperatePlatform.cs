/*
 * Decides whether the SDK server check applies: it never does when realNameType is 0, and
 * otherwise only for the two platform ids listed below.
 */
using wxb;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(OperatePlatform))]
    [AutoInitAndRelease]
    internal class HotOperatePlatform
    {
        public static string three = "three";
        [ReplaceFunction]
        public static bool NeedCheckServerInSdk()
        {
            if (VersionManager.realNameType == 0)
            {
                return false;
            }
            var platform = OperatePlatform.GetCurrent();
            return platform == "tw_haiyu" || platform == "qin_qd";
        }
    }
}
