// Stand-in for the client's class GachaInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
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

        public void SetInfoFromeServer(SpObject p1)
        {
        }
    }
}
