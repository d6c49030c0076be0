/*
 * Keeps the state of a hero summon activity for each activity: the chosen hope hero sub id, total
 * and used draws, item-paid draws, and the last item and free draw times. ActivityHeroCallHandler
 * stores one HeroCallData per id in dic. It creates entries on Initialize, InitJson or
 * JoinActivity and always points info at the latest ActivityInfo. InitJson fills the data through
 * SetValue, while JoinActivity applies a hero choice (param 1) or a draw result (param 2).
 * HeroCallData turns its first child definition into derived values: whether a free draw is ready,
 * draws left before the guarantee, and item draws left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityHeroCallHandler : BaseActivityHandler
    {
        /// <summary>
        /// Keyed by activity id; read through GetDataById.
        /// </summary>
        public Dictionary<uint, HeroCallData> dic = new Dictionary<uint, HeroCallData>();

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            var data = GetDataById(activityInfo.id);
            if (data == null)
            {
                data = new HeroCallData();
                dic[activityInfo.id] = data;
            }

            data.info = activityInfo;
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            var data = GetDataById(info.id);
            if (data == null)
            {
                data = new HeroCallData();
                dic[info.id] = data;
            }

            // info is set before parsing because the subId setter and GetFirstDef read it.
            data.info = info;

            if (!string.IsNullOrEmpty(json))
            {
                Hashtable table = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
                if (table != null)
                {
                    data.SetValue(table);
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList,
            int paramResult1, bool flag, object inside)
        {
            if (param != null)
            {
                var data = GetDataById(info.id);
                if (data == null)
                {
                    data = new HeroCallData();
                    dic[info.id] = data;
                }
                data.info = info;
                // Param 1 means a hope hero sub id was chosen; setting subId also loads that sub
                // id's award definition.
                if (param == 1)
                {
                    data.subId = subId;
                }
                else if (param == 2)
                {
                    if (param2 != null)
                    {
                        // param2 is the number of draws. For example, 10 adds 10 to both allTimes
                        // and usetimes and sets durtimes to 1, while a single draw sets it to 0.1.
                        int times = Convert.ToInt32(param2);
                        data.allTimes += times;
                        data.usetimes += times;
                        data.durtimes = times == 1 ? 0.1f : 1;
                        data.iscan = true;
                        // Draws with sub id 3 are added to useItemTimes, which limitItemTimes
                        // subtracts from exCostlimit.
                        if (subId == 3) data.useItemTimes += (uint)times;
                    }

                    if (subId == 1)
                    {
                        // Sub id 1 stamps lastFreeTime with the server time, which isFree measures
                        // against.
                        data.lastFreeTime = TimeManager.GetServerLocalDateTime();
                    }

                    if (joinResultList != null && joinResultList.Count > 0)
                    {
                        // When results exist, isHeroClear recounts usetimes from the position of
                        // the chosen hero.
                        data.isHeroClear(joinResultList);
                    }
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            if (obj.Data["Json"] != null)
            {
                InitJson(info, obj.Data["Json"].AsString());
            }

            if (obj.Data["GotJson"] != null)
            {
                // GotJson is handled by InitGotJson, so the state read from Json is kept.
                InitGotJson(info, obj.Data["GotJson"].AsString());
            }
        }

        public override void OnLoginOut()
        {
            dic.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            dic.Clear();
        }

        /// <summary>
        /// Returns null when the id is absent; the handler's callers create entries themselves.
        /// </summary>
        public HeroCallData GetDataById(uint id)
        {
            if (dic.ContainsKey(id))
            {
                return dic[id];
            }

            return null;
        }
    }

    /// <summary>
    /// The derived getters need info set first. GetFirstDef caches the first child definition on
    /// its first successful read, and later reads return the cached one.
    /// </summary>
    public class HeroCallData
    {
        public ActivityInfo info;
        public DateTime lastExTime { get; private set; }
        public DateTime lastFreeTime { get; set; }
        public int allTimes { get; set; } //总抽卡次数
        public int usetimes { get; set; } //使用次数
        public uint useItemTimes { get; set; }
        public bool iscan = false; //是否已经请求过该信息

        AwardInfoDefinition _awardInfo;
        uint _subId;

        /// <summary>
        /// A nonzero value looks up its group definition and keeps that definition's award. Setting
        /// 0, or a lookup with no award, leaves the previous _awardInfo in place.
        /// </summary>
        public uint subId
        {
            get { return _subId; }
            set
            {
                _subId = value;
                if (_subId != 0)
                {
                    ActivityGhostGachaGroupDefintion def =
                        Defined.Hotfix.HotfixActivityDefined.GetListByGroupListDefintion(info.id, _subId);
                    if (def != null)
                    {
                        if (def.awardDef != null)
                        {
                            _awardInfo = def.awardDef;
                        }
                    }
                }
            }
        }

        ActivityGhostGachaDefintion _def;

        /// <summary>
        /// Missing keys set fields to zero or DateTime.MinValue, so each call replaces the whole
        /// state.
        /// </summary>
        public void SetValue(Hashtable table)
        {
            if (table == null)
            {
                return;
            }

            subId = table["h"] != null ? Convert.ToUInt32(table["h"]) : 0; //已保底英雄
            lastExTime = table["lt"] != null
                ? TimeUtil.ToServerLocalDateTime(Convert.ToInt64(table["lt"]))
                : DateTime.MinValue;
            lastFreeTime = table["ft"] != null
                ? TimeUtil.ToServerLocalDateTime(Convert.ToInt64(table["ft"]))
                : DateTime.MinValue;
            allTimes = table["m"] != null ? Convert.ToInt32(table["m"]) : 0; //总次数
            if (table["n"] != null)
                usetimes = Convert.ToInt32(table["n"]);
            else
                usetimes = 0; //使用次数
            useItemTimes = table["d"] != null ? Convert.ToUInt32(table["d"]) : 0;

            //后端是每周重置 这边在做一下每日重置功能
            if (GetFirstDef != null && GetFirstDef.exCostLimitType == 0)
            {
                DateTime now = TimeManager.GetServerLocalDateTime();

                // When exCostLimitType is 0, item draws are counted per calendar day: if
                // lastExTime is not on today's server date, useItemTimes is zeroed. For example, 3
                // item draws stamped yesterday at 23:00 read as 0 today, and a MinValue stamp
                // always zeroes.
                if (now.Year != lastExTime.Year || now.Month != lastExTime.Month || now.Day != lastExTime.Day)
                {
                    useItemTimes = 0;
                }
            }
        }

        /// <summary>
        /// Free when freeTimes is 0 or less, or when at least freeTimes seconds have passed since
        /// lastFreeTime. With freeTimes 86400 and a free draw 20 hours ago, this gives false. The
        /// interval check reads _def, which the GetFirstDef call above has filled.
        /// </summary>
        public bool isFree
        {
            get
            {
                if (GetFirstDef == null)
                {
                    return false;
                }

                if (GetFirstDef.freeTimes <= 0.0f)
                {
                    return true;
                }

                if ((TimeManager.GetServerLocalDateTime() - lastFreeTime).TotalSeconds >= _def.freeTimes)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The subId parameter hides the property of the same name. Returns the limit of the
        /// matching entry in the first definition's hopeGroup, or 0.
        /// </summary>
        public int GetAllTimes(uint subId)
        {
            if (info == null)
            {
                return 0;
            }

            if (GetFirstDef == null)
            {
                return 0;
            }

            ActivityGhostGachaGroupDefintion a =
                Defined.Hotfix.HotfixActivityDefined.GetDefBySubId(info.id, GetFirstDef.hopeGroup, subId);
            if (a != null)
            {
                return a.limit;
            }

            return 0;
        }

        /// <summary>
        /// Draws left before the guarantee: limit minus usetimes, floored at 1. For example, limit
        /// 50 and usetimes 48 give 2, while 50 or more used gives 1.
        /// </summary>
        public int limitTimes
        {
            get
            {
                var result = GetAllTimes(subId) - usetimes;
                if (result <= 0)
                {
                    return 1;
                }

                return result;
            }
        }

        /// <summary>
        /// exCostlimit minus useItemTimes, clamped at 0; for example, a limit of 5 with 2 used
        /// gives 3.
        /// </summary>
        public int limitItemTimes
        {
            get
            {
                if (GetFirstDef == null)
                {
                    return 0;
                }

                int times = (int)(GetFirstDef.exCostlimit - useItemTimes);
                if (times < 0)
                {
                    times = 0;
                }

                return times;
            }
        }


        public ActivityGhostGachaDefintion GetFirstDef
        {
            get
            {
                if (_def == null)
                {
                    if (info == null || info.definition == null || info.definition.childList == null || info.definition.childList.Count <= 0)
                    {
                        return null;
                    }

                    _def = info.definition.childList[0] as ActivityGhostGachaDefintion;
                }

                return _def;
            }
        }

        public float durtimes = 0.2f; //预留下载时间

        /// <summary>
        /// Clears only usetimes; the other counters stay.
        /// </summary>
        public void Reset()
        {
            usetimes = 0;
        }

        /// <summary>
        /// Walks the results from last to first, counting the draws made after the most recent
        /// chosen hero, and stores that count in usetimes. For example, ids [5,9,7,9,3,4] with
        /// subId 9 give 2. If the chosen hero is absent, usetimes keeps what JoinActivity added.
        /// </summary>
        public void isHeroClear(List<uint> ids)
        {
            if (info == null || GetFirstDef == null)
            {
                return;
            }

            int t = 0;
            for (int i = ids.Count - 1; i >= 0; i--)
            {
                if (ids[i] != subId)
                {
                    t++;
                }
                else
                {
                    usetimes = t;
                    return;
                }
            }
        }
    }
}
