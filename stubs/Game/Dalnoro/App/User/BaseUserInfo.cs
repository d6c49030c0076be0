// Stand-in for the client's BaseUserInfo: holds the fields the hot-fix reads.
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
        public static BaseUserInfo ToFromProtoBase(BaseUserInfo p0, SpObject p1)
        { return default; }
        public uint userId;
    }
}
