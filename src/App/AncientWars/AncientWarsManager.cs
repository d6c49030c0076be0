/*
 * Keeps the client-side state for a recurring camp-based event and drives its server traffic. Init
 * starts the flow: if the feature is unlocked by level and the current time is inside an open
 * window, ReqInitInfo fills infoList, signList, fightTimes and the repair time, then registers the
 * two push listeners that later update totem experience and boss damage. Each player action (sign,
 * fight, pray, seek, claim, log) first checks the open window with IsOpenTime or GetCampNew, sends
 * its command, changes the shared static state in the reply, and raises a matching event through
 * the Dispatch methods. ReLogining clears all of this state and unhooks every listener and timer,
 * so Init must run again afterwards.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Quest;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.Fight;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Popup;

namespace Dalnoro.App.AncientWars
{
    public static class AncientWarsManager
    {
        public static int TotemsPointNum = 5;                   //图腾开启节点
        public static uint TotemsTex = 100;                     //祈请图腾
        public static uint MineTex = 200;                       //寻访材料
        public static uint MapTex = 300;                        //大地图显示道具
        public static int OrdinaryCampDay = 2;                  //普通阵营结束天数

        /// <summary>
        /// Holds day numbers within the current two-week block; ReqSign appends to it and
        /// ReqInitInfo replaces it, and isSignToday compares it against GetDay.
        /// </summary>
        public static List<int> signList = new List<int>();    //签到数据

        /// <summary>
        /// Result data for the most recent boss fight, built in ReqFightBoss's reply and read by
        /// the result panel.
        /// </summary>
        public static Duplicate.BattleResultInfo battleResInfo; //boss战斗信息
        public static AncientWarsBossInfo battleBoss;           //狩猎信息
        /// <summary>
        /// Set to null when a seek request is sent and filled from PropertyManager.GetAllList when
        /// the reply arrives, so null means no reply has come yet.
        /// </summary>
        public static List<ItemGetInfo> mineList;               //寻找道具列表
        public static List<AncientWarsLogInfo> logList = new List<AncientWarsLogInfo>();   //讨伐记录

        //下次开启时间
        public static DateTime nextTime
        {
            // Works in whole weeks from the start date's midnight: it finds the next Monday
            // strictly after today, then adds another week when the week count is even. For
            // example, if the start is a Monday and today is the Wednesday of that first week (a =
            // 0), next Monday is 5 days away, and the even count pushes the result to the Monday
            // two weeks after the start.
            get
            {
                DateTime time = HotProjectDefined.ancientWarsStartTime; //第一天时间
                time = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
                DateTime now = TimeManager.GetServerLocalDateTime();        //当前时间
                TimeSpan ts = now - time;//时间差
                // Before the first day, the first day's midnight is itself the next opening.
                if (ts.TotalSeconds < 0)
                {
                    return time;
                }
                //时间差除以每周的时间
                int a = (int)(ts.TotalSeconds / (7 * 24 * 60 * 60));
                now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                DateTime nextTime = now;

                // DayOfWeek numbers Sunday as 0, so Sunday moves 1 day ahead, Monday a full week,
                // and Tuesday through Saturday move 8 minus their number, which always lands on
                // the following Monday.
                if ((int)now.DayOfWeek == 0)
                {
                    nextTime = now.AddDays(1);
                }
                else if (now.DayOfWeek == DayOfWeek.Monday)
                {
                    nextTime = now.AddDays(7);
                }
                else
                {
                    nextTime = now.AddDays(8 - (int)now.DayOfWeek);
                }
                //判断是否下次是开启状态
                if (a % 2 == 0)
                    nextTime = nextTime.AddDays(7);
                return nextTime;
            }
        }
        /// <summary>
        /// Counts the sign entries that are not zero, so a zero stored by ReqSign does not count as
        /// a signed day.
        /// </summary>
        public static int signDay
        {
            get
            {
                int a = 0;
                for (int i = 0; i < signList.Count; i++)
                {
                    if (signList[i] != 0)
                        a++;
                }
                return a;
            }
        }

        //是否补签过
        public static bool isRepair
        {
            // True only while the last repair-sign time falls within today, which lets
            // GetLeftTimes grant the extra free attempts for one day only.
            get { return TimeManager.IsInTodayTimeLocal(_repairTime); }
        }
        private static DateTime _errorTime;
        private static DateTime _repairTime;
        /// <summary>
        /// Returns the manager to its freshly loaded state on a re-login: it drops the cached
        /// fight, seek, log, sign and camp data, cancels both timeouts, unregisters the daily reset
        /// listener, both push listeners and the level-up hook, and resets the rank manager. After
        /// this, nothing is listening until Init runs again.
        /// </summary>
        public static void ReLogining()
        {
            mineList = null;
            battleResInfo = null;
            battleBoss = null;
            isGetInfo = false;
            logList.Clear();
            _logTime = DateTime.MinValue;
            _logNeedUpdate = false;
            fightTimes = 0;
            signList.Clear();
            infoList.Clear();
            _repairTime = DateTime.MinValue;
            _errorTime = DateTime.MinValue;

            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeReset);
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            //监听图腾信息改变
            SocketConnection.RemoveCommandListener("c2228", ServerTotemsPush);
            //监听伤害信息改变
            SocketConnection.RemoveCommandListener("c2227", ServerHurtPush);

            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            AncientWarsRankManager.Reset();
        }

        /// <summary>
        /// The cached log counts as usable for five minutes after the last log reply, unless a boss
        /// kill push has since marked it stale.
        /// </summary>
        public static bool isHaveLog
        {
            get
            {
                return (TimeManager.GetServerLocalDateTime() - _logTime).TotalSeconds <= 5 * 60 && !_logNeedUpdate;
            }
        }

        public static int fightTimes;               //探索次数
        /// <summary>
        /// Reset to MinValue on re-login so isHaveLog is false until the first log reply arrives.
        /// </summary>
        private static DateTime _logTime;           //日志最后请求时间
        /// <summary>
        /// Set by ServerHurtPush when a boss gains an MVP, and cleared by ReqGetLog, so that a kill
        /// forces the log to be fetched again.
        /// </summary>
        private static bool _logNeedUpdate;
        /// <summary>
        /// Removing before adding keeps the daily reset listener from being registered twice when
        /// Init is called more than once.
        /// </summary>
        public static void Init()
        {
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);
            // When the feature is unlocked but the window is closed, no request is made here; the
            // daily reset path (TimeResetListener, then TimeReset) makes the request once a window
            // opens.
            if (LevelOpenVerify.IsOpen(FuncFixedId.ancientwars))
            {
                if (IsOpenTime())
                {
                    ReqInitInfo();
                }
            }
            else
            {
                // Until the level requirement is met, the manager waits for level-ups;
                // OnLevelUpgrade removes itself as soon as the feature opens.
                UserManager.OnLevelUpgrade -= OnLevelUpgrade;
                UserManager.OnLevelUpgrade += OnLevelUpgrade;
            }
        }
        private static void OnLevelUpgrade(uint arg1, uint arg2)
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.ancientwars))
            {
                UserManager.OnLevelUpgrade -= OnLevelUpgrade;
                if (IsOpenTime())
                {
                    ReqInitInfo();
                }
            }
        }
        public static bool isGetInfo = false;
        /// <summary>
        /// Fetches the whole event state. The reply handler rebuilds infoList from scratch, so any
        /// camp or boss objects held elsewhere from an earlier reply are no longer in the list
        /// afterwards.
        /// </summary>
        private static void ReqInitInfo()
        {
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                // Stays true until ReLogining, so later daily resets in TimeReset do not send this
                // request again.
                isGetInfo = true;
                infoList.Clear();

                List<int> expList = null;

                if (result.Data["TotemsExp"] != null)
                {
                    expList = SpUtil.ToIntList(result.Data["TotemsExp"]);
                }
                if (result.Data["CampList"] != null)
                {
                    SpObject[] campArray = SpUtil.ToSpObjectArray(result.Data["CampList"]);
                    if (campArray != null)
                    {
                        for (int i = 0; i < campArray.Length; i++)
                        {
                            AncientWarsCampInfo campInfo = AncientWarsCampInfo.CreateFromProto(campArray[i]);
                            // The experience list is indexed by camp number minus one, so camp 3
                            // reads expList[2]; camps past the end of the list keep their default
                            // experience.
                            if (expList != null && campInfo.camp <= expList.Count)
                                campInfo.totemsExp = expList[campInfo.camp - 1];
                            infoList.Add(campInfo);
                        }
                    }
                }

                // Buff ids are stored by position: entry i goes to camp i + 1, and GetCampInfo
                // creates that camp entry if CampList did not contain it.
                if (result.Data["TotemsBuffId"] != null)
                {
                    List<uint> buffList = SpUtil.ToUintList(result.Data["TotemsBuffId"]);
                    if (buffList != null)
                    {
                        for (int i = 0; i < buffList.Count; i++)
                        {
                            GetCampInfo((byte)(i + 1)).totemsBuffId = buffList[i];
                        }
                    }
                }
                if (result.Data["Sign"] != null)
                {
                    signList = SpUtil.ToIntList(result.Data["Sign"]);
                }
                if (result.Data["FightTimes"] != null)
                {
                    fightTimes = result.Data["FightTimes"].AsInt();
                }
                if (result.Data["SignTime"] != null)
                {
                    _repairTime = TimeUtil.ToServerLocalDateTime(result.Data["SignTime"].AsLong());
                }
                // When the server reports a cleared period, every quest tagged for this event is
                // reset to step 0 with its award unclaimed, and the quest processes are brought in
                // line with that reset.
                if (result.Data["IsClear"] != null && result.Data["IsClear"].AsBoolean())
                {
                    List<QuestInfo> infos = QuestManager.GetList(false).FindAll(p => (byte)p.Definition.showTag == HotfixAchieveShowType.AncientWars);
                    for (int i = 0; i < infos.Count; i++)
                    {
                        QuestInfo info = infos[i];
                        info.CurrentStep = 0;
                        info.hasGetAward = false;
                    }
                    try
                    {
                        // Reaches into QuestProcessManager's non-public static list of running
                        // processes by reflection; any exception in this block is caught and only
                        // logged, so the rest of the reply handler still runs.
                        List<BaseQuestProcess> _list = ClassPrivateTool.GetStaticNoPublicField(typeof(QuestProcessManager), "_list") as List<BaseQuestProcess>;

                        if (infos.Count > 0 && _list != null)
                        {
                            List<QuestInfo> quests = new List<QuestInfo>();

                            for (int i = 0; i < infos.Count; i++)
                            {
                                QuestInfo quest = infos[i];
                                // Quests with no prerequisites are kept to be restarted; for
                                // quests that do have prerequisites, the running process is
                                // removed from the list and destroyed.
                                if (quest.Definition.preIds == null || quest.Definition.preIds.Length == 0)
                                {
                                    quests.Add(quest);
                                    continue;
                                }
                                BaseQuestProcess process = _list.Find(p => p.Info != null && p.Info.Id == quest.Id);
                                if (process != null && _list.Remove(process)) process.Destroy();
                            }
                            List<QuestInfo> needProcessList = new List<QuestInfo>();
                            for (int i = 0; i < quests.Count; i++)
                            {
                                QuestInfo quest = quests[i];
                                // A quest is restarted only if QuestManager's filter accepts it
                                // and no process for the same quest id is already in the list,
                                // which avoids running two processes for one quest.
                                if (QuestManager.FilterNeedProcessList(quest))
                                {
                                    if (_list == null || _list.Find(p => p.Info != null && p.Info.Id == quest.Id) == null)
                                    {
                                        needProcessList.Add(quest);
                                    }
                                }
                            }
                            if (needProcessList.Count > 0)
                            {
                                ClassPrivateTool.CallStaticMethod(typeof(QuestProcessManager), "AddProcessList", needProcessList);
                            }
                        }
                    }
                    catch
                    {
                        UnityEngine.Debug.LogError("QuestProcessManager AddProcessList AncientWars");
                    }
                }
                // Each listener is removed before it is added, so repeated init replies do not
                // stack duplicate push handlers.
                SocketConnection.RemoveCommandListener("c2228", ServerTotemsPush);
                SocketConnection.AddCommandListener("c2228", ServerTotemsPush);
                SocketConnection.RemoveCommandListener("c2227", ServerHurtPush);
                SocketConnection.AddCommandListener("c2227", ServerHurtPush);
                DispatchInitBack();
            };

            // Sends with no arguments; all state changes happen in onBack.
            SocketConnection.SendAsyncDiscRetry("c4238", null, onBack);
        }

        /// <summary>
        /// Updates the experience of one camp from a server push; a push without a Camp field is
        /// ignored, and one without TotemsExp still raises the event.
        /// </summary>
        private static void ServerTotemsPush(SpRpcResult result)
        {
            if (result.Data["Camp"] != null)
            {
                byte camp = result.Data["Camp"].AsByte();
                if (result.Data["TotemsExp"] != null)
                {
                    int exp = result.Data["TotemsExp"].AsInt();
                    GetCampInfo(camp).totemsExp = exp;
                }
                DispatchTotemsPush(camp);
            }
        }

        //伤害推送
        private static void ServerHurtPush(SpRpcResult result)
        {
            if (result.Data["Camp"] != null)
            {
                byte camp = result.Data["Camp"].AsByte();
                uint index = 0;//Boss下标
                if (result.Data["Index"] != null)
                {
                    index = result.Data["Index"].AsUint();
                }

                // GetBossInfo creates the boss entry if this camp and index has not been seen
                // before, so a push for a new boss still has an object to fill.
                AncientWarsBossInfo boss = GetBossInfo(camp, index);
                // The win flag is captured before the update so that the win event fires only on
                // the change from not won to won, not on every later push for a boss that is
                // already dead.
                bool isWin = boss.isWin;
                // The monster list and MVP are cleared first, so a push without those fields
                // leaves them empty rather than keeping old values.
                boss.monsterList.Clear();
                boss.mvp = null;

                if (result.Data["MonsterList"] != null)
                {
                    boss.SetMonsterList(result.Data["MonsterList"]);
                }
                if (result.Data["BossHurt"] != null)
                {
                    boss.bossHurt = result.Data["BossHurt"].AsLong();
                }
                if (result.Data["Mvp"] != null)
                {
                    boss.SetMvp(result.Data);
                    // A boss counts as won as soon as an MVP is present; this also marks the
                    // cached log as stale so isHaveLog turns false.
                    if (boss.mvp != null)
                    {
                        boss.isWin = true;
                        _logNeedUpdate = true;
                    }
                }

                // The rank event is raised only for a boss that was still alive before this push,
                // and only when this role's id is among the pushed uids.
                if (result.Data["Uids"] != null && !isWin)
                {
                    List<uint> uids = SpUtil.ToUintList(result.Data["Uids"]);
                    if (uids != null && uids.Contains(UserManager.roleId))
                    {
                        DispatchHurtRankPush(camp, index);
                    }
                }

                if (boss.isWin && !isWin)
                {
                    DispatchWinPush(camp, index);//击杀推送，是需要显示“发放奖励飘字提示“
                }
                DispatchHurtPush(camp, index);
            }
        }

        //中间时间数据重置
        private static void TimeResetListener(TimeResetType obj)
        {
            // Only the midnight reset matters here: the attempt count goes back to zero, and each
            // timeout is removed before it is added so repeated resets cannot queue it twice.
            if (obj == TimeResetType.Zero)
            {
                fightTimes = 0;
                //为了服务器没来得及发消息，但服务已开启1秒延迟
                Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeReset);
                Qingame.Utils.Tick.AddTimeoutInvoke(TimeReset, 1);
                Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                if (LevelOpenVerify.IsOpen(FuncFixedId.ancientwars) && IsOpenTime())
                {
                    Qingame.Utils.Tick.AddTimeoutInvoke(TimeoutInvoke, 5);
                }
            }
        }
        /// <summary>
        /// Runs one second after midnight. It requests the state only if no init reply has arrived
        /// yet in this session, and always raises OnTimeReset.
        /// </summary>
        private static void TimeReset()
        {
            if (!isGetInfo)
            {
                InitInfo();
            }
            DispatchTimeReset();
        }

        /// <summary>
        /// Requests the state only when the feature is unlocked and a window is open;
        /// ReqFightBoss's failure handler and TimeReset go through this.
        /// </summary>
        public static void InitInfo()
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.ancientwars) && IsOpenTime())
            {
                ReqInitInfo();
            }
        }

        //是否开始显示排名
        public static bool IsShowRankMain()
        {
            // Rankings show only once more than 14 days plus 1 second have passed since the first
            // day's midnight, which means after the first two-week block.
            DateTime now = TimeManager.GetServerLocalDateTime();
            DateTime time = HotProjectDefined.ancientWarsStartTime; //第一天时间
            time = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);

            if ((now - time).TotalSeconds <= 14 * 24 * 60 * 60 + 1)
                return false;
            return true;
        }

        //开启时间
        public static bool IsOpenTime()
        {
            return IsOpenTime(TimeManager.GetServerLocalDateTime());
        }
        /// <summary>
        /// Splits time since the start midnight into 14-day blocks: even-numbered blocks (0, 2, 4,
        /// …) are open and odd ones are closed. Within an open block, the last whole second (b
        /// equal to 1209599) also counts as closed. For example, 20 days after the start gives a =
        /// 1, so it is closed; 30 days gives a = 2, so it is open.
        /// </summary>
        public static bool IsOpenTime(DateTime time)
        {
            DateTime time0 = HotProjectDefined.ancientWarsStartTime; //第一天时间
            time0 = new DateTime(time0.Year, time0.Month, time0.Day, 0, 0, 0);

            TimeSpan ts = time - time0;//时间差
            if (ts.TotalSeconds < 0)//当时间小于最先开始时间时
            {
                return false;
            }
            int one = 14 * 24 * 60 * 60;//两周时间

            //判断开启时间
            int a = (int)(ts.TotalSeconds / one);//时间差除以两周的时间
            int b = (int)(ts.TotalSeconds % one);
            if (a % 2 == 0 && b != 14 * 24 * 60 * 60 - 1)
                return true;
            return false;
        }

        static void TimeoutInvoke()
        {
        }

        //获取阵营
        public static byte GetCampNew(out int day)
        {
            return GetCampNew(TimeManager.GetServerLocalDateTime(), out day);
        }
        /// <summary>
        /// Maps a time to the active camp and the day within that camp's turn. The day number in
        /// the block, b, is the elapsed seconds rounded up to whole days. With OrdinaryCampDay at
        /// 2, days 1–2 are camp 1, 3–4 camp 2, 5–6 camp 3 and 7–8 camp 4, and days 9–14 are camp 5
        /// with day = b − 8. Day 5 gives camp ceil(5/2) = 3 and day 5 − 4 = 1. Closed or pre-start
        /// times return 0.
        /// </summary>
        public static byte GetCampNew(DateTime time, out int day)
        {
            day = 0;
            DateTime time0 = HotProjectDefined.ancientWarsStartTime; //第一天时间
            time0 = new DateTime(time0.Year, time0.Month, time0.Day, 0, 0, 0);

            TimeSpan ts = time - time0;//时间差
            if (ts.TotalSeconds < 0)//当时间小于最先开始时间时
            {
                return 0;
            }
            int one = 14 * 24 * 60 * 60;//两周时间

            //判断开启时间
            int a = (int)(ts.TotalSeconds / one);//时间差除以两周的时间
            int b = (int)(ts.TotalSeconds % one);
            if (a % 2 == 0 && b != 14 * 24 * 60 * 60 - 1)
            {
                //判断为0点时，算上一天
                if (time.Hour == 0 && time.Minute == 0 && time.Second == 0)
                {
                    b += 1;
                }
                //总天数
                b = (int)Math.Ceiling(b / (3600 * 24.0D));

                //轮番结束日期
                if (b > 4 * OrdinaryCampDay)
                {
                    day = b - 4 * OrdinaryCampDay;//剩余天数
                    return 5;
                }

                byte camp = (byte)Math.Ceiling(b / (double)OrdinaryCampDay);
                day = b - (camp - 1) * OrdinaryCampDay;//剩余天数
                return camp;
            }
            return 0;
        }
        //获取当前期的天数
        public static int GetDay()
        {
            DateTime time0 = HotProjectDefined.ancientWarsStartTime; //第一天时间
            time0 = new DateTime(time0.Year, time0.Month, time0.Day, 0, 0, 0);
            DateTime time = TimeManager.GetServerLocalDateTime();
            TimeSpan ts = time - time0;//时间差
            if (ts.TotalSeconds < 0)//当时间小于最先开始时间时
            {
                return 0;
            }
            int one = 14 * 24 * 60 * 60;//两周时间

            //判断开启时间
            int a = (int)(ts.TotalSeconds / one);//时间差除以两周的时间
            int b = (int)(ts.TotalSeconds % one);
            if (a % 2 == 0 && b != 14 * 24 * 60 * 60 - 1)
            {
                return (int)Math.Ceiling(b / (3600 * 24.0D));
            }
            return 0;
        }

        /// <summary>
        /// Returns a number of seconds for the given camp: 0 for a camp whose turn has passed or
        /// while closed; for the current camp, the time left in its turn; for a later camp, the
        /// time until its turn starts, with isStrat set to false. For example, at b = 250000 the
        /// day is 3, which makes the current camp 2, and camp 2 has 4×86400 − 250000 = 95600 s
        /// left. Camp 3 gets the same 95600 s until it starts.
        /// </summary>
        public static long GetCampTime(byte camp, out bool isStrat)
        {
            isStrat = true;

            DateTime time0 = HotProjectDefined.ancientWarsStartTime; //第一天时间
            time0 = new DateTime(time0.Year, time0.Month, time0.Day, 0, 0, 0);
            DateTime time = TimeManager.GetServerLocalDateTime();
            TimeSpan ts = time - time0;//时间差
            if (ts.TotalSeconds < 0)//当时间小于最先开始时间时
            {
                return 0L;
            }

            int one = 24 * 60 * 60;
            int two = 2 * 7 * 24 * 60 * 60;//两周时间
            //判断开启时间
            int a = (int)(ts.TotalSeconds / two);//时间差除以两周的时间
            int b = (int)(ts.TotalSeconds % two);
            if (a % 2 == 0 && b != 14 * 24 * 60 * 60 - 1)
            {
                //算本期结束日期
                int day = (int)Math.Ceiling(b / (3600 * 24.0D));
                byte nCamp = 0;
                if (day > 4 * OrdinaryCampDay)
                {
                    nCamp = 5;
                }
                else
                {
                    nCamp = (byte)Math.Ceiling(day / (double)OrdinaryCampDay);
                }
                if (camp < nCamp)
                    return 0L;
                if (camp == nCamp)//当前阵营时
                {
                    // Camp 5 runs until the end of the two-week block, so its remaining time is
                    // the block length minus the elapsed seconds.
                    if (camp == 5)//当是4半的阵营时
                    {
                        return two - b;
                    }
                    else
                    {
                        return camp * OrdinaryCampDay * one - b;
                    }
                }
                else//未到的阵营时
                {
                    isStrat = false;
                    return (camp - 1) * OrdinaryCampDay * one - b;
                }
            }
            return 0L;
        }

        //领取奖励
        public static void ReqGetBossAward(AncientWarsBossInfo info)
        {
            // Each request method rejects the action with a tip when the window is closed, without
            // sending anything.
            if (!IsOpenTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                return;
            }

            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                // Only the local flag is set on success; the items shown come from whatever
                // PropertyManager collected between OpenGet and ShowItemList.
                info.isGeted = true;
                DispatchGetAwardBack();
                PropertyManager.ShowItemList("", (byte)1);
            };
            // OpenGet is called before sending, and each reply handler calls ShowItemList, so
            // items received in between are shown together.
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4241", new SpTable("Camp", info.camp, "Index", info.index), onBack);
        }
        //获取讨伐日志
        public static void ReqGetLog()
        {
            // The stale flag is cleared even when the window is closed and no request goes out.
            _logNeedUpdate = false;
            if (!IsOpenTime()) return;

            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                _logNeedUpdate = false;
                logList.Clear();
                _logTime = TimeManager.GetServerLocalDateTime();
                // The reply data is read as an array of log entries, and it replaces the whole
                // cached list.
                SpObject[] logs = result.Data.ToArray();
                if (logs != null)
                {
                    for (int i = 0; i < logs.Length; i++)
                    {
                        AncientWarsLogInfo log = AncientWarsLogInfo.CreateFromProto(logs[i]);
                        logList.Add(log);
                    }
                }
                DispatchLogListBack();
            };

            SocketConnection.SendAsyncDiscRetry("c4244", null, onBack);
        }

        //战斗伤害信息
        public static void ReqFightBoss(AncientWarsBossInfo info, bool isSkip)
        {
            // The fight is allowed only against a boss of the camp whose turn is active now;
            // GetCampNew returns 0 outside a window, which gives the period-ended tip.
            int day;
            byte nCamp = GetCampNew(out day);
            if (nCamp == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                return;
            }
            if (nCamp != info.camp)
            {
                if (info.def != null)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}已结束"), info.def.areaName), 1);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前Bosss已结束"), 1);
                }

                return;
            }

            Action<SpRpcResult> onBackFail = delegate (SpRpcResult result)
            {
                // For error code 2119 on a boss not known to be dead, the state is requested
                // again, at most once every 60 seconds, tracked through _errorTime.
                if (result.Error == 2119)
                {
                    if (info == null || info.isWin == false)
                    {
                        if ((TimeManager.GetServerLocalDateTime() - _errorTime).TotalSeconds > 60)
                        {
                            _errorTime = TimeManager.GetServerLocalDateTime();
                            InitInfo();
                        }
                    }
                }
            };
            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                // The attempt counter is raised locally on success, so GetLeftTimes reflects the
                // fight before any server refresh.
                fightTimes++;
                battleBoss = info;
                battleResInfo = new BattleResultInfo();
                battleResInfo.isWin = true;
                long hurt = 0;
                // If building the result data throws, the error is logged and the handler still
                // goes on to show the fight with whatever was filled in.
                try
                {
                    battleResInfo.sceneType = 58;
                    battleResInfo.isSkipFight = isSkip;
                    if (result.Data["Hurt"] != null)
                    {
                        hurt = result.Data["Hurt"].AsLong();
                    }
                    battleResInfo.labelName = LangDefined.GetText("伤害:");
                    // labelNum is a uint, so damage above uint.MaxValue is capped for the label,
                    // while the full value is kept as text in passHotData["HurtNum"] and sent in
                    // OnFightBack.
                    battleResInfo.labelNum = ((hurt > uint.MaxValue) ? uint.MaxValue : ((uint)hurt));
                    battleResInfo.passHotData["HurtNum"] = hurt.ToString();
                    DuplicateDropBoxInfo.CreateListFromPropProto(result.Data, battleResInfo.drops, null);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ex.Source + ex.Message + ex.StackTrace);
                }
                // A skipped fight undoes the AddLookFight made before sending and opens the result
                // panel directly; otherwise a fight scene is played, using the level's preview
                // background, or a random fight scene if none is found.
                if (isSkip)
                {
                    Dalnoro.App.Fight.FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", battleResInfo);
                    UIManager.HideModule("FightSettingPanel2", true);
                }
                else
                {
                    SceneFightInfo fightInfo = new SceneFightInfo();
                    fightInfo.fightWayType = 58;
                    LevelDefinition levelDefinition = info.def != null ? DuplicateDefined.GetInstance().GetLevelDefinition((uint)info.def.param1, (uint)info.def.param2) : null;
                    if (levelDefinition != null)
                    {
                        fightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(levelDefinition.bgPreview);
                    }
                    if (fightInfo.sceneDef == null)
                    {
                        fightInfo.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    }
                    Dalnoro.App.Fight.FightManager.LookFight(fightInfo);
                }
                DispatchFightBack(info.camp, info.index, hurt.ToString());
            };

            // AddLookFight is called before the request is sent; the skip path in onBack removes
            // it again.
            Dalnoro.App.Fight.FightManager.AddLookFight();
            SocketConnection.SendAsyncDiscRetry("c4240", new SpTable("Camp", info.camp, "Index", info.index), onBack, onBackFail);
        }
        //签到
        public static void ReqSign(bool isRepair)
        {
            if (!IsOpenTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                return;
            }
            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                // The server's Day value is used when present. Otherwise the absolute day is
                // rebuilt from the camp and the day within its turn: camp 3 on day 1 gives 1 + 2×2
                // = 5, and a repair sign gives 4, the previous day.
                int day = 0;//当前下标
                if (result != null && result.Data["Day"] != null)
                {
                    day = result.Data["Day"].AsInt();
                }
                else
                {
                    byte nCamp =  GetCampNew(out day);
                    day +=  (nCamp - 1) * OrdinaryCampDay;
                    //补签过，就减一
                    if (isRepair)
                    {
                        day--;
                    }
                }
                signList.Add(day);
                // The repair time drives isRepair, which grants extra attempts for the rest of
                // today; the local clock is used if the reply has no Time.
                if (isRepair)
                {
                    if (result != null && result.Data["Time"] != null)
                    {
                        _repairTime = TimeUtil.ToServerLocalDateTime(result.Data["Time"].AsLong());
                    }
                    else
                    {
                        _repairTime = TimeManager.GetServerLocalDateTime();
                    }
                    UIManager.ShowFloatTips(LangDefined.GetText("补签成功"), 1);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("签到成功"), 1);
                }
                DispatchSignBack(isRepair);
            };

            SocketConnection.SendAsyncDiscRetry("c4239", new SpTable("IsRepair", isRepair), onBack);
        }
        //祈请图腾
        public static void ReqPrayTotems(AncientWarsCampInfo info)
        {
            if (!IsOpenTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                return;
            }
            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                uint id = 0;
                if (result != null && result.Data["Id"] != null)
                {
                    id = result.Data["Id"].AsUint();
                    // A new totem id is added. Once the list reaches TotemsPointNum (5) entries,
                    // it starts over from empty. If it is shorter but the camp's experience has
                    // reached maxExp, it is also cleared and the id is reported as 0.
                    if (!info.totemList.Contains(id))
                    {
                        info.totemList.Add(id);
                        AncientWarsDefined.GetInstance().GetDeByType(info.camp, AncientWarsDefined.AncientWarsTotems);
                        if (TotemsPointNum <= info.totemList.Count)
                        {
                            //从头清空数据
                            info.totemList.Clear();
                        }
                        else if (info.totemsExp >= info.maxExp)
                        {
                            info.totemList.Clear();
                            id = 0;//即发奖了，也有可能凑不齐完整版
                        }
                    }
                    else if (info.totemsExp >= info.maxExp)
                    {
                        info.totemList.Clear();
                        id = 0;//即发奖了，也有可能凑不齐完整版
                    }
                }

                PropertyManager.ShowItemList("", (byte)1);
                DispatchPrayTotemsBack(info.camp, id);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4243", new SpTable("Camp", info.camp), onBack);
        }
        //寻访材料
        public static void ReqSeekMine(AncientWarsCampInfo info)
        {
            if (!IsOpenTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("本期洪荒天道已结束"), 1);
                return;
            }

            // Clearing mineList before sending lets callers see that no result has arrived yet for
            // this request.
            mineList = null;
            Action<SpRpcResult> onBack = delegate (SpRpcResult result)
            {
                mineList = PropertyManager.GetAllList();
                if (result != null && result.Data["Id"] != null)
                {
                    uint id = result.Data["Id"].AsUint();
                    // Counts how many times each material id has been found for this camp; a reply
                    // without Id updates mineList but raises no event.
                    if (info.getMineDict.ContainsKey(id))
                    {
                        info.getMineDict[id] += 1;
                    }
                    else
                    {
                        info.getMineDict[id] = 1;
                    }
                    DispatchSeekMineBack(info.camp, id);
                }
            };

            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4242", new SpTable("Camp", info.camp), onBack);
        }

        #region 数据方法
        /// <summary>
        /// 获取讨伐Boss信息
        /// </summary>
        /// <param name="camp"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static AncientWarsBossInfo GetBossInfo(byte camp, uint index)
        {
            return GetBossInfo(GetCampInfo(camp), index);
        }
        /// <summary>
        /// 获取讨伐Boss信息
        /// </summary>
        /// <param name="campInfo"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static AncientWarsBossInfo GetBossInfo(AncientWarsCampInfo campInfo, uint index)
        {
            AncientWarsBossInfo info = campInfo.bossList.Find(p => p.index == index);
            if (info == null)
            {
                info = new AncientWarsBossInfo();
                info.camp = campInfo.camp;
                info.index = index;
                campInfo.bossList.Add(info);
            }
            return info;
        }
        /// <summary>
        /// 获取阵营信息
        /// </summary>
        /// <param name="camp"></param>
        /// <returns></returns>
        public static AncientWarsCampInfo GetCampInfo(byte camp)
        {
            AncientWarsCampInfo info = infoList.Find(p => p.camp == camp);
            if (info == null)
            {
                info = new AncientWarsCampInfo();
                info.camp = camp;
                infoList.Add(info);
            }
            return info;
        }

        //是否已经签到
        public static bool isSignToday
        {
            // Uses GetDay, so today counts as signed when its day number is in signList; outside a
            // window GetDay is 0, so this is true only if a 0 entry was stored.
            get
            {
                int day = GetDay();
                if (signList.Contains(day))
                    return true;
                return false;
            }
        }
        //探索次数
        public static int GetLeftTimes()
        {
            int day = GetDay();
            int totalTimes = 0;
            if (signList.Contains(day))
                totalTimes += HotProjectDefined.ancientWarsFreeTimes;
            if (isRepair)
            {//当前是否补签过
                totalTimes += HotProjectDefined.ancientWarsFreeTimes;//当前领取次数
            }

            totalTimes += AwardManager.GetTimes(HotProjectDefined.ancientWarsBuyTimesCost);
            if (totalTimes <= fightTimes)
            {
                return 0;
            }
            return totalTimes - fightTimes;
        }
        #endregion


        /// <summary>
        /// Camp state shared by every lookup; ReqInitInfo clears and refills it, and GetCampInfo
        /// adds to it when a camp is missing.
        /// </summary>
        public static List<AncientWarsCampInfo> infoList = new List<AncientWarsCampInfo>();

        #region 数据更新派发
        /// <summary>
        /// Multicast events raised from the reply and push handlers; the Dispatch methods below
        /// invoke each one only when it has subscribers.
        /// </summary>
        public static System.Action OnInitBack;                 //初始化后派发
        /// <summary>
        /// Raised once per boss, when a push first gives it an MVP.
        /// </summary>
        public static System.Action<uint, uint> OnWinPush;      //打死一个怪或boss
        public static System.Action<uint, uint> OnHurtPush;     //HP与伤害或mvp更新了
        /// <summary>
        /// Raised when a damage push lists this role's id for a boss that was still alive.
        /// </summary>
        public static System.Action<uint, uint> OnMyInRank;     //自己在排行中
        public static System.Action<byte> OnTotemsPush;         //图腾推送

        public static System.Action OnTimeReset;                //时间刷新
        public static System.Action<bool> OnSignBack;           //签到返回
        public static System.Action OnLogListBack;              //讨伐记录返回
        public static System.Action<uint, uint> OnPrayTotemsBack;//图腾祈请返回
        public static System.Action<uint, uint> OnSeekMineBack; //寻访材料返回
        public static System.Action OnGetAwardBack;             //领取奖励返回
        /// <summary>
        /// Carries the damage as text so values above uint.MaxValue are not cut off.
        /// </summary>
        public static System.Action<uint, uint, string> OnFightBack; //战斗信息返回
        private static void DispatchInitBack()
        {
            if (OnInitBack != null)
            {
                OnInitBack();
            }
        }
        private static void DispatchWinPush(uint camp, uint index)
        {
            if (OnWinPush != null)
                OnWinPush(camp, index);
        }
        private static void DispatchHurtPush(uint camp, uint index)
        {
            if (OnHurtPush != null)
                OnHurtPush(camp, index);
        }

        private static void DispatchHurtRankPush(uint camp, uint index)
        {
            if (OnMyInRank != null)
                OnMyInRank(camp, index);
        }
        private static void DispatchTotemsPush(byte camp)
        {
            if (OnTotemsPush != null)
                OnTotemsPush(camp);
        }
        private static void DispatchTimeReset()
        {
            if (OnTimeReset != null)
                OnTimeReset();
        }

        private static void DispatchSignBack(bool isRepair)
        {
            if (OnSignBack != null)
                OnSignBack(isRepair);
        }
        private static void DispatchLogListBack()
        {
            if (OnLogListBack != null)
                OnLogListBack();
        }
        private static void DispatchPrayTotemsBack(uint camp, uint id)
        {
            if (OnPrayTotemsBack != null)
                OnPrayTotemsBack(camp, id);
        }
        private static void DispatchSeekMineBack(uint camp, uint id)
        {
            if (OnSeekMineBack != null)
                OnSeekMineBack(camp, id);
        }
        private static void DispatchGetAwardBack()
        {
            if (OnGetAwardBack != null)
                OnGetAwardBack();
        }
        private static void DispatchFightBack(uint camp, uint index, string hurt)
        {
            if (OnFightBack != null)
                OnFightBack(camp, index, hurt);
        }
        #endregion
    }
}
