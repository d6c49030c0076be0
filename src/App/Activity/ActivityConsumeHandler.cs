/*
 * Tracks a consumption rebate activity, with one ActivityConsumeInfo per activity id that links
 * the ActivityInfo to its first child definition and an optional server ratio. Server pushes set
 * the activity step and the ratio. Item count changes of zero or less for the consumed item move
 * that step and raise OnStepChange. ActivityConsumeInfo turns today's cost into tomorrow's rebate
 * from a base ratio, a bonus per spending threshold and their caps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Account;
using Dalnoro.App.Property;
using Dalnoro.App.Report;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityConsumeHandler : BaseActivityHandler
    {
        private Dictionary<uint, ActivityConsumeInfo> _dict = new Dictionary<uint, ActivityConsumeInfo>();
        public System.Action OnStepChange;

        #region Public Func
        /// <summary>
        /// Creates the entry on first use. When the activity has no child definitions, def stays
        /// null, so GetRatio returns 0 and consumeItemId is 0.
        /// </summary>
        public ActivityConsumeInfo GetInfo(ActivityInfo activityInfo)
        {
            ActivityConsumeInfo info;
            if (!_dict.TryGetValue(activityInfo.id, out info))
            {
                info = new ActivityConsumeInfo();
                info.info = activityInfo;
                _dict[activityInfo.id] = info;
                if (activityInfo.definition.childList.Count > 0)
                {
                    info.def = activityInfo.definition.childList[0] as ActivityConsumeDefinition;
                }
            }
            return info;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        public override void InitJson(ActivityInfo info, string json)
        {
            // A null info or an empty json is ignored. The stored ratio changes only when the
            // payload carries a "ratio" key.
            if (info != null && !string.IsNullOrEmpty(json))
            {
                Hashtable result = JsonUtil.jsonDecode(json) as Hashtable;
                //没有值或值不可以解析就不执行后面代码了
                if (result == null)
                    return;

                var consume = GetInfo(info);
                if (result["ratio"] != null)
                {
                    consume.ratio = (float)Convert.ToDouble(result["ratio"]);
                }
            }
        }


        public override void Initialize(ActivityInfo activityInfo)
        {
            // Removing before adding keeps one subscription even if Initialize runs once per
            // activity.
            ItemManager.OnCountChange -= OnCountChange;
            ItemManager.OnCountChange += OnCountChange;
        }

        /// <summary>
        /// Only changes of zero or less are counted. Subtracting a negative num raises the step, so
        /// num -5 adds 5. Entries without a definition report item id 0 and match only that id.
        /// </summary>
        void OnCountChange(uint id, long num)
        {
            if(num <= 0)
            {
                bool hasChange = false;
                foreach (var item in _dict)
                {
                    ActivityConsumeInfo info= item.Value;
                    if(info.consumeItemId == id && info.info != null)
                    {
                        info.info.step -= num;
                        hasChange = true;
                    }
                }
                if (hasChange)
                {
                    DispatchStepChange();
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            if (info != null)
            {
                if (obj.Data["Step"] != null)
                {
                    // The step is updated before any JSON is parsed, and both fields are optional.
                    info.step = obj.Data["Step"].AsLong();
                }
                if (obj.Data["Json"] != null)
                {
                    InitJson(info, obj.Data["Json"].AsString());
                }
            }
        }

        public override void OnLoginOut()
        {
            ItemManager.OnCountChange -= OnCountChange;
            _dict.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }

        /// <summary>
        /// Clears the data but keeps the OnCountChange subscription, which only OnLoginOut removes.
        /// </summary>
        public override void Reset()
        {
            _dict.Clear();
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {

        }

        private void DispatchStepChange()
        {
            if(OnStepChange != null)
            {
                OnStepChange();
            }
        }
        #endregion
    }

    public class ActivityConsumeInfo
    {
        /// <summary>
        /// A value of 0 means no server ratio, and GetRatio then falls back to def.ratio. The value
        /// can only be set through the write-only ratio property.
        /// </summary>
        private float _ratio = 0;
        public ActivityInfo info;
        public ActivityConsumeDefinition def;

        public float ratio
        {
            set { _ratio = value; }
        }

        /// <summary>
        /// The base is the server ratio when it is nonzero and def.ratio otherwise, and today's
        /// bonus is added to it. A ratioMax of 0 leaves the sum uncapped; any other value caps it.
        /// For example, def.ratio 0.1 plus a bonus of 0.05 with ratioMax 0.12 gives 0.12.
        /// </summary>
        public float GetRatio(long todayCost)
        {
            if(def == null)
            {
                return 0;
            }
            if(def.ratioMax == 0)
            {
                if (_ratio == 0)
                {
                    return GetTodayAddRatio(todayCost) + def.ratio;
                }
                return _ratio + GetTodayAddRatio(todayCost);
            }
            else
            {
                if (_ratio == 0)
                {
                    return System.Math.Min(GetTodayAddRatio(todayCost) + def.ratio, def.ratioMax);
                }
                return System.Math.Min(_ratio + GetTodayAddRatio(todayCost), def.ratioMax);
            }
            
                
        }

        public uint consumeItemId
        {
            get
            {
                if(def == null)
                {
                    return 0;
                }
                return def.consumeItemId;
            }
            
        }

        /// <summary>
        /// The product is truncated toward zero, so a cost of 1000 at ratio 0.125 returns 125.
        /// </summary>
        public long GetTomorrowBack(long todayCost)//明日固定消费返还
        {
            return (long)(todayCost * GetRatio(todayCost));
        }

        /// <summary>
        /// The bonus is addRatio for each whole consumeNum spent, capped at addRatioMax. For
        /// example, a cost of 2500 with consumeNum 1000, addRatio 0.02 and addRatioMax 0.05 gives 2
        /// × 0.02 = 0.04.
        /// </summary>
        public float GetTodayAddRatio(long todayCost)//今日增加比例
        {
            if(def == null || todayCost == 0)
            {
                return 0;
            }
            return System.Math.Min((int)(todayCost/ def.consumeNum) * def.addRatio, def.addRatioMax);
        }
    }
}
