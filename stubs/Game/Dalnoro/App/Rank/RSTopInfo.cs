// Stand-in for the client's ranking-system top record: the first player to reach a goal.
using System;

namespace Dalnoro.App.Rank
{
    public class RSTopInfo
    {
        public uint headImgId;
        public uint headBorder;
        public string nickname;
        public DateTime time;
        public int likes;
    }
}
