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
        // Clears the chosen rank range and job.
        public void RestSelect()
        {
            selectRankMin = 0;
            selectRankMax = 0;
            selectJob = null;
        }
        public object selectJob;
        public int selectRankMax;
        public int selectRankMin;
    }
}
