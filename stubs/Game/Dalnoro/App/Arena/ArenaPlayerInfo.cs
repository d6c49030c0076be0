// Stand-in for the client's ArenaPlayerInfo: an arena player as the server's row gives it (keys as the other player
// rows: UserId, Name, Level, HeadId, HeadBorder, HeadPath; and FightPower, Rank, Score, the stand-in's own).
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
        // Fills the given info, or a new one, from the server's row; ParseExtend is src's hook.
        public static ArenaPlayerInfo SetArenaPlayerInfo(ArenaPlayerInfo info, SpObject data)
        {
            info = info ?? new ArenaPlayerInfo();
            info.userId = data["UserId"]?.AsUint() ?? info.userId;
            info.name = data["Name"]?.AsString() ?? info.name;
            info.level = data["Level"]?.AsUint() ?? info.level;
            info.headImgId = data["HeadId"]?.AsUint() ?? info.headImgId;
            info.headBorder = data["HeadBorder"]?.AsUint() ?? info.headBorder;
            info.headPath = data["HeadPath"]?.AsString() ?? info.headPath;
            info.fightPower = data["FightPower"]?.AsInt() ?? info.fightPower;
            info.rank = data["Rank"]?.AsUint() ?? info.rank;
            info.score = data["Score"]?.AsInt() ?? info.score;
            info.ParseExtend(data);
            return info;
        }
        public uint showHeroUnitId;
        public uint userId;
        public string headPath;
        public int score;
        public uint fightTimes;
        public int grade;
    }
}
