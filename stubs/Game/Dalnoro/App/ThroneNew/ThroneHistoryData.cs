// Stand-in for the client's throne history of one match: its start and the seats' records.
using System.Collections.Generic;

namespace Dalnoro.App.ThroneNew
{
    public class ThroneHistoryData
    {
        public long startTime;
        public List<SingleThroneHistroyData> datas = new List<SingleThroneHistroyData>();
    }
}
