// Stand-in for the client's GuildRedPackeDefinition: one row of its config table, as loaded.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class GuildRedPackeDefinition : BaseGameHotfixBsDefineExtend
    {
        public byte type;
        public byte group;
        public string des;
        public uint param1;
        public uint number;
        public uint rewardType;
        public uint rewardId;
        public uint limit;
        public uint sound;
        public uint guildLimit;
        public string name;
        public uint rewardNum;
        public uint id;
        public long time;
    }
}
