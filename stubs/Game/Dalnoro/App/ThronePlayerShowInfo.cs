// Stand-in for the client's ThronePlayerShowInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App
{
    public class ThronePlayerShowInfo
    {
        public uint headBorder;
        public uint headImg;
        public string headPath;
        public uint honorId;
        public uint level;
        public string nickName;
        public uint titleId;
    }
}
