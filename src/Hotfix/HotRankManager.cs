/*
 * Replaces RankManager's rank list requests and adds a cache keyed by server. Both RequestRankList
 * overloads send "c3110" with the type and with rank and score flags as 1 or 0. The plain overload
 * routes its reply to RankManager's private OnRankListFromServer. The server-id overload adds
 * ServerId and routes its reply to this class's OnRankListFromServer, which refills the cached
 * list for that type and server. _rankSource nests lists by type and then by server id, and both
 * HasRankListData overloads treat data as fresh for FixLimitTime seconds.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Net;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;
using Qingame.Sproto;

namespace Dalnoro.Hotfix
{
#pragma warning disable
    [ReplaceType(typeof(RankManager))]
    [AutoInitAndRelease]
    class HotRankManager
    {
        /// <summary>
        /// Cache lifetime in seconds for both HasRankListData overloads; data cached 5 seconds ago
        /// still counts, while data cached 6 seconds ago does not.
        /// </summary>
        public static int FixLimitTime = 5;
        /// <summary>
        /// 根据serverId把各排名数据分离出来
        /// </summary>

        private static System.Collections.Generic.Dictionary<RankType, System.Collections.Generic.Dictionary<uint, IRankList>> _rankSource = new System.Collections.Generic.Dictionary<RankType, System.Collections.Generic.Dictionary<uint, IRankList>>();

        /// <summary>
        /// The reply goes to RankManager's private static OnRankListFromServer, bound as a delegate
        /// by reflection, so the server-keyed cache here is not touched.
        /// </summary>
        [ReplaceFunction]
        public static void RequestRankList(RankType type, bool needRank = false, bool needScore = false,
            Action<SpRpcResult> errorCallBack = null)
        {
            SpTable spTable = new SpTable(new object[] {
                "Type", (uint)type,
                "Score", (needScore?1:0),
                "Rank", (needRank?1:0),
            });
            //回调方法  
            Action<SpRpcResult> onResult =  ClassPrivateTool.GetDelegate(typeof(Action<SpRpcResult>),
                                                         "OnRankListFromServer",
                                                         typeof(RankManager),
                                                         null) as Action<SpRpcResult>;
            SocketConnection.SendDiscRetry("c3110", spTable, onResult, errorCallBack);
        }

        /// <summary>
        /// Reuses the request fields of the plain overload, adding the server id so that the reply
        /// can be stored per server.
        /// </summary>
        public static void RequestRankList(RankType type, uint serverid, bool needRank = false, 
                                           bool needScore = false,
                                           Action<SpRpcResult> errorCallBack = null)
        {
            SpTable spTable = new SpTable(new object[] {
                "Type", (uint)type,
                "Score", (needScore?1:0),
                "Rank", (needRank?1:0),
                "ServerId", serverid
            });
            // The closure captures type and serverid from the request so that listeners learn
            // which request was answered.
            System.Action<SpRpcResult> onResult1 = delegate (SpRpcResult r)
            {
                OnRankListFromServer(r, serverid);
                OnRankListBackByServerId?.Invoke(type, serverid);
            };
            SocketConnection.SendDiscRetry("c3110", spTable, onResult1, errorCallBack);
        }

        /// <summary>
        /// Creates empty entries for both the type and the server on first access, so a lookup
        /// never misses. If an existing entry was created with another T, the as cast returns null.
        /// </summary>
        public static RankInfoList<T> GetRankList<T>(RankType type, uint serverid) where T : BaseRankInfo, new()
        {
            System.Collections.Generic.Dictionary<uint, IRankList> serverDict;

            if (!_rankSource.TryGetValue(type, out serverDict))
            {
                serverDict = new System.Collections.Generic.Dictionary<uint, IRankList>();
                _rankSource.Add(type, serverDict);
            }

            IRankList data = null;
            if (!serverDict.TryGetValue(serverid, out data))
            {
                data = new RankInfoList<T>();
                data.Type = type;
                serverDict.Add(serverid, data);
            }
            return data as RankInfoList<T>;
        }

        /// <summary>
        /// Creates nothing; it returns true only when an entry exists and its CacheTime is within
        /// FixLimitTime seconds of the server local time.
        /// </summary>
        public static bool HasRankListData(RankType type, uint serverid)
        {
            System.Collections.Generic.Dictionary<uint, IRankList> serverDict;

            if (_rankSource.TryGetValue(type, out serverDict) && serverDict.ContainsKey(serverid))
            {
                return (TimeManager.GetServerLocalDateTime() - serverDict[serverid].CacheTime).TotalSeconds <= FixLimitTime;
            }

            return false;
        }


        /// <summary>
        /// Checks RankManager's own private cache, which is keyed by type alone and is read by
        /// reflection.
        /// </summary>
        [ReplaceFunction]
        public static bool HasRankListData(RankType type)
        {
            IRankList data = null;
            System.Collections.Generic.Dictionary<RankType, IRankList> _rankSource 
                = ClassPrivateTool.GetStaticNoPublicField(typeof(RankManager), "_rankSource") 
                as System.Collections.Generic.Dictionary<RankType, IRankList>;
            if (_rankSource.TryGetValue(type, out data))
            {
                if (data != null)
                    return (TimeManager.GetServerLocalDateTime() - data.CacheTime).TotalSeconds <= FixLimitTime;
            }
            return false;
        }

        /// <summary>
        /// 按serverid分离下面代码使用的前提
        /// </summary>

        public static System.Action<RankType, UInt32> OnRankListBackByServerId;

        /// <summary>
        /// The type is read from the reply rather than the request. The old entries are put back
        /// into the pool and a new list replaces them before refilling.
        /// </summary>
        private static void OnRankListFromServer(SpRpcResult result, uint serverid)
        {
            RankType type = (RankType)result.Data["Type"].AsUint();
            RankInfoList<RankInfo> data = GetRankList<RankInfo>(type, serverid);
            data.PutToPool();
            data.list = new System.Collections.Generic.List<RankInfo>();

            // Stamps the refill time that HasRankListData compares against FixLimitTime.
            data.CacheTime = TimeManager.GetServerLocalDateTime();
            // Rank and score reset to 0 when absent, whereas Param and Param1 below keep their
            // earlier values when absent.
            if (result.Data["Rank"] != null)
                data.rank = result.Data["Rank"].AsUint();
            else
                data.rank = 0;
            if (result.Data["Score"] != null)
                data.score = result.Data["Score"].AsLong();
            else
                data.score = 0;

            if (result.Data["Param"] != null)
            {
                data.param = result.Data["Param"].AsLong();
            }

            if (result.Data["Param1"] != null)//排行榜status
            {
                data.param1 = result.Data["Param1"].AsInt();
            }

            // An absent RankList leaves the new list empty; every parsed info has its type
            // overwritten with the reply's type.
            SpObject[] objs = result.Data["RankList"] != null ? result.Data["RankList"].ToSpObjectArray() : null;
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; ++i)
                {
                    RankInfo info = RankInfo.CreateFromProto(objs[i], type);
                    info.type = type;
                    data.list.Add(info);
                }
            }
            // Notifies listeners with the type and server id once the list has been refilled.
            OnRankListBackByServerId?.Invoke(type, serverid);
        }
    }
}
