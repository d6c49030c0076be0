using Qingame.Sproto;
using Dalnoro.App.Booth;
using Dalnoro.App.Record;
using Dalnoro.Defined;
using Dalnoro.Utility;

namespace Dalnoro.App.Report
{
    /// <summary>
    /// Plain data holder with no behaviour.
    /// </summary>
    public class SelfRankLogData
    {
        public int pos;
        public int rank;
        public int times;
    }
}
