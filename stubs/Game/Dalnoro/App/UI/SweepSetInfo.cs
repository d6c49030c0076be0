// Stand-in for the client's sweep-count chooser settings: kept to what the hot-fix uses.
using System;

namespace Dalnoro.App.UI
{
    public class SweepSetInfo
    {
        public int maxTimes;
        public string des;
        public uint costId;
        public Action<int, object> OnSweepBack;
    }
}
