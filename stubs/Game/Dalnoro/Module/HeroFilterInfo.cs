// Stand-in for the client's HeroFilterInfo: holds the fields the hot-fix reads.
using System;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class HeroFilterInfo
    {
        public event Action<bool> callBack;
        public List<byte> campList = new List<byte>();
        public bool isEnable;
        public bool isShowCamp;
        public bool isShowJob;
        public bool isShowRank;
        public List<byte> rankList = new List<byte>();
        public void RestSelect()
        { }
        public object selectJob;
        public int selectRankMax;
        public int selectRankMin;
    }
}
