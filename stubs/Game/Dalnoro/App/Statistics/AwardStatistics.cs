// Stand-in for the client's AwardStatistics: reports a paid award to the analytics service; nothing is reported here.
// Left empty: Invoke (analytics).
using System;
using System.Collections.Generic;
using Dalnoro.App.Award;

namespace Dalnoro.App.Statistics
{
    public static class AwardStatistics
    {
        public static void Invoke(AwardTimesInfo info)
        {
        }
    }
}
