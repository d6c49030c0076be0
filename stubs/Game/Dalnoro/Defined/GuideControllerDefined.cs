// Stand-in for the client's GuideControllerDefined: the steps of each guide. Its config file name appears nowhere in src: Table
// is the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class GuideControllerDefined
    {
        public const string Table = "guide";

        private static GuideControllerDefined _instance;

        public static GuideControllerDefined GetInstance()
        {
            return _instance ?? (_instance = new GuideControllerDefined());
        }

        public Dictionary<uint, List<GuideQueueInfo>> dict = new Dictionary<uint, List<GuideQueueInfo>>();

        public List<GuideQueueInfo> GetInfoList(uint guideId)
        {
            return dict.TryGetValue(guideId, out var list) ? list : new List<GuideQueueInfo>();
        }
    }
}
