// Stand-in for the client's GuildUserInfo: holds the fields the hot-fix reads.
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildUserInfo : BaseGameHotFixInfoExtend
    {
        public void ParseExtend(SpObject spObject, string commandId= null)
        { }
        public int attackFightPower;
        public int defenceFightPower;
        public uint headBorder;
        public uint headId;
        public string headPath;
        public uint level;
        public object nickname;
        public GuildRole Role;
        public string signature;
        public int type;
        public uint userId;
        public int vipLevel;
    }
}
