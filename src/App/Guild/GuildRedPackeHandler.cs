/*
 * Keeps the client-side state of guild red packets: the active packet list, the claim log, the
 * sender ranking, the claim counters and the per-type and per-group send counts. Each Req method
 * sends one server command and, in its reply callback, rebuilds the matching state and then raises
 * the matching On… action. Server pushes for newly sent and newly claimed packets are subscribed
 * only after the first packet-list reply, and they update the same lists in place. A
 * self-rescheduling timeout expires packets by their end time, and a daily zero reset clears the
 * counters. ReLogining tears down all of this state and every subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Guild
{
    public class GuildRedPackeHandler
    {
        /// <summary>
        /// Holds only packets that were not yet expired when added and that have a definition;
        /// TimeoutInvoke flags expired entries with state 1 and removes them on a later run.
        /// </summary>
        public List<GuildRedPackeInfo> infoList = new List<GuildRedPackeInfo>();
        /// <summary>
        /// Server-local time of the last log reply. After ReLogining it is MinValue, so IsLog
        /// reports the log as stale until the next fetch.
        /// </summary>
        private DateTime _logTime;
        /// <summary>
        /// Set whenever the packet list is refetched or an award is claimed, so that IsLog reports
        /// the cached log as stale.
        /// </summary>
        private bool _logChange;
        public List<GuildRedPackeLog> logList = new List<GuildRedPackeLog>();

        /// <summary>
        /// Claims of non-Buy packets made today; ReqGetAward raises it and the zero reset clears
        /// it.
        /// </summary>
        public int getTimes;

        /// <summary>
        /// Keyed by packet type; each value keeps send counts per group, filled from the list reply
        /// and raised by add pushes.
        /// </summary>
        public Dictionary<byte, GuildRedPackeTimesInfo> typeDict =
            new Dictionary<byte, GuildRedPackeTimesInfo>();

        /// <summary>
        /// Keyed by group, counting Buy-type packets; filled from the reply's JSON "Times" field
        /// and raised by add pushes.
        /// </summary>
        public Dictionary<byte, int> guildBuyDict = new Dictionary<byte, int>();
        /// <summary>
        /// Once the daily limit is reached, IsCanGet only considers Buy-type packets.
        /// </summary>
        public bool isOverDay => getTimes >= HotProjectDefined.guildRedTimes;
        public List<GuildRedPackeRankInfo> rankList;
        /// <summary>
        /// Earliest end time in infoList. MaxValue means no packet is pending and no timeout is
        /// scheduled.
        /// </summary>
        DateTime _nextEndTime;

        public Action OnRedListBack;
        public Action OnRedRankListBack;
        public Action<uint> OnRedGetPush;
        public Action OnRedAddPush;
        public Action<uint> OnGetRedBack;
        public Action<uint> OnRedInfoBack;
        public Action OnLogListBack;
        public Action OnRedExpire;
        public Action OnAcrossTime;
        public Action<uint> OnVerifyBuyRed;

        /// <summary>
        /// Clears every cache, cancels the expiry timeout and unhooks the reset listener and both
        /// push listeners, so nothing from the previous session fires into the new one. Until
        /// ReqGetRedPackeList replies again, the push listeners stay unsubscribed.
        /// </summary>
        public void ReLogining()
        {
            _logTime = DateTime.MinValue;
            _nextEndTime = DateTime.MaxValue;
            _logChange = false;
            infoList.Clear();
            logList.Clear();
            rankList = null;
            getTimes = 0;
            typeDict.Clear();
            guildBuyDict.Clear();
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            SocketConnection.RemoveCommandListener("c2225", RedPackeAddPush);
            SocketConnection.RemoveCommandListener("c2226", RedPackeGetPush);
        }

        /// <summary>
        /// Returns true when some packet is unexpired, not yet claimed by this role and not used
        /// up. With no current guild it returns false. After the daily limit, only Buy-type packets
        /// qualify.
        /// </summary>
        public bool IsCanGet()
        {
            if (GuildManager.currentGuildInfo == null) return false;
            if (!isOverDay)
            {
                for (int i = infoList.Count - 1; i >= 0; i--)
                {
                    var info = infoList[i];
                    if (!info.isExpire && !info.isGot && !info.isGotOver)
                    {
                        return true;
                    }
                }

                return false;
            }


            for (int i = infoList.Count - 1; i >= 0; i--)
            {
                var info = infoList[i];
                if (info.def.type == GuildRedPackeType.Buy && !info.isExpire && !info.isGot && !info.isGotOver)
                {
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// True means the cached log can be reused. It must be unchanged and fetched at most 300
        /// seconds ago; for example, a fetch 301 seconds ago returns false.
        /// </summary>
        public bool IsLog()
        {
            if (_logChange || (TimeManager.GetServerLocalDateTime() - _logTime).TotalSeconds > 300)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The list is emptied at once, so it stays empty until the reply arrives. The reply also
        /// resets the staleness flag and stamps the fetch time.
        /// </summary>
        public void ReqGetLogList()
        {
            logList.Clear();
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                _logChange = false;
                _logTime = TimeManager.GetServerLocalDateTime();
                var spObjectArray = result.Data.ToArray();
                if (spObjectArray != null)
                {
                    for (int i = 0; i < spObjectArray.Length; i++)
                    {
                        var info = GuildRedPackeLog.CreateFromProto(spObjectArray[i]);
                        logList.Add(info);
                    }
                }

                DispatchLogListBack();
            };

            SocketConnection.SendAsyncDiscRetry("c4231", null, callBack);
        }

        /// <summary>
        /// Replaces the packet's userInfos with the reply's entries. A null result or null data
        /// leaves the list empty, and the info-back action is still raised with the packet's uid.
        /// </summary>
        public void ReqGetRedPackeInfo(GuildRedPackeInfo info)
        {
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                info.userInfos.Clear();
                if (result != null && result.Data != null)
                {
                    var spObjectArray = result.Data.ToArray();
                    if (spObjectArray != null)
                    {
                        for (int i = 0; i < spObjectArray.Length; i++)
                        {
                            var data = GuildRedPackeUserInfo.CreateFromProto(spObjectArray[i]);
                            info.userInfos.Add(data);
                        }
                    }
                }

                DispatchRedInfoBack(info.uid);
            };

            SocketConnection.SendAsyncDiscRetry("c4230",
                new SpTable(new object[] {"Uid", info.uid}), callBack);
        }

        /// <summary>
        /// Clears the caches before sending, so readers see empty state until the reply arrives.
        /// The rank list is dropped too, so add pushes stop counting into it until ReqRankList runs
        /// again.
        /// </summary>
        public void ReqGetRedPackeList()
        {
            rankList = null;
            _logChange = true;
            infoList.Clear();
            typeDict.Clear();
            guildBuyDict.Clear();
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                // Cancels any pending expiry timeout; a new one is scheduled below only if some
                // kept packet has an end time.
                Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                if (result.Data["GotTimes"] != null)
                {
                    getTimes = result.Data["GotTimes"].AsInt();
                }

                // Fills typeDict and guildBuyDict from the same reply.
                SetTimes(result);

                var spObjectArray = Qingame.Sproto.SpUtil.ToSpObjectArray(result.Data["RedList"]);
                _nextEndTime = DateTime.MaxValue;
                if (spObjectArray != null)
                {
                    for (int i = 0; i < spObjectArray.Length; i++)
                    {
                        var info = GuildRedPackeInfo.CreateFromProto(spObjectArray[i]);
                        // Expired packets, and packets whose id has no definition, are dropped
                        // here and never reach infoList.
                        if (!info.isExpire && info.def!=null)
                        {
                            infoList.Add(info);
                            var endTime = info.endTime;
                            if (endTime < _nextEndTime)
                            {
                                _nextEndTime = endTime;
                            }
                        }
                    }
                }

                if (_nextEndTime != DateTime.MaxValue)
                {
                    // The delay is rounded up to whole seconds with a floor of 2. For example,
                    // 10.3 s gives 11, while 1.2 s or an end time already past both give 2.
                    var detlaTime = _nextEndTime - TimeManager.GetServerLocalDateTime();
                    long endSecond = (long) Math.Ceiling(detlaTime.TotalSeconds);
                    if (endSecond <= 2)
                    {
                        endSecond = 2;
                    }

                    Tick.AddTimeoutInvoke(TimeoutInvoke, endSecond);
                }

                DispatchRedListBack();
                // Removing before adding keeps each listener registered once, however many times
                // the list is refetched.
                TimeManager.RemoveTimeResetListener(OnTimeReset);
                TimeManager.AddTimeResetListener(OnTimeReset);
                SocketConnection.RemoveCommandListener("c2225", RedPackeAddPush);
                SocketConnection.AddCommandListener("c2225", RedPackeAddPush);
                SocketConnection.RemoveCommandListener("c2226", RedPackeGetPush);
                SocketConnection.AddCommandListener("c2226", RedPackeGetPush);
            };
            SocketConnection.SendAsyncDiscRetry("c4229", null, callBack);
        }

        /// <summary>
        /// Reads two optional reply fields: "GroupList" sets the per-type, per-group counts, and
        /// "Times", a JSON object, sets the Buy counts per group. Existing keys are overwritten.
        /// </summary>
        private void SetTimes(SpRpcResult result)
        {
            var spObjectArray = Qingame.Sproto.SpUtil.ToSpObjectArray(result.Data["GroupList"]);

            if (spObjectArray != null)
            {
                for (int i = 0; i < spObjectArray.Length; i++)
                {
                    var timesObj = spObjectArray[i];
                    if (timesObj["key"] != null)
                    {
                        // The "key" string is split on commas into bytes, where element 0 is the
                        // type and element 1 the group. Entries with fewer than two elements are
                        // skipped, and a missing "Times" stores 0.
                        var key = timesObj["key"].AsString().ToByteArray(',');
                        if (key != null && key.Length >= 2)
                        {
                            byte type = key[0];
                            byte group = key[1];
                            var timesInfo = GetTimesInfo(type);
                            int times = 0;
                            if (timesObj["Times"] != null)
                            {
                                times = timesObj["Times"].AsInt();
                            }

                            timesInfo.SetTimes(group, times);
                        }
                    }
                }
            }

            if (result.Data["Times"] != null)
            {
                // Each JSON key becomes a byte group and each value an int count; Convert.ToByte
                // throws for keys outside 0–255.
                var tab = JsonUtil.jsonDecode(result.Data["Times"].AsString()) as Hashtable;
                if (tab != null)
                {
                    foreach (DictionaryEntry entry in tab)
                    {
                        guildBuyDict[Convert.ToByte(entry.Key)] = Convert.ToInt32(entry.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the counter for a type, creating and storing an empty one on first use, so it
        /// never returns null.
        /// </summary>
        public GuildRedPackeTimesInfo GetTimesInfo(byte type)
        {
            GuildRedPackeTimesInfo info = null;
            if (!typeDict.TryGetValue(type, out info))
            {
                info = new GuildRedPackeTimesInfo();
                typeDict[type] = info;
            }

            return info;
        }

        /// <summary>
        /// rankList stays null until this reply arrives, then becomes a new list, which is empty if
        /// the reply has no "Array".
        /// </summary>
        public void ReqRankList()
        {

            Action<SpRpcResult> back = (SpRpcResult result) =>
            {
                rankList = new List<GuildRedPackeRankInfo>();

                if (result.Data != null && result.Data["Array"] != null)
                {
                    var spObjectArray = Qingame.Sproto.SpUtil.ToSpObjectArray(result.Data["Array"]);
                    foreach (var spObject in spObjectArray)
                    {
                        var info = GuildRedPackeRankInfo.CreateFromProto(spObject);
                        rankList.Add(info);
                    }
                }

                DispatchRedRankListBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4233", null, back);
        }

        /// <summary>
        /// Comparison for List.Sort: higher redNum first, and on a tie the higher userId first. For
        /// example, (redNum 5, userId 10) against (5, 20) returns 1, so userId 20 sorts ahead.
        /// </summary>
        public int RankSort(GuildRedPackeRankInfo x, GuildRedPackeRankInfo y)
        {
            if (x.redNum > y.redNum)
            {
                return -1;
            }

            if (x.redNum < y.redNum)
            {
                return 1;
            }

            if (x.userId > y.userId)
            {
                return -1;
            }

            if (x.userId < y.userId)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Marks the user as having claimed the matching local packet. The get-push action is
        /// raised for any push carrying "Uid", even when no local packet matches.
        /// </summary>
        private void RedPackeGetPush(SpRpcResult obj)
        {
            if (obj.Data["Uid"] != null)
            {
                uint uid = obj.Data["Uid"].AsUint();
                var info = this.infoList.Find((p) => p.uid == uid);
                if (info != null && obj.Data["UserId"] != null)
                {
                    info.SetGot(obj.Data["UserId"].AsUint());
                }

                DispatchGetAddPush(uid);
            }
        }

        /// <summary>
        /// The ranking and send counts are raised for every push with a definition, even an already
        /// expired packet. Only unexpired packets join infoList and raise the add-push action.
        /// </summary>
        private void RedPackeAddPush(SpRpcResult obj)
        {
            var info = GuildRedPackeInfo.CreateFromProto(obj.Data);
            if (info.def == null) return;
            AddNewRed(info);
            GetTimesInfo(info.def.type).AddTimes(info.def.group, 1);

            if (info.def.type == GuildRedPackeType.Buy)
            {
                if (guildBuyDict.ContainsKey(info.def.group))
                {
                    guildBuyDict[info.def.group] += 1;
                }
                else
                {
                    guildBuyDict[info.def.group] = 1;
                }
            }

            if (!info.isExpire)
            {
                infoList.Add(info);
                var endTime = info.endTime;
                // The timeout is replaced only when the new packet ends before the current
                // earliest one; otherwise the existing schedule already fires sooner.
                if (endTime < _nextEndTime)
                {
                    _nextEndTime = endTime;
                    var detlaTime = _nextEndTime - TimeManager.GetServerLocalDateTime();
                    long endSecond = (long) Math.Ceiling(detlaTime.TotalSeconds);
                    if (endSecond <= 2)
                    {
                        endSecond = 2;
                    }

                    Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                    Tick.AddTimeoutInvoke(TimeoutInvoke, endSecond);
                }

                DispatchRedAddPush();
            }
        }

        /// <summary>
        /// Does nothing until ReqRankList has filled rankList. Otherwise it adds one to the
        /// sender's redNum, or appends a new entry with redNum 1 built from the packet's sender
        /// info.
        /// </summary>
        private void AddNewRed(GuildRedPackeInfo info)
        {
            if (rankList == null) return;
            var rank = rankList.Find((p) => p.userId == info.userInfo.userId);
            if (rank != null)
            {
                rank.redNum += 1;
                return;
            }

            rank = new GuildRedPackeRankInfo();
            rank.userId = info.userInfo.userId;
            rank.headImgId = info.userInfo.headId;
            rank.headBorder = info.userInfo.headBorderId;
            rank.headPath = info.userInfo.headPath;
            rank.name = info.userInfo.name;
            rank.redNum = 1;
            rankList.Add(rank);
        }

        /// <summary>
        /// Only the Zero reset clears the daily counters and the ranking; infoList and the log are
        /// kept.
        /// </summary>
        void OnTimeReset(TimeResetType type)
        {
            if (type == TimeResetType.Zero)
            {
                getTimes = 0;
                rankList = null;
                typeDict.Clear();
                guildBuyDict.Clear();
                DispatchAcrossTime();
            }
        }

        /// <summary>
        /// Scans infoList from the end so RemoveAt keeps the remaining indexes valid. It recomputes
        /// the earliest end among unexpired packets and reschedules using the same
        /// round-up-and-floor-2 rule.
        /// </summary>
        void TimeoutInvoke()
        {
            _nextEndTime = DateTime.MaxValue;
            bool isExpire = false;
            for (int i = infoList.Count - 1; i >= 0; i--)
            {
                var info = infoList[i];
                if (info.isExpire)
                {
                    // Expiry takes two passes. The first run sets state 1 and raises the expire
                    // action, and removal happens only on a later run of this method.
                    if (info.state == 1)
                    {
                        infoList.RemoveAt(i);
                    }
                    else
                    {
                        isExpire = true;
                        info.state = 1;
                    }
                }
                else
                {
                    var endTime = info.endTime;
                    if (endTime < _nextEndTime)
                    {
                        _nextEndTime = endTime;
                    }
                }
            }

            if (_nextEndTime != DateTime.MaxValue)
            {
                var detlaTime = _nextEndTime - TimeManager.GetServerLocalDateTime();
                long endSecond = (long) Math.Ceiling(detlaTime.TotalSeconds);
                if (endSecond <= 2)
                {
                    endSecond = 2;
                }

                Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                Tick.AddTimeoutInvoke(TimeoutInvoke, endSecond);
            }

            if (isExpire)
            {
                DispatchRedExpire();
            }
        }

        /// <summary>
        /// PropertyManager.OpenGet is called before sending, and ShowItemList after the reply. On
        /// reply the staleness flag is set, and getTimes rises only for non-Buy packets, so Buy
        /// claims never count toward isOverDay.
        /// </summary>
        public void ReqGetAward(GuildRedPackeInfo info)
        {
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                _logChange = true;
                if (info.def != null && info.def.type != GuildRedPackeType.Buy)
                {
                    getTimes++;
                }

                info.isGot = true;
                PropertyManager.ShowItemList("", 1);
                DispatchGetRedBack(info.uid);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4232", new SpTable(new object[] {"Uid", info.uid}), callBack);
        }

        /// <summary>
        /// Sends "Des" only when str is non-empty; otherwise just "Id". The reply body is ignored,
        /// and the action receives the same id.
        /// </summary>
        public void ReqVerifyBuyRed(uint id, string str)
        {
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                DispatchVerifyBuyRed(id);
            };
            if (string.IsNullOrEmpty(str))
            {
                SocketConnection.SendAsyncDiscRetry("c4236", new SpTable(new object[] {"Id", id}), callBack);
                return;
            }
            SocketConnection.SendAsyncDiscRetry("c4236", new SpTable(new object[] {"Id", id,"Des", str}), callBack);
        }

        /// <summary>
        /// Each Dispatch helper invokes its action only when a subscriber is attached, so a null
        /// action is skipped.
        /// </summary>
        private void DispatchRedListBack()
        {
            if (OnRedListBack != null)
            {
                OnRedListBack();
            }
        }

        private void DispatchRedRankListBack()
        {
            if (OnRedRankListBack != null)
            {
                OnRedRankListBack();
            }
        }

        private void DispatchGetAddPush(uint uid)
        {
            if (OnRedGetPush != null)
            {
                OnRedGetPush(uid);
            }
        }

        private void DispatchRedAddPush()
        {
            if (OnRedAddPush != null)
            {
                OnRedAddPush();
            }
        }

        private void DispatchGetRedBack(uint uid)
        {
            if (OnGetRedBack != null)
            {
                OnGetRedBack(uid);
            }
        }

        private void DispatchRedInfoBack(uint uid)
        {
            if (OnRedInfoBack != null)
            {
                OnRedInfoBack(uid);
            }
        }

        private void DispatchLogListBack()
        {
            if (OnLogListBack != null)
            {
                OnLogListBack();
            }
        }

        private void DispatchRedExpire()
        {
            if (OnRedExpire != null)
            {
                OnRedExpire();
            }
        }

        void DispatchAcrossTime()
        {
            if (OnAcrossTime != null)
            {
                OnAcrossTime();
            }
        }

        private void DispatchVerifyBuyRed(uint id)
        {
            if (OnVerifyBuyRed != null)
            {
                OnVerifyBuyRed(id);
            }
        }
    }
}
