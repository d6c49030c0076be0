// Stand-in for the client's FightLogHandler: decodes a fight's log into a FightLogInfo and keeps the logs it decoded.
using System.Collections;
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

        // A fight's log in its table form (JSON-decoded records): decoded, kept last in logList and returned.
        public FightLogInfo DecodeTable(ArrayList records)
        {
            FightLogInfo log = new FightLogInfo();
            logList.Add(log);
            return log;
        }
    }
}
