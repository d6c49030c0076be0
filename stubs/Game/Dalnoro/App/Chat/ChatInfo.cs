// Stand-in for the client's ChatInfo: one chat message.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using Qingame.Sproto;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Chat
{
    public class ChatInfo : BaseGameHotFixInfoExtend
    {
        public ChatType type;
        public ChatSubType subType;
        public DateTime date;
        public string message;
        public uint userId;
        public string name;
        public uint serverId;
        public uint level;
        public uint vipLevel;
        public uint headImageId;
        public uint headBorder;
        public string headPath;
        public uint honorId;
        public uint titleId;
        public uint paramId;
        public string guildName;
        public uint guildlevel;
        public string targetName;
        public string[] param;
        public bool isCanClick;
        public bool isRead;
        public bool isOther;
        public bool isShowTime;

        public bool CanClick
        {
            get { return isCanClick; }
        }

        public static ChatInfo CreateFromProto(SpObject obj)
        {
            ChatInfo info = new ChatInfo();
            info.type = obj["Type"]?.AsUint() ?? 0;
            info.message = obj["Message"]?.AsString();
            info.userId = obj["UserId"]?.AsUint() ?? 0;
            info.name = obj["Nickname"]?.AsString();
            info.level = obj["Level"]?.AsUint() ?? 0;
            info.serverId = obj["ServerId"]?.AsUint() ?? 0;
            info.date = DateTimeOffset.FromUnixTimeSeconds(obj["Time"]?.AsLong() ?? 0).LocalDateTime;
            info.ParseExtend(obj);
            return info;
        }

        public override void ParseExtend(SpObject obj, string commandId = null)
        {
        }

        public string GetDisplayMessage()
        {
            return message;
        }
    }
}
