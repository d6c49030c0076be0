/*
 * Describes one player in the new guild war: ToFromProto fills the base user data first, then
 * reads each optional key only when present, so missing keys keep the field defaults.
 */
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Qingame.Sproto;

namespace Dalnoro.App
{
    public class GuildWarNewUserInfo
    {
        public BaseUserInfo userInfo;
        /// <summary>
        /// ToFromProto leaves mirrorInfo and isOurGuild at their defaults.
        /// </summary>
        public GuildWarNewMirrorInfo mirrorInfo;
        public uint mirrorId;
        public long signInTime;
        public uint fightPower;

        public uint titleId;
        public uint honorId;
        public uint serverId;
        public int physical;
        public long attackTime;

        /// <summary>
        /// -1 stands for no position and is kept after parsing when the proto has no Pos key.
        /// </summary>
        public int pos = -1;
        public bool isOurGuild;
        public int line;
        public int action;

        public static GuildWarNewUserInfo ToFromProto(SpObject obj)
        {
            var info = new GuildWarNewUserInfo();

            // info.userInfo is still null here, and whatever ToFromProtoBase returns becomes the
            // user data.
            info.userInfo = BaseUserInfo.ToFromProtoBase(info.userInfo, obj);

            if (obj["FightPower"] != null)
                info.fightPower = obj["FightPower"].AsUint();

            // Title and honor ids go through UserUtil instead of direct key reads.
            info.titleId = UserUtil.GetTitleId(obj, "TitleId", true);
            info.honorId = UserUtil.GetHonorId(obj, "HonorId");

            if (obj["ServerId"] != null) 
                info.serverId = obj["ServerId"].AsUint();

            if(obj["Physical"] != null)
                info.physical = obj["Physical"].AsInt();
            
            if (obj["AttackTime"] != null)
                info.attackTime = obj["AttackTime"].AsLong();

            if (obj["Pos"] != null) info.pos = obj["Pos"].AsInt();

            if (obj["MirrorId"] != null) info.mirrorId = obj["MirrorId"].AsUint();

            if (obj["SignInTime"] != null) info.signInTime = obj["SignInTime"].AsLong();

            if (obj["Line"] != null) info.line = obj["Line"].AsInt();

            if (obj["Action"] != null) info.action = obj["Action"].AsInt();

            return info;
        }
    }
}
