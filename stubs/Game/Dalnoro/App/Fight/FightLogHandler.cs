// Stand-in for the client's FightLogHandler: keeps what it is given and hands it back.
using System.Collections.Generic;
using Dalnoro;

namespace Dalnoro.App.Fight
{
    public class FightLogHandler
    {
        public void Clear()
        {
            logList.Clear();
        }
        public List<FightLogInfo> logList = new List<FightLogInfo>();
    }
}
