/*
 * Holds per-user statistics, meaning progress notes and which entries to display in what order,
 * fetched by ReqInit and cached in datas by user id. After each reply the display settings are
 * rebuilt from the current time definition's entries, the saved order and the hidden ids, so each
 * listed entry gets either a slot index or -1. Edits to the current role's settings go through
 * command objects with Do and Rollback, which AddCommand applies at once and keeps in
 * settingCommandTemp. ReqSaveSetting then splits the settings into hidden and ordered id lists and
 * sends each with its own request. Listeners learn of replies through the static Action events.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Utils;
using Qingame.Utils;

namespace Dalnoro.App.PlayerLog
{
    public class PlayerLogType
    {
        /// <summary>
        ///     //建号
        /// </summary>
        public static uint CreateUserDay = 1;
    }

    /// <summary>
    /// Display slot of one entry; shown entries count from 0 in display order.
    /// </summary>
    public class PlayerLogShowSetting
    {
        /// <summary>
        /// defintion的id
        /// </summary>
        public uint defid;
        /// <summary>
        /// -1 表示不显示
        /// </summary>
        public int seletedIndex;
    }

    /// <summary>
    /// 玩家统计数据
    /// </summary>
    public class PlayerLogData
    {
        public uint userId;
        /// <summary>
        /// These lists stay null until a ReqInit reply with data fills them. ExchangeLog, SetToShow
        /// and ReqSaveSetting read showSetting directly and so need that reply first.
        /// </summary>
        public List<PlayerLogNote> notes = null;
        public List<PlayerLogShowSetting> showSetting = null;
        /// <summary>
        /// Server-local time at which the last reply was stored.
        /// </summary>
        public DateTime cachaTime;
        public List<uint> showSort = null;
        public List<uint> hideDef = null;
        public uint title;
        /// <summary>
        /// Null when notes has not been filled or holds no note of that type.
        /// </summary>
        public PlayerLogNote GetNote(uint type)
        {
            return notes?.Find(p => p.type == type);
        }
        public PlayerLogShowSetting GetShowSetting(uint defId)
        {
            return showSetting?.Find(p => p.defid == defId);
        }
    }

    /// <summary>
    /// 玩家活动统计数据
    /// </summary>
    public class PlayerLogNote
    {
        public uint type;
        public uint roldId;
        public long value;
    }

    public static class PlayerLogManager
    {
        /// <summary>
        /// Receives the user id whose reply was just handled.
        /// </summary>
        public static Action<uint> OnReqInit;//roldid

        public static Action OnReqGetAward;

        public static Action OnReqSettingShow;

        public static Action OnSettingTempChange;

        public static Dictionary<uint, PlayerLogData> datas = new Dictionary<uint, PlayerLogData>();

        /// <summary>
        /// Shown only to accounts created before the current period's startTime, so a created time
        /// at or after startTime hides it. Without a parsable CreatedTime only the Windows player
        /// shows it, and with no current time definition nothing shows.
        /// </summary>
        public static bool IsShow(Dictionary<string, string> hotPassDic)
        {
            PlayerLogTimeDefintion def = GetTimeDef();
            if (def == null)
            {
                return false;
            }
            if (hotPassDic.TryGetValue("CreatedTime", out string a) && long.TryParse(a, out long time))
            {
                DateTime dateTime = time.ToDateTime();

                if (def.startTime <= dateTime)
                {
                    return false;
                }
                return true;
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the command to the current role's data right away, so that data must already
        /// have showSetting from ReqInit; the command is also appended to settingCommandTemp.
        /// </summary>
        public static void AddCommand(PlayerLogSettingChange command)
        {
            settingCommandTemp.Add(command);
            command.Do(GetData(UserManager.roleId));
            OnSettingTempChange?.Invoke();

        }

        /// <summary>
        /// Drops all cached users and pending commands.
        /// </summary>
        public static void Clear()
        {
            datas.Clear();
            settingCommandTemp.Clear();
        }

        //首先获取活动时间信息
        public static PlayerLogTimeDefintion GetTimeDef()
        {
            return PlayerLogDefined.GetInstance().GetCurTimeDefintion();
        }

        //获取玩家的数据
        public static PlayerLogData GetData(uint userId)
        {
            // A miss creates and caches an empty record, so callers never get null but may get
            // null lists.
            if (datas.TryGetValue(userId, out PlayerLogData data))
            {
                return data;
            }
            else
            {
                data = new PlayerLogData();
                data.userId = userId;
                datas.Add(data.userId, data);
            }
            return data;
        }

        /// <summary>
        /// Rebuilds showSetting from scratch; it needs showSort and hideDef to be non-null, which
        /// ReqInit ensures before calling it.
        /// </summary>
        private static void NomalLizedSetting(PlayerLogData data)
        {
            PlayerLogTimeDefintion defTime = GetTimeDef();
            if (defTime != null)
            {
                List<PlayerLogDefintion> defs = PlayerLogDefined.GetInstance().GetDefintions(defTime.LogGroup); //获取日志信息
                data.showSetting = new List<PlayerLogShowSetting>();
                // Entries missing from the saved order are appended after it in definition order;
                // e.g. showSort [12, 10] with defs 10, 11 and 12 gives 10 slot 1, 11 slot 2 and 12
                // slot 0.
                int nextIndex = data.showSort.Count;
                foreach (PlayerLogDefintion def in defs) //遍历信息
                {
                    // An entry is listed when it has a note for its first type or is not marked
                    // isHide. Other entries get no setting at all, so commands and saving never
                    // see them.
                    PlayerLogShowSetting setting = new PlayerLogShowSetting();
                    //有去读列表的所有数据或者不隐藏
                    if (data.GetNote(def.type[0]) != null || !def.isHide)
                    {
                        setting.defid = def.id;
                        // A hidden id takes -1 even when it also appears in the saved order.
                        if (data.hideDef.Contains(setting.defid))
                        {
                            setting.seletedIndex = -1;
                        }
                        else
                        {
                            int index = data.showSort.FindIndex(p => p == setting.defid);
                            if (index == -1)
                            {
                                setting.seletedIndex = nextIndex;
                                nextIndex++;
                            }
                            else
                            {
                                setting.seletedIndex = index;
                            }
                        }
                        data.showSetting.Add(setting);
                    }
                }

                // After sorting, each shown entry's slot becomes its position in the sorted list,
                // so slots follow list positions rather than the saved values.
                data.showSetting.Sort(PlayerLogHelper.SortShowSetting);
                for (int i = 0; i < data.showSetting.Count; i++)
                {
                    if (data.showSetting[i].seletedIndex != -1)
                    {
                        data.showSetting[i].seletedIndex = i;
                    }
                }
            }
        }

        public static void DispatchReqInit(uint userId)
        {
            OnReqInit?.Invoke(userId);
        }

        public static void DisaptchReqGetAward()
        {
            OnReqGetAward?.Invoke();
        }
        public static void DisaptchReqSettingShow()
        {
            OnReqSettingShow?.Invoke();
        }
        //请求信息
        public static void ReqInit(uint userId)
        {

            // The reply refreshes the cached record in place, so fields the reply omits keep their
            // earlier values.
            Action<SpRpcResult> reqComplete = (spResult) =>
            {
                LogUtil.TransformNetMesage(spResult.Data, "");
                if (spResult.Data != null)
                {

                    PlayerLogData data = GetData(userId);
                    data.cachaTime = TimeManager.GetServerLocalDateTime();

                    PlayerLogTimeDefintion defTime = PlayerLogDefined.GetInstance().GetCurTimeDefintion();

                    // LogGroup is read without a null check, so a current time definition must
                    // exist when the reply arrives.
                    List<PlayerLogDefintion> defs = PlayerLogDefined.GetInstance().GetDefintions(defTime.LogGroup); //获取日志信息

                    // Elements without Type are skipped, and a missing Prog leaves value 0.
                    if ((spResult.Data["ProgList"]) != null)
                    {
                        data.notes = new List<PlayerLogNote>();
                        //遍历ProgList，进行数据的生成
                        foreach (SpObject sp in spResult.Data["ProgList"].ToSpObjectArray())
                        {
                            PlayerLogNote note = new PlayerLogNote();
                            if (sp["Type"] != null)
                            {
                                note.type = sp["Type"].AsUint();

                                if (sp["Prog"] != null)
                                {
                                    note.value = sp["Prog"].AsUint();
                                }
                                data.notes.Add(note);
                            }
                        }
                    }

                    if ((spResult.Data["CensusShowSort"]) != null)
                    {
                        uint[] arr = spResult.Data["CensusShowSort"].ToUintArray();
                        if (arr != null)
                        {
                            Debug.Log(arr);
                            data.showSort = new List<uint>();
                            data.showSort.AddRange(arr);
                        }
                    }

                    //增加showSort的默认数据
                    AddDefaultInfo(data, defs);
                    // Hidden ids come from the reply. When no hide list was ever received,
                    // AddDefaultHideSetting below fills it from the definitions not marked
                    // isDefaultShow.
                    if ((spResult.Data["CensusHide"]) != null)
                    {
                        uint[] arr = spResult.Data["CensusHide"].ToUintArray();
                        if (arr != null)
                        {
                            Debug.Log(arr);
                            data.hideDef = new List<uint>();
                            data.hideDef.AddRange(arr);
                        }
                    }

                    if (spResult.Data["CensusTitle"] != null)
                    {
                        data.title = spResult.Data["CensusTitle"].AsUint();
                    }
                    //当为nil时，我们默认他几个需要显示出来的
                    AddDefaultHideSetting(data, defs);
                    // Runs last because it needs showSort, hideDef and notes already updated.
                    NomalLizedSetting(data);

                }
                // Listeners are told even when the reply has no data.
                DispatchReqInit(userId);
            };
            SocketConnection.SendAsyncDiscRetry(
                "c4443", new SpTable("UserId", userId), reqComplete
            );
        }

        //命令类
        public abstract class PlayerLogSettingChange
        {
            /// <summary>
            /// Changes seletedIndex values in the given record; Rollback must undo one earlier Do
            /// on the same record.
            /// </summary>
            public abstract void Do(PlayerLogData data);

            public abstract void Rollback(PlayerLogData data);
        }

        /// <summary>
        /// Swaps the slots of two entries; both ids must be listed in showSetting.
        /// </summary>
        public class ExchangeLog : PlayerLogSettingChange
        {
            public uint id;
            public uint id2;

            public override void Do(PlayerLogData data)
            {
                PlayerLogShowSetting setting1 = data.showSetting.Find(p => p.defid == id);
                PlayerLogShowSetting setting2 = data.showSetting.Find(p => p.defid == id2);

                int index = setting1.seletedIndex;
                setting1.seletedIndex = setting2.seletedIndex;
                setting2.seletedIndex = index;
            }

            /// <summary>
            /// A swap undoes itself, so Rollback repeats Do.
            /// </summary>
            public override void Rollback(PlayerLogData data)
            {
                Do(data);
            }
        }

        /// <summary>
        /// Shows (value true) or hides (value false) one listed entry, remembering the slot it had
        /// so that Rollback can restore it.
        /// </summary>
        public class SetToShow : PlayerLogSettingChange
        {
            public uint id;
            public bool value;
            int beforeSelectIndex;
            int afterSelectIndex;
            public override void Do(PlayerLogData data)
            {
                if (value)
                {
                    PlayerLogShowSetting setting = data.GetShowSetting(id);
                    if (setting.seletedIndex >= 0)
                    {
                        Debug.LogError("已经设置成显示" + id);
                        return;
                    }
                    else
                    {
                        // Takes the lowest slot from 0 that no entry holds; e.g. with slots 0, 1
                        // and 3 taken the entry gets 2. Since this entry is hidden, at most Count
                        // - 1 slots are taken, so a free one is always found in range.
                        for (int i = 0; i < data.showSetting.Count; i++)
                        {
                            if (data.showSetting.Find(p => p.seletedIndex == i) == null)
                            {
                                beforeSelectIndex = setting.seletedIndex;
                                //没有位置占用
                                setting.seletedIndex = i;
                                afterSelectIndex = setting.seletedIndex;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    PlayerLogShowSetting setting = data.GetShowSetting(id);
                    if (setting.seletedIndex >= 0)
                    {
                        // Hiding closes the gap: A 0, B 1, C 2 with B hidden leaves A 0, C 1.
                        beforeSelectIndex = setting.seletedIndex;
                        setting.seletedIndex = -1;
                        //把大于该的都向左挪动
                        for (int i = 0; i < data.showSetting.Count; i++)
                        {
                            if (data.showSetting[i].seletedIndex > beforeSelectIndex)
                            {
                                data.showSetting[i].seletedIndex--;
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("没有设置成显示" + id);
                    }
                }
            }

            /// <summary>
            /// Undoes Do. A show returns the entry to its remembered slot. A hide first shifts
            /// slots at or above the old one up by one, so C 1 goes back to 2 and B retakes 1.
            /// </summary>
            public override void Rollback(PlayerLogData data)
            {
                if (value)
                {
                    PlayerLogShowSetting setting = data.GetShowSetting(id);
                    setting.seletedIndex = beforeSelectIndex;
                }
                else
                {
                    PlayerLogShowSetting setting = data.GetShowSetting(id);
                    for (int i = 0; i < data.showSetting.Count; i++)
                    {
                        if (data.showSetting[i].seletedIndex >= beforeSelectIndex)
                        {
                            data.showSetting[i].seletedIndex++;
                        }
                    }
                    setting.seletedIndex = beforeSelectIndex;
                }
            }

        }

        /// <summary>
        /// Commands applied by AddCommand, in order; only Clear empties it here.
        /// </summary>
        public static List<PlayerLogSettingChange> settingCommandTemp = new List<PlayerLogSettingChange>();

        /// <summary>
        /// 默认数据
        /// </summary>
        private static void AddDefaultHideSetting(PlayerLogData data, List<PlayerLogDefintion> defs)
        {
            // Defaults apply only when no hide list is held yet, so a list from a reply is kept as
            // it is.
            if (data.hideDef == null)
            {
                data.hideDef = new List<uint>();
                foreach (var def in defs)
                {
                    if (!def.isDefaultShow)
                    {
                        data.hideDef.Add(def.id);
                    }
                }
            }
        }


        /// <summary>
        /// 默认数据
        /// </summary>
        private static void AddDefaultInfo(PlayerLogData data, List<PlayerLogDefintion> defs)
        {
            // Ensures showSort is non-null for NomalLizedSetting; an empty list means every listed
            // entry is placed in definition order.
            if (data.showSort == null)
            {
                data.showSort = new List<uint>();
            }
        }

        /// <summary>
        /// The reply body is not read; it only raises OnReqGetAward.
        /// </summary>
        public static void GetAward()
        {
            Action<SpRpcResult> reqComplete = (spResult) =>
            {
                DisaptchReqGetAward();//由于服务器不发推送，设置普通的协议
            };
            SocketConnection.SendAsyncDiscRetry(
                "c4444", null, reqComplete
            );
        }

        
        /// <summary>
        /// Works on the current role's record and needs showSetting from ReqInit. After sorting,
        /// shown ids go to the order list in sorted order and ids with slot -1 go to the hidden
        /// list.
        /// </summary>
        public static void ReqSaveSetting()
        {
            PlayerLogData data = GetData(UserManager.roleId);
            data.showSetting.Sort(PlayerLogHelper.SortShowSetting);
            List<uint> sortList = new List<uint>();
            List<uint> hideList = new List<uint>();
            for (int i = 0; i < data.showSetting.Count; i++)
            {
                PlayerLogShowSetting setting = data.showSetting[i];
                if (setting.seletedIndex == -1)
                {
                    hideList.Add(setting.defid);
                }
                else
                {
                    sortList.Add(setting.defid);//排序表
                }
            }
            // Sends two separate c4445 requests, Type 1 for hidden ids and Type 2 for the order.
            // Each reply raises OnReqSettingShow, so listeners may hear it twice, and
            // settingCommandTemp is left as it is.
            ReqHide(hideList);
            ReqSort(sortList);
        }


        //id的列表值
        public static void ReqHide(List<uint> hideType)
        {
            Action<SpRpcResult> reqComplete = (spResult) =>
            {
                DisaptchReqSettingShow();//由于服务器不发推送，设置普通的协议
            };
            SocketConnection.SendDiscRetry("c4445", new SpTable("Type", 1, "Ids", new SpList<uint>(hideType)), reqComplete);
        }
        //id的列表值
        public static void ReqSort(List<uint> sortType)
        {
            Action<SpRpcResult> reqComplete = (spResult) =>
            {
                DisaptchReqSettingShow();//由于服务器不发推送，设置普通的协议
            };
            SocketConnection.SendDiscRetry("c4445", new SpTable("Type", 2, "Ids", new SpList<uint>(sortType)), reqComplete);
        }

    }
}
