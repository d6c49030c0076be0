// Stand-in for the client's AwardTimesInfo: how often the player has taken one award, and when last.
using System;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Award
{
    public class AwardTimesInfo
    {
        public AwardDefinition definition;
        public uint Id;
        public DateTime lastTime;
        public int times;

        public void ParseExtend(SpObject obj, string commandId)
        {
            if (obj == null)
            {
                return;
            }
            if (obj["Id"] != null)
            {
                Id = obj["Id"].AsUint();
                definition = AwardDefined.GetInstance().GetAwardDefinition(Id);
            }
            if (obj["Count"] != null)
            {
                times = obj["Count"].AsInt();
            }
            if (obj["Time"] != null)
            {
                lastTime = new DateTime(1970, 1, 1).AddSeconds(obj["Time"].AsLong() + Dalnoro.App.TimeDate.TimeManager.serverTimeZone);
            }
        }
    }
}
