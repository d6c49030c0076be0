// Stand-in for the client's rank entry: one player's place on a ranking, read from the server's record.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System.Collections.Generic;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Rank
{
    public class RankInfo : BaseRankInfo
    {
        public RankType type;
        public uint userId;
        public uint rank;
        public long score;
        public string name;
        public string str1;
        public uint serverId;
        public uint level;
        public uint headImgId;
        public uint headBorder;
        public string headPath;
        public uint honorId;
        public uint titleId;
        public long fightPower;
        public long param1;
        public long param2;
        public long param3;

        public static RankInfo CreateFromProto(SpObject obj, RankType type)
        {
            RankInfo info = new RankInfo();
            info.type = type;
            info.userId = Read(obj, "UserId");
            info.rank = Read(obj, "Rank");
            info.score = Read(obj, "Score");
            info.level = Read(obj, "Level");
            info.serverId = Read(obj, "ServerId");
            info.headImgId = Read(obj, "HeadImgId");
            info.headBorder = Read(obj, "HeadBorder");
            info.honorId = Read(obj, "HonorId");
            info.titleId = Read(obj, "TitleId");
            info.name = obj["Name"] != null ? obj["Name"].AsString() : null;
            info.str1 = obj["Str1"] != null ? obj["Str1"].AsString() : null;
            info.headPath = obj["HeadPath"] != null ? obj["HeadPath"].AsString() : null;
            info.fightPower = obj["FightPower"] != null ? obj["FightPower"].AsLong() : 0;
            info.param1 = obj["Param1"] != null ? obj["Param1"].AsLong() : 0;
            info.param2 = obj["Param2"] != null ? obj["Param2"].AsLong() : 0;
            info.ParseExtend(obj, type);
            return info;
        }

        private static uint Read(SpObject obj, string key)
        {
            return obj[key] != null ? obj[key].AsUint() : 0;
        }

        public void ParseExtend(SpObject obj, RankType type)
        {
        }

        public void ParseExtend(SpObject obj)
        {
            ParseExtend(obj, type);
        }
    }
}
