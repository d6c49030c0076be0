// Stand-in for the client's GuildUserInfo: holds the fields the hot-fix reads.
// Left empty: ParseExtend (src's patch replaces it and does not call it).
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    // The guild's member record of a player, with the profile fields the guild views show.
    public class GuildUserInfo : GuildMember
    {
        public void ParseExtend(SpObject spObject, string commandId= null)
        { }
        public int attackFightPower;
        public int defenceFightPower;
        public uint headBorder;
        public uint headId;
        public string headPath;
        public string signature;
        public int type;
        public int vipLevel;
    }
}
