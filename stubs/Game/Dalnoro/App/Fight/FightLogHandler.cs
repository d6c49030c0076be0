// Stand-in for the client's FightLogHandler: decodes a fight's log (its records, through FightBaseDecode) into a
// FightLogInfo and keeps the logs it decoded.
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightLogHandler
    {
        public void Clear()
        {
            logList.Clear();
        }
        public List<FightLogInfo> logList = new List<FightLogInfo>();
        private FightBaseDecode _decode = new FightBaseDecode();

        // A fight's log in its proto form (the server's records): decoded, kept last in logList and returned.
        public FightLogInfo DecodeProto(SpObject records)
        {
            FightLogInfo log = new FightLogInfo();
            foreach (SpObject record in records.ToArray())
            {
                _decode.Decode(record["a"].AsByte(), record, null, log);
            }
            logList.Add(log);
            return log;
        }

        // A fight's log in its table form (JSON-decoded records): decoded, kept last in logList and returned.
        public FightLogInfo DecodeTable(ArrayList records)
        {
            FightLogInfo log = new FightLogInfo();
            foreach (Hashtable record in records)
            {
                _decode.Decode(Convert.ToByte(record["a"]), null, record, log);
            }
            logList.Add(log);
            return log;
        }
    }
}
