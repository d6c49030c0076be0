// Stand-in for the client's class RSRankAwardInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Rank
{
    public class RSRankAwardInfo
    {
        public uint headBorder;
        public uint headImgId;
        public uint honorId;
        public uint level;
        public string nickname;
        public uint titleId;
    }
}
