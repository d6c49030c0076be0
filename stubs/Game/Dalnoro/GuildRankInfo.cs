// Stand-in for the client's GuildRankInfo: one line of a guild hunt rank.
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro
{
    public class GuildRankInfo
    {
        public uint id;
        public string name;
        public int level;
        public int rank;
        public uint serverId;
        public uint headId;
        public uint headBorder;
        public string headPath;
        public uint honorId;
        public uint titleId;
        public long hurt;
        public long time;
        public GuildHuntRankType type;

        public static GuildRankInfo CreateFromProto(SpObject obj)
        {
            GuildRankInfo info = new GuildRankInfo();
            info.id = obj["Id"]?.AsUint() ?? 0;
            info.name = obj["Name"]?.AsString();
            info.level = obj["Level"]?.AsInt() ?? 0;
            info.hurt = obj["Hurt"]?.AsLong() ?? 0;
            info.time = obj["Time"]?.AsLong() ?? 0;
            return info;
        }
    }
}
