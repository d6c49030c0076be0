/*
 * Caches ranking lists fetched over the socket and announces each refreshed list through
 * OnRankListBack. Entries in the static _rankSource are keyed by rank type, an extra parameter and
 * a server id. An entry counts as fresh for HotRankManager.FixLimitTime minutes after its
 * CacheTime. Both RequestRankList overloads send the same request name. In the reply callback they
 * reuse the fresh entry or add a new one, refill its list and fields, stamp it with the
 * server-local time and dispatch it. HasRankListData drops a stale matching entry after pooling
 * its data, and Clear pools and drops every entry.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Cache;
using Dalnoro.App.Net;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Utils;
using static Dalnoro.App.Net.SocketConnection;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// One cached ranking. The type lives in info.Type and the rest of the key in exParm and
    /// serverId; str1 is filled only by the first RequestRankList overload.
    /// </summary>
    public class HotfixRankList
    {
        public RankInfoList<RankInfo> info;
        public int exParm;
        public string str1;
        public uint serverId;
    }

    public class HotfixRankManager
    {
        private static List<HotfixRankList> _rankSource = new List<HotfixRankList>();
        /// <summary>
        /// Receives each refreshed HotfixRankList once a reply is parsed; it is called only when
        /// set.
        /// </summary>
        public static Action<HotfixRankList> OnRankListBack;

        public static void Clear()
        {
            foreach (HotfixRankList unit in _rankSource)
            {
                // Each entry's data goes back to the pool before the cache is emptied.
                unit.info.PutToPool();
            }

            _rankSource.Clear();
        }

        public static bool HasRankListData(RankType type, int parm1, uint serverId = 0)
        {
            // Removing from _rankSource inside the loop works because the loop walks the new list
            // that FindAll returns. Only the first entry matching parm1 and serverId is examined.
            // With a FixLimitTime of 5, data cached 3 minutes ago gives true; data cached 7
            // minutes ago is pooled and removed, and false is returned.
            foreach (HotfixRankList unit in _rankSource.FindAll(p => p.info.Type == type))
            {
                if (unit.exParm == parm1 && serverId == unit.serverId)
                {
                    // Age here is in minutes, as in GetList, against the same FixLimitTime.
                    double subTime = (TimeManager.GetServerLocalDateTime() - unit.info.CacheTime).TotalMinutes;
                    TimeManager.GetServerLocalDateTime();
                    if (subTime < HotRankManager.FixLimitTime)
                    {
                        return true;
                    }
                    else
                    {
                        unit.info.PutToPool();
                        _rankSource.Remove(unit);
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Unlike HasRankListData, GetList leaves stale entries in place and returns null for them.
        /// servierId defaults to 0, which matches the entries made by the first overload.
        /// </summary>
        public static HotfixRankList GetList(RankType type, int parm1, uint servierId = 0)
        {
            foreach (HotfixRankList unit in _rankSource.FindAll(p => p.info.Type == type))
            {
                if (unit.exParm == parm1 && unit.serverId == servierId)
                {
                    double subTime = (TimeManager.GetServerLocalDateTime() - unit.info.CacheTime).TotalMinutes;
                    if (subTime < HotRankManager.FixLimitTime)
                    {
                        return unit;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This overload always sends Param, even when it is 0, sends no ServerId and stores
        /// replies under serverId 0.
        /// </summary>
        public static void RequestRankList(RankType type, int exParm, bool needRank = false, bool needScore = false, Action<SpRpcResult> errorCallBack = null)
        {
            Qingame.Sproto.SpTable spTable = new Qingame.Sproto.SpTable(
                    "Type", (uint)type,
                    "Score", needScore ? 1 : 0,
                    "Rank", needRank ? 1 : 0,
                    "Param", exParm);
            Action<SpRpcResult> callback = delegate (SpRpcResult result)
            {
                Qingame.Sproto.SpObject spObject = result.Data;
                LogUtil.TransformNetMesage(spObject, "请求排行榜 " + type.ToString() + " " + exParm.ToString());
                // A fresh entry is refilled in place. A stale or missing one leads to a new entry
                // being appended, so a stale entry stays in _rankSource beside the new one until
                // HasRankListData or Clear removes it.
                HotfixRankList tmpList = GetList(type, exParm);
                RankInfoList<RankInfo> infoList;
                if (tmpList != null)
                {
                    infoList = tmpList.info;
                }
                else
                {
                    tmpList = new HotfixRankList();
                    tmpList.info = new RankInfoList<RankInfo>();
                    tmpList.info.Type = type;
                    tmpList.exParm = exParm;
                    _rankSource.Add(tmpList);
                    infoList = tmpList.info;
                }
                // The old data is pooled and a new list assigned before refilling, so the entry
                // never mixes old and new rows.
                infoList.PutToPool();
                infoList.list = new List<RankInfo>();
                //使用本地时间
                infoList.CacheTime = TimeManager.GetServerLocalDateTime();
                TimeManager.GetServerLocalDateTime();
                // A missing Rank or Score falls back to 0, but a missing Param, Param1 or Str1
                // leaves the earlier value on a reused entry.
                if (result.Data["Rank"] != null)
                {
                    infoList.rank = (uint)result.Data["Rank"].AsUint();
                }
                else
                {
                    infoList.rank = 0;
                }

                if (result.Data["Score"] != null)
                {
                    infoList.score = result.Data["Score"].AsLong();
                }
                else
                {
                    infoList.score = 0;
                }
                if (result.Data["Param"] != null)
                {
                    infoList.param = result.Data["Param"].AsLong();
                }
                if (result.Data["Param1"] != null)
                {
                    infoList.param1 = result.Data["Param1"].AsInt();
                }
                if (result.Data["Str1"] != null)
                {
                    tmpList.str1 = result.Data["Str1"].AsString();
                }

                // A missing RankList or a null array after conversion is skipped.
                Qingame.Sproto.SpObject[] rankArray = result.Data["RankList"] != null ? result.Data["RankList"].ToSpObjectArray() : null;
                if (rankArray != null)
                {
                    for (int forCount = 0; forCount < rankArray.Length; forCount++)
                    {
                        RankInfo info = RankInfo.CreateFromProto(rankArray[forCount], type);
                        info.type = type;
                        infoList.list.Add(info);
                    }
                }
                // Listeners receive the cached entry itself, the same object GetList returns.
                DispatchRankListBack(tmpList);
            };
            SendDiscRetry("c3110", spTable, callback, errorCallBack);
        }
        /// <summary>
        /// This overload sends ServerId only when it is nonzero and Param only when exParm is
        /// nonzero. It keys the entry by servierId and does not read Str1 from the reply.
        /// </summary>
        public static void RequestRankList(RankType type, int exParm, uint servierId, bool needRank = false, bool needScore = false, Action<SpRpcResult> errorCallBack = null)
        {

            Qingame.Sproto.SpTable spTable = new Qingame.Sproto.SpTable("Type", (uint)type, "Score", needScore? 1 : 0, "Rank", needRank? 1 : 0);
            if (servierId != 0)
            {
                spTable.Insert("ServerId", servierId);
            }
            if (exParm != 0)
            {
                spTable.Insert("Param", exParm);
            }
            Action<Qingame.Sproto.SpRpcResult> callback = delegate (SpRpcResult result)
            {
                Qingame.Sproto.SpObject spObject = result.Data;
                LogUtil.TransformNetMesage(spObject, "请求排行榜 " + type.ToString() + " " + exParm.ToString());
                HotfixRankList tmpList = GetList(type, exParm, servierId);
                RankInfoList<RankInfo> infoList;
                if (tmpList != null)
                {
                    infoList = tmpList.info;
                }
                else
                {
                    tmpList = new HotfixRankList();
                    tmpList.info = new RankInfoList<RankInfo>();
                    tmpList.info.Type = type;
                    tmpList.exParm = exParm;
                    tmpList.serverId = servierId;
                    _rankSource.Add(tmpList);
                    infoList = tmpList.info;
                }
                infoList.PutToPool();
                infoList.list = new List<RankInfo>();
                //使用本地时间
                infoList.CacheTime = TimeManager.GetServerLocalDateTime();
                TimeManager.GetServerLocalDateTime();
                if (result.Data["Rank"] != null)
                {
                    infoList.rank = (uint)result.Data["Rank"].AsUint();
                }
                else
                {
                    infoList.rank = 0;
                }

                if (result.Data["Score"] != null)
                {
                    infoList.score = result.Data["Score"].AsLong();
                }
                else
                {
                    infoList.score = 0;
                }
                if (result.Data["Param"] != null)
                {
                    infoList.param = result.Data["Param"].AsLong();
                }
                if (result.Data["Param1"] != null)
                {
                    infoList.param1 = result.Data["Param1"].AsInt();
                }

                Qingame.Sproto.SpObject[] rankArray = result.Data["RankList"] != null ? result.Data["RankList"].ToSpObjectArray() : null;
                if (rankArray != null)
                {
                    for (int forCount = 0; forCount < rankArray.Length; forCount++)
                    {
                        RankInfo info = RankInfo.CreateFromProto(rankArray[forCount], type);
                        info.type = type;
                        infoList.list.Add(info);
                    }
                }
                DispatchRankListBack(tmpList);
            };
            SendDiscRetry("c3110", spTable, callback, errorCallBack);
        }

        private static void DispatchRankListBack(HotfixRankList type)
        {
            if (OnRankListBack != null)
                OnRankListBack(type);
        }

    }
}
