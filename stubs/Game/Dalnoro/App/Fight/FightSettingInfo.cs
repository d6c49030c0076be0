// Stand-in for the client's FightSettingInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightSettingInfo
    {
        public static FightSettingInfo CreateFromProto(SpObject p0)
        { return default; }
        public int fightWayType;
        public List<FightPositionInfo> list = new List<FightPositionInfo>();
        public List<FightPositionInfo> petList = new List<FightPositionInfo>();
        public int techId;
    }
}
