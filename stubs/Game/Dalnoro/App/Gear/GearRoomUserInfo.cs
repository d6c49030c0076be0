// Stand-in for the client's GearRoomUserInfo: holds the fields the hot-fix reads.
using System;
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearRoomUserInfo
    {
        public static GearRoomUserInfo Create(SpObject p0)
        { return default; }
        public static GearRoomUserInfo CreateByMy()
        { return default; }
        public int fightType;
        public uint headBorder;
        public uint headImgId;
        public string headPath;
        public bool isLeader;
        public string nickname;
        public int role;
        public DateTime time;
        public byte userId;
    }
}
