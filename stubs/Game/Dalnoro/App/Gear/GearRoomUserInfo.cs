// Stand-in for the client's GearRoomUserInfo: one player of a gear room, read from the server's row.
// Keys src names nowhere (Name, HeadId, HeadBorder, HeadPath, Role, IsLeader) are the stand-in's own.
using System;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Qingame.Sproto;

namespace Dalnoro.App.Gear
{
    public class GearRoomUserInfo
    {
        public static GearRoomUserInfo Create(SpObject obj)
        {
            GearRoomUserInfo info = new GearRoomUserInfo();
            info.userId = obj["UserId"].AsUint();
            info.nickname = obj["Name"] != null ? obj["Name"].AsString() : string.Empty;
            info.headImgId = obj["HeadId"] != null ? obj["HeadId"].AsUint() : 0;
            info.headBorder = obj["HeadBorder"] != null ? obj["HeadBorder"].AsUint() : 0;
            info.headPath = obj["HeadPath"] != null ? obj["HeadPath"].AsString() : string.Empty;
            info.fightType = obj["ShareType"] != null ? obj["ShareType"].AsInt() : 0;
            info.role = obj["Role"] != null ? obj["Role"].AsInt() : 0;
            info.isLeader = obj["IsLeader"] != null && obj["IsLeader"].AsBoolean();
            info.time = obj["JoinTime"] != null ? TimeUtil.ToServerLocalDateTime(obj["JoinTime"].AsLong()) : DateTime.MinValue;
            return info;
        }

        // The player's own entry, as the one who makes a room and so leads it.
        public static GearRoomUserInfo CreateByMy()
        {
            return new GearRoomUserInfo { userId = UserManager.roleId, nickname = UserManager.nickname, headImgId = UserManager.HeadImgId,
                headBorder = UserManager.HeadBorderId, headPath = UserManager.headPath, isLeader = true };
        }

        public int fightType;
        public uint headBorder;
        public uint headImgId;
        public string headPath;
        public bool isLeader;
        public string nickname;
        public int role;
        public DateTime time;
        public uint userId;
    }
}
