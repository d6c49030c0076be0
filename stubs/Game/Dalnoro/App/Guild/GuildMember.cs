// Stand-in for the client's GuildMember: one member of the player's guild.
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guild
{
    public class GuildMember : BaseGameHotFixInfoExtend
    {
        public uint userId;
        public string nickname;
        public uint level;
        public GuildRole Role;
        public uint contribution;
    }
}
