// Stand-in for the client's BaseUserInfo: a player's profile, read from the server's row (keys as the guild's member rows: UserId, Name, Level, HeadId, HeadBorder, HeadPath).
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.User
{
    public class BaseUserInfo : BaseGameHotFixInfoExtend
    {
        public uint headBorderId;
        public uint headId;
        public string headPath;
        public uint level;
        public string nickName;
        // Fills the given info, or a new one.
        public static BaseUserInfo ToFromProtoBase(BaseUserInfo info, SpObject obj)
        {
            info = info ?? new BaseUserInfo();
            info.userId = obj["UserId"] != null ? obj["UserId"].AsUint() : info.userId;
            info.nickName = obj["Name"] != null ? obj["Name"].AsString() : info.nickName;
            info.level = obj["Level"] != null ? obj["Level"].AsUint() : info.level;
            info.headId = obj["HeadId"] != null ? obj["HeadId"].AsUint() : info.headId;
            info.headBorderId = obj["HeadBorder"] != null ? obj["HeadBorder"].AsUint() : info.headBorderId;
            info.headPath = obj["HeadPath"] != null ? obj["HeadPath"].AsString() : info.headPath;
            return info;
        }
        public uint userId;
    }
}
