// Stand-in for the client's UserInfo: holds the fields the hot-fix reads.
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
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public uint fightPower;
        public int guildId;
        public string guildName;
        public float heroCollectCount;
        public int offlineTime;
        public Dictionary<object, object> passHotData = new Dictionary<object, object>();
        public string signature;
        public int vipLevel;
        public string id;
    }
}
