// Stand-in for the client's mirage prop log: what each building produced between two times.
using System.Collections.Generic;

namespace Dalnoro.App.TaixuMirage
{
    public class TaixuMiragePropLogInfo
    {
        public long startTime;
        public long endTime;
        public List<TaixuPropBuilding> buildings = new List<TaixuPropBuilding>();
    }
}
