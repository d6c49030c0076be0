// Stand-in for the client's UserInfo: holds the fields the hot-fix reads.
// Left empty: ParseExtend (src's patch replaces it and does not call it).
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro.App.User
{
    public class UserInfo : BaseUserInfo
    {
        public void ParseExtend(SpObject spObject, string commandId= null)
        { }
        public int arenaGrade;
        public int duplicateFinishCount;
        public uint fightPower;
        public uint guildId;
        public string guildName;
        public float heroCollectCount;
        public int offlineTime;
        public string signature;
        public int vipLevel;
        public string id;
    }
}
