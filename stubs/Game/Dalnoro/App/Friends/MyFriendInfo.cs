// Stand-in for the client's friend record: a friend's profile and online state, as the server reports it.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using Qingame.Sproto;
using Dalnoro.App.User;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Friends
{
    public class MyFriendInfo : BaseGameHotFixInfoExtend
    {
        public uint userId;
        public string name;
        public uint level;
        public long fightPower;
        public byte online;
        public long offlineTime;
        public uint headImgId;
        public uint headBorderId;
        public string headPath;
        public uint friendDegree;
        public DateTime lastInteractTime;
        public UserInfo userInfo;

        public void ParseExtend(SpObject spObject, string commandId = null)
        {
        }
    }
}
