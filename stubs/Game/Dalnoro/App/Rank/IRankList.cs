// Stand-in for the client's IRankList: what a cached rank list offers.
using Dalnoro.Enums;
using System;

namespace Dalnoro.App.Rank
{
    public interface IRankList
    {
        DateTime CacheTime { get; set; }
        RankType Type { get; set; }
        void PutToPool();
    }
}
