/*
 * Holds static guild state and requests for icon lock info, guild search, the guild score rank
 * list, liveness stored in the current guild's passHotData, and the pre-quit reservation. Requests
 * go out through SocketConnection by message name. Reply callbacks overwrite the static fields,
 * then raise OnReqGuildRankListBack or OnPreQuitBack. Search results are merged into
 * GuildManager's private _searchList and announced through its private DispatchGuildListBack, both
 * reached by reflection. SetPreQuit loads pre-quit state from a server result and registers a
 * zero-hour reset listener while a pre-quit is pending; Clear removes that listener.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Guide;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.Guild
{
    public static class HotfixGuildManager
    {
        public static GuildDuplicateBossHandler duplicateBossHandler = new GuildDuplicateBossHandler();
        public static List<GuildScoreRankInfo> guildRankList = new List<GuildScoreRankInfo>();
        public static uint selfGuildRank = 0;
        public static Action OnReqGuildRankListBack;

        public static GuildRedPackeHandler redPackeHandler = new GuildRedPackeHandler();

        //军团战
        public static bool IsInGuildWar()
        {
            // A currentMatchType of -2 means no war. Otherwise the player counts as in a war only
            // while GetStatus returns 3 or 4 and the player is signed in or leads the current
            // guild.
            if (GuildWarNewManager.currentMatchType == -2)
                return false;

            int state = GuildWarNewManager.GetStatus();
            if (state == 4 || state == 3)
            {
                if (GuildWarNewManager.IsSignIn() || HotfixGuildManager.IsLeader())
                    return true;
            }
            return false;
        }

        public static bool IsLeader()
        {
            // Without a current guild there is no leader to compare, so the result is false.
            if (GuildManager.currentGuildInfo == null)
                return false;

            return GuildManager.currentGuildInfo.leaderId == UserManager.roleId;
        }

        public static DateTime preQuitTime;
        public static bool isPreQuit;
        /// <summary>
        /// Server-local time of the last pre-quit request. A value that falls within today blocks
        /// another pre-quit until the day changes; DateTime.MinValue means none.
        /// </summary>
        private static DateTime _preQuitLastTime;

        public static bool IsCanPreQuit(bool isTips = true)
        {
            // When isTips is true, a float tip is shown before returning false.
            if (TimeManager.IsInTodayTimeLocal(_preQuitLastTime))
            {
                if (isTips)
                    UIManager.ShowFloatTips(LangDefined.GetText("本次预约退出次数已用尽，请明天再试"), 1);

                return false;
            }

            return true;
        }

        public static void Clear()
        {
            TimeManager.RemoveTimeResetListener(TimeResetListener);
        }

        public static void SetPreQuit(SpRpcResult obj)
        {
            // Removing the listener first keeps repeated calls from registering it twice. All
            // three fields are reset before the reply is read, so a null result or null Data
            // leaves pre-quit off.
            TimeManager.RemoveTimeResetListener(TimeResetListener);

            isPreQuit = false;
            _preQuitLastTime = DateTime.MinValue;
            preQuitTime = DateTime.MinValue;

            if (obj != null && obj.Data != null)
            {
                if (obj.Data["LastPreQuitTime"] != null)
                    _preQuitLastTime = TimeUtil.ToServerLocalDateTime(obj.Data["LastPreQuitTime"].AsLong());

                if (obj.Data["PreQuitTime"] != null)
                {
                    long preQuitTimeStamp = obj.Data["PreQuitTime"].AsLong();
                    preQuitTime = TimeUtil.ToServerLocalDateTime(preQuitTimeStamp);
                    // A PreQuitTime of 0 or below means nothing is pending. Only a positive stamp
                    // turns isPreQuit on and adds the zero-hour listener.
                    isPreQuit = preQuitTimeStamp > 0;

                    if (isPreQuit)
                        TimeManager.AddTimeResetListener(TimeResetListener);
                }
            }
        }

        /// <summary>
        /// At the zero-hour reset, guild info is requested again if preQuitTime lies strictly
        /// within one hour either side of the current server time. For example, a reset at 00:00
        /// with preQuitTime 00:30 qualifies. The request is made only while a current guild exists.
        /// </summary>
        private static void TimeResetListener(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                DateTime current = TimeManager.GetServerLocalDateTime();
                DateTime left = current.AddHours(1);
                DateTime right = current.AddHours(-1);
                if (preQuitTime > right && preQuitTime < left)
                {
                    if (GuildManager.currentGuildInfo != null)
                        GuildManager.RequestMyGuildInfo();
                }
            }
        }

        public static void RequestIconExpire()
        {
            SocketConnection.SendAsync("c4246", null, OnRequestIconExpireBack);
        }

        public static List<GuildIconInfo> _iconList = new List<GuildIconInfo>();
        private static void OnRequestIconExpireBack(SpRpcResult result)
        {
            // The list is cleared before parsing, so a reply without an array leaves it empty.
            _iconList.Clear();

            SpObject[] arr = result.Data.ToArray();
            if (arr != null)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    GuildIconInfo iconTmp = GuildIconInfo.CreateFromProto(arr[i]);
                    _iconList.Add(iconTmp);
                }
            }
        }

        /// <summary>
        /// Server info takes priority when present. Otherwise an icon whose definition has a
        /// non-zero type counts as locked. An icon with neither info nor a definition, or with type
        /// 0, counts as unlocked.
        /// </summary>
        public static bool IsIconLock(uint id)
        {
            GuildIconInfo info = GetIconInfo(id);
            if (info != null)
                return info.IsLocked();

            GuildIconDefinition defTmp = GuildIconDefined.GetInstance().GetDefinition(id);
            if (defTmp != null && defTmp.type != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Linear search returning the first matching entry from the last c4246 reply, or null if
        /// there is none.
        /// </summary>
        public static GuildIconInfo GetIconInfo(uint id)
        {
            for (int i = 0; i < _iconList.Count; i++)
            {
                if (_iconList[i].id == id)
                    return _iconList[i];
            }

            return null;
        }

        public static int GetGuildTaskLevel()
        {
            if (GuildManager.currentGuildInfo == null)
                return 0;
            string taskLevel;
            // Returns 0 when there is no guild or no TaskLevel key.
            if (GuildManager.currentGuildInfo.passHotData.TryGetValue("TaskLevel", out taskLevel))
            {
                return taskLevel.ToInt32();
            }

            return 0;
        }

        public static int GetGuildLiveness()
        {
            if (GuildManager.currentGuildInfo != null)
            {
                string str;
                int count = 0;
                if (GuildManager.currentGuildInfo.passHotData.TryGetValue("Liveness", out str))
                {
                    count = str.ToInt32();
                }
                return count;
            }

            return 0;
        }

        public static void SetGuildLiveness(int process)
        {
            if (GuildManager.currentGuildInfo != null)
            {
                // Stores the value as a string, which is the form GetGuildLiveness parses back.
                // Does nothing without a current guild.
                GuildManager.currentGuildInfo.passHotData["Liveness"] = process.ToString();
            }
        }

        /// <summary>
        /// Uses the first GuildDefinition whose level equals the guild's TaskLevel and which has a
        /// maxLiveness entry. Returns 0 when none matches or there is no guild.
        /// </summary>
        public static int GetMaxLiveness()
        {
            if (GuildManager.currentGuildInfo != null)
            {
                int level = GetGuildTaskLevel();
                List<GuildDefinition> defs = GuildDefined.GetInstance().list;
                for (int i = 0; i < defs.Count; i++)
                {
                    string maxLiveness;
                    if (level == defs[i].level && defs[i].passHotData.TryGetValue("maxLiveness", out maxLiveness))
                    {
                        return maxLiveness.ToInt32();
                    }
                }
            }

            return 0;
        }

        public static void ClearLiveness()
        {
            SetGuildLiveness(0);
        }

        /// <summary>
        /// Sends c3061 in one of three modes. A non-zero guildId searches by id and takes priority
        /// over name; otherwise a non-empty name searches by name. With neither, a refresh is sent
        /// with IsUnFull 2. In the first two modes, isCutFull is sent as 1 or 0.
        /// </summary>
        public static void RequestSearchGuild(uint guildId = 0, string name = null, bool isCutFull = false)
        {
            // The list is fetched once, before sending, and captured by the callback, so the reply
            // merges into the list object that existed when the request was made.
            List<GuildInfo> _searchList = ClassPrivateTool.GetStaticNoPublicField(typeof(GuildManager), "_searchList") as List<GuildInfo>;

            // Captured by the callback and set before SendAsync in the refresh branch, so the
            // callback sees true only for the default request.
            bool refresh = false;
            Action<SpRpcResult> OnBack = delegate (SpRpcResult result)
            {
                List<GuildInfo> guilds = new List<GuildInfo>();

                SpObject[] json = SpUtil.ToSpObjectArray(result.Data["GuildList"]);
                if (json != null)
                {
                    for (int t = 0; t < json.Length; t++)
                    {
                        GuildInfo guildInfo = GuildInfo.ToFromProto(json[t]);
                        guilds.Add(guildInfo);

                        // Contains relies on GuildInfo's Equals, so which entries count as
                        // duplicates depends on that type.
                        if (!_searchList.Contains(guildInfo))
                            _searchList.Add(guildInfo);
                    }
                }

                // The merged list is sorted by liveness, highest first. On a refresh it is cut to
                // 10 entries; for example, 14 entries lose indices 10 to 13. Only this reply's
                // guilds are passed to DispatchGuildListBack.
                _searchList.Sort(livenessSort);
                if(refresh)
                {
                    if (_searchList.Count > 10)
                        _searchList.RemoveRange(10, _searchList.Count - 10);
                }
                ClassPrivateTool.CallStaticMethod(typeof(GuildManager), "DispatchGuildListBack", guilds);
            };

            if (guildId != 0)
            {
                SocketConnection.SendAsync("c3061", new SpTable("Id", guildId, "IsUnFull", isCutFull ? 1 : 0), OnBack);
            }
            else if (!string.IsNullOrEmpty(name))
            {
                SocketConnection.SendAsync("c3061", new SpTable("Val", name, "IsUnFull", isCutFull ? 1 : 0), OnBack);
            }
            else
            {
                refresh = true;
                SocketConnection.SendAsync("c3061", new SpTable("IsUnFull", 2), OnBack);
            }
        }

        /// <summary>
        /// Comparison for descending liveness. A missing passHotData or Liveness key counts as 0,
        /// and int.Parse throws on a non-numeric string.
        /// </summary>
        public static int livenessSort(GuildInfo left, GuildInfo right)
        {
            int leftVal = 0;
            int rightVal = 0;
            string str;
            if (left.passHotData != null && left.passHotData.TryGetValue("Liveness", out str))
            {
                leftVal = int.Parse(str);
            }
            if (right.passHotData != null && right.passHotData.TryGetValue("Liveness", out str))
            {
                rightVal = int.Parse(str);
            }
            if (leftVal > rightVal)
                return -1;
            if (leftVal < rightVal)
                return 1;
            return 0;
        }

        /// <summary>
        /// Orders by level, then member count, then liveness parsed as uint, each highest first.
        /// </summary>
        public static int GuildSearchSort(GuildInfo left, GuildInfo right)
        {
            if (left.level < right.level)
                return 1;
            if (left.level > right.level)
                return -1;

            if (left.currentNum > right.currentNum)
                return -1;
            if (left.currentNum < right.currentNum)
                return 1;

            uint leftVal = 0;
            uint rightVal = 0;
            string str;
            if (left.passHotData != null && left.passHotData.TryGetValue("Liveness", out str) && str != null)
            {
                leftVal = uint.Parse(str);
            }
            if (right.passHotData != null && right.passHotData.TryGetValue("Liveness", out str) && str != null)
            {
                rightVal = uint.Parse(str);
            }
            if (leftVal > rightVal)
                return -1;
            if (leftVal < rightVal)
                return 1;

            return 0;
        }

        public static bool needReq()
        {
            // True once more than HotRankManager.FixLimitTime seconds have passed since the last
            // rank reply. Because _lastReq starts at float.MinValue, the first call is always
            // true.
            if (Time.time - _lastReq > HotRankManager.FixLimitTime)
            {
                return true;
            }
            return false;
        }

        private static float _lastReq = float.MinValue;
        public static void RequestGuildScoreRank()
        {
            Action<SpRpcResult> OnBack = delegate (SpRpcResult result)
            {
                // Stamped when the reply arrives, not when the request is sent.
                _lastReq = Time.time;
                guildRankList.Clear();

                SpObject[] jsonArray = SpUtil.ToSpObjectArray(result.Data["RankList"]);
                if (jsonArray != null)
                {
                    for (int i = 0; i < jsonArray.Length; i++)
                    {
                        SpObject json = jsonArray[i];
                        GuildScoreRankInfo info = new GuildScoreRankInfo();
                        // Rank starts as the position in the reply, beginning at 1.
                        // HandleEquialRank depends on this.
                        info.rank = (uint)(i + 1);

                        if (json["Name"] != null)
                            info.name = json["Name"].AsString();
                        if (json["ServerId"] != null)
                            info.server = json["ServerId"].AsUint();
                        if (json["Level"] != null)
                            info.level = json["Level"].AsUint();
                        if (json["Count"] != null)
                            info.number = json["Count"].AsUint();
                        if (json["Des"] != null)
                            info.des = json["Des"].AsString();

                        // Runs for every entry, including ones where Des was absent and info.des
                        // is still null.
                        info.des = IntroductionDefined.Instance().GetDes(info.des, (uint)IntroOriginEnum.Guild).des;

                        if (json["Score"] != null)
                            info.socre = json["Score"].AsUint();
                        if (json["Icon"] != null)
                            info.icon = json["Icon"].AsUint();
                        if (json["Id"] != null)
                            info.id = json["Id"].AsUint();

                        guildRankList.Add(info);
                        // Every rank equals its unique position, so each sort keeps the reply
                        // order.
                        guildRankList.Sort(SortRanklist);
                    }
                }

                DispatchGuildRankListBack();
            };

            SocketConnection.SendAsync("c4210", null, OnBack);
        }

        /// <summary>
        /// Assumes the list is ordered by score with each rank equal to its position. Tied scores
        /// copy the rank of the first entry of their run; for example, scores 50, 50, 40 give ranks
        /// 1, 1, 3. Entries ranked above 8 are then removed from the end, stopping at the first
        /// entry ranked 8 or less.
        /// </summary>
        public static void HandleEquialRank()
        {
            int value = int.MaxValue;
            int rank = 0;
            for (int i = 0; i < guildRankList.Count; i++)
            {
                if (value != guildRankList[i].socre)
                {
                    rank = (i + 1);
                    value = (int)guildRankList[i].socre;
                }
                else
                {
                    guildRankList[i].rank = (uint)rank;
                }
            }

            for (int j = guildRankList.Count - 1; j >= 0; j--)
            {
                if (guildRankList[j].rank <= 8)
                    break;
                guildRankList.RemoveAt(j);
            }
        }

        /// <summary>
        /// Ascending by rank, so rank 1 comes first.
        /// </summary>
        private static int SortRanklist(GuildScoreRankInfo left, GuildScoreRankInfo right)
        {
            if (left.rank > right.rank)
                return 1;

            if (left.rank < right.rank)
                return -1;

            return 0;
        }

        private static void DispatchGuildRankListBack()
        {
            OnReqGuildRankListBack?.Invoke();
        }

        #region 预约退出
        public static Action<bool> OnPreQuitBack;

        public static void ReqPreQuit(bool isCancel)
        {
            // The war end time is read when the request is made and becomes preQuitTime if the
            // reply confirms a reservation.
            DateTime endTime = GuildWarNewManager.GetEndTime();

            Action<SpRpcResult> OnBack = (result) =>
            {
                // A cancel clears only isPreQuit and keeps _preQuitLastTime, so IsCanPreQuit still
                // refuses a new pre-quit for the rest of the day.
                if (isCancel)
                {
                    isPreQuit = false;
                }
                else
                {
                    isPreQuit = true;
                    _preQuitLastTime = TimeManager.GetServerLocalDateTime();
                    preQuitTime = endTime;
                }

                DispatchPreQuitBack(isCancel);
            };

            SocketConnection.SendAsyncDiscRetry("c4484", new SpTable("IsCancel", isCancel), OnBack);
        }

        private static void DispatchPreQuitBack(bool isCancel)
        {
            if (OnPreQuitBack != null)
                OnPreQuitBack(isCancel);
        }
        #endregion
    }

    /// <summary>
    /// One row of the c4210 score rank reply. rank is set from position and may be lowered by
    /// HandleEquialRank; socre holds the Score field.
    /// </summary>
    public class GuildScoreRankInfo
    {
        public uint id;
        public string name;
        public uint rank;
        public uint server;
        public uint level;
        public uint number;
        public string des;
        public uint socre;
        public uint icon;
    }
}
