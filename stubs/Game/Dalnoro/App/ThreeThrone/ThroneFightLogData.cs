// Stand-in for the client's ThroneFightLogData: holds the fields the hot-fix reads.
using Dalnoro.App;

namespace Dalnoro.App.ThreeThrone
{
    public class ThroneFightLogData
    {
        public bool isWin;
        public uint ThroneType;
        public long time;
        public ThronePlayerShowInfo user;
        public uint[] vcrId;
    }
}
