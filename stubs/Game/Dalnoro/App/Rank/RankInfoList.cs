// Stand-in for the client's RankInfoList: one cached leaderboard reply (rows plus the caller's own rank).
using System;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;

namespace Dalnoro.App.Rank
{
    public class RankInfoList<T> : IRankList
    {
        public List<T> list = new List<T>();
        public RankType Type { get; set; }
        public uint rank;
        public long score;
        public long param;
        public int param1;
        public uint sameActivityIdRanktype;
        public bool isCache = true;
        public DateTime CacheTime { get; set; } = DateTime.MinValue;

        public bool IsCanRefresh(double limitSeconds)
        {
            if (!isCache || CacheTime == DateTime.MinValue)
            {
                return true;
            }
            return (TimeManager.GetServerLocalDateTime() - CacheTime).TotalSeconds >= limitSeconds;
        }

        // Gives the rows back and forgets the reply.
        public void PutToPool()
        {
            list.Clear();
            rank = 0;
            score = 0;
            param = 0;
            param1 = 0;
            CacheTime = DateTime.MinValue;
        }
    }
}
