/*
 * Keeps, for each activity id, the guaranteed hero the player picked and how many free and paid
 * hero changes were used. It also answers whether that pick may be changed or is locked. InitJson
 * loads this state from server JSON, and JoinActivity applies a new pick, counting a change when a
 * hero was already picked. IsCanChange and IsLock compare the first child definition's changeNum,
 * changeTab and change limits with activityInfo.step. AutomaticSelect picks the only hero of a
 * definition, then waits for the join event before starting a SelectOne gacha request with the
 * stored count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Gacha;

namespace Dalnoro.App.Activity
{
    /// <summary>
    /// Selection state for one activity, created with zeros by GetGuarantInfo.
    /// </summary>
    public class ActivityGuarantInfo
    {
        public uint id = 0;
        /// <summary>
        /// A value of 0 means no hero is picked yet.
        /// </summary>
        public uint heroId = 0;
        public bool isReset = false; //是否已经重置过
        public int changTimes = 0; //免费换 
        public int costChangeTimes = 0; //花费换
    }

    public class ActivityGuaranteeHandler : BaseActivityHandler
    {
        /// <summary>
        /// Keyed by activity id.
        /// </summary>
        Dictionary<uint, ActivityGuarantInfo> _dict = new Dictionary<uint, ActivityGuarantInfo>();
        /// <summary>
        /// Definition being picked automatically; read together with _times by OnJoinActivityEvent.
        /// </summary>
        private ActivityGuaranteeDefintion _automaticDef; //自动选择
        /// <summary>
        /// Gacha count passed on once the automatic pick's join arrives. A value of 0 keeps the
        /// follow-up request from being sent.
        /// </summary>
        private int _times = 0;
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
        }

        /// <summary>
        /// Returns the first Guarantee-type activity whose first child has a non-empty heroList, or
        /// null when there is none.
        /// </summary>
        public ActivityInfo GetActivityInfo()
        {
            var activitys = ActivityManager.GetActivityListByType(Enums.HotfixActivityType.Guarantee, true);
            for (int i = 0; i < activitys.Count; i++)
            {
                //有保底英雄数据
                var info = activitys[i];
                if (info.definition.childList.Count > 0)
                {
                    var childDef = info.definition.childList[0] as ActivityGuaranteeDefintion;

                    if (childDef != null && childDef.heroList != null && childDef.heroList.Length > 0)
                    {
                        return info;
                    }
                }
            }

            return null;
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            // Decoded before info is checked. If the json is not an object, table is null and
            // nothing changes. Keys that are missing keep their earlier values.
            var table = Qingame.Utils.JsonUtil.jsonDecode(json) as Hashtable;
            if (table != null && info != null)
            {
                var guarantInfo = GetGuarantInfo(info.id);
                if (table["id"] != null)
                {
                    //选择的英雄id
                    guarantInfo.heroId = Convert.ToUInt32(table["id"]);
                }
                if (table["dd"] != null)
                {
                    //是否重置过
                    guarantInfo.isReset = Convert.ToByte(table["dd"]) == 1;
                }
                if (table["fs"] != null)
                {
                    //当前副本使用的换英雄 次数
                    guarantInfo.changTimes = Convert.ToInt32(table["fs"]);
                }
                if (table["cs"] != null)
                {
                    //当前副本使用的 换 英雄次数
                    guarantInfo.costChangeTimes = Convert.ToInt32(table["cs"]);
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (info != null && info.definition != null && info.definition.childList.Count > 0)
            {
                if (!object.Equals(param, null) && param != null)
                {
                    // A null param makes no pick.
                    var guarantInfo = GetGuarantInfo(info.id);

                    // Counters only grow when an existing pick is replaced, and free changes are
                    // used before paid ones. With freeChangeLimit 1, the first replacement makes
                    // changTimes 1 and the next makes costChangeTimes 1.
                    if (guarantInfo.heroId != 0) //已选择英雄
                    {
                        var childDef = info.definition.childList[0] as ActivityGuaranteeDefintion;

                        if (guarantInfo.changTimes >= childDef.freeChangeLimit)
                        {
                            guarantInfo.costChangeTimes++;
                        }
                        else
                        {
                            guarantInfo.changTimes++;
                        }
                    }

                    guarantInfo.heroId = (uint) param;
                }
            }
        }

        /// <summary>
        /// 等于限定英雄 可以自动选择 发起召唤十连
        /// </summary>
        /// <param name="def"></param>
        /// <param name="times"></param>
        public void AutomaticSelect(ActivityGuaranteeDefintion def, int times)
        {
            // Unsubscribes first so that repeated calls leave at most one subscription.
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            // Only a definition with exactly one hero is picked automatically; otherwise nothing
            // is requested and the handler stays unsubscribed.
            if (def != null && def.heroList != null && def.heroList.Length == 1)
            {
                _automaticDef = def;
                _times = times;
                ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
                ActivityManager.ReqJoinActivity(_automaticDef.id, _automaticDef.subId,
                    (int?) _automaticDef.heroList[0]);
            }
        }

        private void OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {
            // Reacts only to the join result of the stored activity, and unsubscribes before the
            // gacha request so that request is sent once. Joins of other activities, or a _times
            // of 0, leave the subscription in place.
            if (_automaticDef != null && _automaticDef.id == id && _times != 0)
            {
                ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
                HotGachaManager.HotfixRequestApproachHero((int) GachaType.SelectOne, _times);
            }
        }

        /// <summary>
        /// Never returns null; a miss creates and stores a zeroed entry.
        /// </summary>
        public ActivityGuarantInfo GetGuarantInfo(uint id)
        {
            ActivityGuarantInfo info = null;
            if (!_dict.TryGetValue(id, out info))
            {
                info = new ActivityGuarantInfo();
                info.id = id;
                _dict[id] = info;
            }
            return info;
        }

        /// <summary>
        /// IsCanChange 用来判断是否可以换英雄  addTimes:召唤十连次数
        /// </summary>
        /// <param name="activityInfo"></param>
        /// <param name="addTimes"></param>
        /// <returns></returns>
        public bool IsCanChange(ActivityInfo activityInfo, int addTimes = 0)
        {
            if (activityInfo == null || activityInfo.definition == null || activityInfo.definition.childList.Count <= 0)
            {
                return false;
            }
            var childDef = activityInfo.definition.childList[0] as ActivityGuaranteeDefintion;
            if (childDef == null)
            {
                return false;
            }
            var info = GetGuarantInfo(activityInfo.id);
            if (info.heroId == 0) return true;
            //周期内只可选择一次  选择后不可更改
            if (childDef.changeNum == 0)
            {
                return false;
            }
            else
            {
                //免费转换次数用完了 花费次数用完了,返回false
                if (info.changTimes >= childDef.freeChangeLimit && info.costChangeTimes >= childDef.costChangeLimit)
                {
                    return false;
                }

                //当前已经重置过一次了，返回false
                if (childDef.changeTab == 0 && info.isReset)
                {
                    return false;
                }

                //请求10次召唤 全新还是一样的（反正后面都要重置为全新的）
                return activityInfo.step + addTimes <= childDef.changeNum;
            }
        }

        /// <summary>
        /// 用来判断是否可以选择
        /// </summary>
        /// <param name="activityInfo"></param>
        /// <returns></returns>
        public bool IsLock(ActivityInfo activityInfo)
        {
            if (activityInfo == null || activityInfo.definition == null || activityInfo.definition.childList.Count <= 0)
            {
                return true;
            }
            var childDef = activityInfo.definition.childList[0] as ActivityGuaranteeDefintion;
            if (childDef == null)
            {
                return true;
            }
            var info = GetGuarantInfo(activityInfo.id);
            //当前还没有选择
            if (info.heroId == 0) return false;
            //周期内只可选择一次  选择后不可更改
            if (childDef.changeNum == 0)
            {
                return true;
            }

            //当前已经重置过一次了（时间到了或者玩家重开了10连），锁住
            if (childDef.changeTab == 0 && info.isReset)
            {
                return true;
            }
            //召唤当数目大于   changeNum改变次数 则锁住
            return activityInfo.step > childDef.changeNum;
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            
        }

        /// <summary>
        /// Also drops the automatic-pick subscription and its state, unlike Reset, which clears
        /// only the selection entries.
        /// </summary>
        public override void OnLoginOut()
        {
            _dict.Clear();
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            _automaticDef = null;
            _times = 0;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            _dict.Clear();
        }
    }
}
