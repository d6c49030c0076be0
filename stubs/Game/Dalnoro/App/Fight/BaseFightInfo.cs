// Stand-in for the client's BaseFightInfo: holds the fields the hot-fix reads.
// Left empty: Reset (clears what playing the step on screen left in it, for a replay; no fight is played here, so it holds none).
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public class BaseFightInfo
    {
        public int infoType;
        public void Reset()
        { }
        public List<BaseFightInfo> subList = new List<BaseFightInfo>();
    }
}
