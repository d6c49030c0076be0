// Stand-in for the client's ArenaPlayerInfo: holds the fields the hot-fix reads.
// Left empty: ParseExtend (src's patch replaces it and does not call it).
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Arena
{
    public class ArenaPlayerInfo : BaseGameHotFixInfoExtend
    {
        public void ParseExtend(SpObject obj, string commandId= null)
        { }
        public ArenaDefenceInfo defenceInfo;
        public int fightPower;
        public uint headBorder;
        public uint headImgId;
        public float hpCoef;
        public uint level;
        public string name;
        public float powCoef;
        public uint rank;
        public static ArenaPlayerInfo SetArenaPlayerInfo(ArenaPlayerInfo info, object data)
        {
            return info ?? new ArenaPlayerInfo();
        }
        public uint showHeroUnitId;
        public uint userId;
        public string headPath;
        public int score;
        public uint fightTimes;
        public int grade;
    }
}
