// Stand-in for the client's rank manager: asks the server for rankings and keeps the last reply per ranking type.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Rank
{
    public static class RankManager
    {
        private const int CacheSeconds = 5;
        private static Dictionary<RankType, IRankList> _rankSource = new Dictionary<RankType, IRankList>();

        public static Action<RankType> OnRankListBack;

        public static void RequestRankList(RankType type, bool needRank = false, bool needScore = false, Action<SpRpcResult> errorCallBack = null)
        {
            SpTable table = new SpTable("Type", (uint)type, "Score", needScore ? 1 : 0, "Rank", needRank ? 1 : 0);
            SocketConnection.SendDiscRetry("c3110", table, OnRankListFromServer, errorCallBack);
        }

        private static void OnRankListFromServer(SpRpcResult result)
        {
            RankType type = (RankType)result.Data["Type"].AsUint();
            RankInfoList<RankInfo> data = GetRankList<RankInfo>(type);
            data.list = new List<RankInfo>();
            data.CacheTime = TimeManager.GetServerLocalDateTime();
            data.rank = result.Data["Rank"] != null ? result.Data["Rank"].AsUint() : 0;
            data.score = result.Data["Score"] != null ? result.Data["Score"].AsUint() : 0;
            data.param1 = result.Data["Param1"] != null ? result.Data["Param1"].AsInt() : 0;
            foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data["RankList"]))
            {
                data.list.Add(RankInfo.CreateFromProto(obj, type));
            }
            OnRankListBack?.Invoke(type);
        }

        public static RankInfoList<T> GetRankList<T>(RankType type) where T : BaseRankInfo, new()
        {
            IRankList data;
            if (!_rankSource.TryGetValue(type, out data) || !(data is RankInfoList<T>))
            {
                RankInfoList<T> list = new RankInfoList<T>();
                list.Type = type;
                _rankSource[type] = list;
                data = list;
            }
            return (RankInfoList<T>)data;
        }

        // A reply younger than a few seconds counts as current.
        public static bool HasRankListData(RankType type)
        {
            IRankList data;
            return _rankSource.TryGetValue(type, out data) && data != null
                && (TimeManager.GetServerLocalDateTime() - data.CacheTime).TotalSeconds <= CacheSeconds;
        }

        public static int SortRank(RankInfo a, RankInfo b)
        {
            return a.rank.CompareTo(b.rank);
        }

        public static void Clear()
        {
            _rankSource.Clear();
        }
    }
}
