// Stand-in for the client's class GachaInfo: one draw pool's state, as the server's lottery answer gives it
// (keys as src builds that answer: LastFreeTime, LimitTimes, Times). Left empty: ParseExtend (src's patch replaces it).
using System;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Gacha
{
    public class GachaInfo
    {
        public virtual void ParseExtend(SpObject result, string commandId = null)
        {
        }

        public GachaDefinition definition;
        public bool isFreeOnce;
        public DateTime lastFreeTime;
        public uint maxNotRank5;
        public uint notRank5;
        public int Times;
        public byte type;
        public int usedTimes;

        public void SetInfoFromeServer(SpObject data)
        {
            lastFreeTime = data["LastFreeTime"] != null ? TimeUtil.ToServerLocalDateTime(data["LastFreeTime"].AsLong()) : lastFreeTime;
            usedTimes = data["LimitTimes"]?.AsInt() ?? usedTimes;
            Times = data["Times"]?.AsInt() ?? Times;
            ParseExtend(data);
        }
    }
}
