/*
 * Adds to fight log decoding by keeping per-fight player details and setting the win flag. For
 * record type 33, SetDefault records a non-robot player's fight power parsed from table field "g",
 * and user details from the proto data or the table. It stores these in a FightLogInfoEx found or
 * created through GetEx. SetFightResult compares the winner id with the user of a fight unit to
 * set isWin. GetEx keeps a short shared list of these extras, matched to each log by reference.
 */
namespace Dalnoro.Hotfix
{
    using App;
    using App.Fight;
    using Enums;
    using Qingame.Sproto;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using wxb;

    /// <summary>
    /// 战斗解码：记录玩家战力和信息，并设置战斗结果
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(FightBaseDecode))]
    class HotFightBaseDecode
    {
        public static int fightWayType = 0;
        public static string gameplayName;
        static int MaxNum = 10;

        [ReplaceFunction]
        static void SetDefault(FightBaseDecode source, SpObject data, Hashtable table, byte type, FightLogInfo logInfo)
        {
            // Only type 33 is handled. Any exception inside is swallowed, so a malformed record
            // simply adds nothing.
            try
            {
                switch (type)
                {
                    case 33:
                        uint userId = 0;
                        if (table != null)
                        {
                            if (table["b"] != null)
                            {
                                userId = Convert.ToUInt32(table["b"]);
                            }
                        }
                        // Fight power is recorded only for a nonzero id that is not a robot, and
                        // it defaults to 0 when "g" is absent.
                        if (!ProjectSetting.IsRobot(userId) && userId != 0)
                        {
                            int fightPower = 0;
                            if (table != null)
                            {
                                if (table["g"] != null)
                                {
                                    fightPower = GetFightPower(Convert.ToString(table["g"]));
                                }
                            }
                            HotfixVcrManager.AddFightPower(logInfo, userId, fightPower);
                        }
                        //添加用户信息
                        FightLogInfoUserInfo userInfo = new FightLogInfoUserInfo();
                        // Proto data takes precedence over the table for user details. A zero
                        // fight type and an empty name are left unset.
                        if (data != null)
                        {
                            if (data["b"] != null)
                            {
                                userInfo.userId = data["b"].AsUint();
                            }
                            if (data["c"] != null)
                            {
                                int serverFightType = data["c"].AsInt();
                                if (serverFightType != 0) userInfo.serverFightType = serverFightType;
                            }
                            if (data["h"] != null)
                            {
                                string serverName = data["h"].AsString();
                                if (!string.IsNullOrEmpty(serverName)) userInfo.userName = serverName;
                            }
                        }
                        else if (table != null)
                        {
                            if (table["b"] != null)
                            {
                                userInfo.userId = Convert.ToUInt32(table["b"]);
                            }
                            if (table["c"] != null)
                            {
                                int serverFightType = System.Convert.ToInt32(table["c"]);
                                if (serverFightType != 0) userInfo.serverFightType = serverFightType;
                            }
                            if (table["h"] != null)
                            {
                                string serverName = Convert.ToString(table["h"]);
                                if (!string.IsNullOrEmpty(serverName)) userInfo.userName = serverName;
                            }
                        }
                        // A user with id 0 is not stored. Otherwise the entry replaces any earlier
                        // one for the same id in that log's extra data.
                        if (userInfo.userId != 0)
                        {
                            FightLogInfoEx ex = GetEx(logInfo, true);
                            ex.dict[userInfo.userId] = userInfo;
                        }
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// 获取混沌战玩家战力
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        static int GetFightPower(string str)
        {
            int result = 0;
            try
            {
                // Reads the digits that follow the key and one separator character. For
                // "{FightPower:1234,Lv:5}", numStart is 12 and the comma is at 16, which gives
                // 1234.
                int len = "FightPower".Length;
                int keyIndex = str.IndexOf("FightPower");
                int numStart = keyIndex < 0 ? -1 : keyIndex + len + 1;
                int numEnd = str.IndexOf(",", Math.Max(numStart, 0));
                int endBracketIndex = str.IndexOf("}", Math.Max(numStart, 0));
                // The number ends at the first comma or closing brace after it, whichever comes
                // first, so "{FightPower:88}" gives 88.
                if (numEnd < 0) numEnd = endBracketIndex;
                else if (endBracketIndex >= 0 && endBracketIndex < numEnd) numEnd = endBracketIndex;     // 避免后端字符串末尾自带换行回车等
                // A missing key or a missing end returns 0, and text that is not a number also
                // returns 0 through the catch.
                if (numStart >= 0 && numEnd >= 0 && numEnd > numStart)
                {
                    result = Convert.ToInt32(str.Substring(numStart, numEnd - numStart));
                    Debug.LogWarning("HotFightBaseDecode GetFightPower:" + result);
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// 根据胜方玩家Id判断己方是否胜利
        /// </summary>
        /// <param name="source"></param>
        /// <param name="data"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        [ReplaceFunction]
        static bool SetFightResult(FightBaseDecode source, SpObject data, Hashtable table, FightLogInfo logInfo)
        {
            uint passId = 0;
            if (data != null && data["b"] != null)
            {
                passId = data["b"].AsUint();
            }
            else if (table != null && table["b"] != null)
            {
                passId = Convert.ToUInt32(table["b"]);
            }
            // When the own side's unit has hero info, the win means that unit's user is the
            // winner. Otherwise the win means the enemy unit's user is not the winner. With
            // neither, isWin is left as it was.
            FightUnitInfo unitInfo = logInfo.fightUnitList.Find(p => p.isMember);
            if (unitInfo != null && unitInfo.heroInfo != null)
            {
                logInfo.isWin = unitInfo.heroInfo.userId == passId;
            }
            else
            {
                FightUnitInfo enemyUnitInfo = logInfo.fightUnitList.Find(p => !p.isMember);
                if (enemyUnitInfo != null && enemyUnitInfo.heroInfo != null)
                {
                    logInfo.isWin = enemyUnitInfo.heroInfo.userId != passId;
                }
            }
            if (!logInfo.serverFightOver)
            {
                logInfo.serverFightOver = true;
            }
            // Always returns false after setting serverFightOver.
            return false;
        }

        public static List<FightLogInfoEx> logInfoExList = new List<FightLogInfoEx>();

        public static FightLogInfoEx GetEx(FightLogInfo fightLog, bool isAdd = false)
        {
            // Matches by reference and takes the newest entry if there are duplicates. Without
            // isAdd, an unknown log returns null.
            FightLogInfoEx info = logInfoExList.FindLast(p => p.fightLog == fightLog);
            if (info != null)
            {
                return info;
            }
            else
            {
                if (isAdd)
                {
                    // The oldest entry is dropped only when the count already exceeds MaxNum, so
                    // the list holds at most 11 entries.
                    if (logInfoExList.Count > MaxNum)
                    {
                        logInfoExList.RemoveAt(0);
                    }
                    info = new FightLogInfoEx();
                    info.fightLog = fightLog;
                    logInfoExList.Add(info);
                    return info;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Extra data kept beside a FightLogInfo, with user details keyed by user id in dict.
    /// </summary>
    public class FightLogInfoEx
    {
        public FightLogInfo fightLog;
        public int fightType;
        public Dictionary<uint, FightLogInfoUserInfo> dict = new Dictionary<uint, FightLogInfoUserInfo>();
    }
}
