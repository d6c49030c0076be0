/*
 * Plain record of a position, a rank and a times count.
 */
using Qingame.Sproto;
using Dalnoro.Defined;

namespace Dalnoro.App.Report
{
    public class SelfRankLogData
    {
        public int pos;
        public int rank;
        public int times;
    }
}
