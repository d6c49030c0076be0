/*
 * Tracks each monster activity's kill count and each monster type's current HP, seeded at full HP
 * from child definitions by InitData. InitJson applies the server's damage map and kill count.
 * JoinActivity turns a hit result into new HP and a combo count, raises OnHitSuccess, and on a
 * kill adds to the count, restores full HP and raises OnRefreshNewMonster.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using Qingame.Utils;
using System.Collections;
using System;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    /// <summary>
    /// killNum plus current HP keyed by monsterType.
    /// </summary>
    public class ActivityMonsterActivityData
    {
        public int killNum;
        public Dictionary<int, ActivityMonsterData> monsterDic = new Dictionary<int, ActivityMonsterData>();
    }

    public class ActivityMonsterData
    {
        public int hp;
    }

    public class ActivityMonsterHandler : BaseActivityHandler
    {
        /// <summary>
        /// Keyed by activity id and filled by InitData. Reset clears it, while OnLoginOut leaves it
        /// untouched.
        /// </summary>
        private Dictionary<uint, ActivityMonsterActivityData> dic = new Dictionary<uint, ActivityMonsterActivityData>();

        /// <summary>
        /// Parameters: activity id, monster type and combo count. OnRefreshNewMonster fires once a
        /// type has been restored to full HP.
        /// </summary>
        public Action<uint, int, int> OnHitSuccess; //活动id monsterType 连击次数
        public Action<uint, int> OnRefreshNewMonster;  //刷新新的对应类型怪物

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {

        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10068;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            // Seeds state on initialize, so HP lookups work before any JSON arrives.
            InitData(activityInfo);
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            // InitData first guarantees an entry. An existing entry is kept, so types missing from
            // the hp map keep their current HP.
            InitData(info);
            if (!string.IsNullOrEmpty(json))
            {
                Hashtable param = JsonUtil.jsonDecode(json) as Hashtable;
                ActivityMonsterActivityData data;
                if (param != null && dic.TryGetValue(info.id, out data))
                {
                    //更新怪物血量
                    object hp = param["hp"];
                    if (hp != null)
                    {
                        // Keys are monster types as strings and values are damage dealt. Example:
                        // def.hp 100 and value 30 give HP 70. Each value must be a boxed int for
                        // the cast.
                        foreach (DictionaryEntry item in hp as Hashtable)
                        {
                            ActivityMonsterDefinition def = GetDef(info, item.Key.ToString().ToInt32());
                            if (def != null)
                            {
                                // SetHP only updates types already in monsterDic, so type 3
                                // entries are ignored.
                                SetHP(info.id, item.Key.ToString().ToInt32(), def.hp - (int)item.Value);
                            }
                        }
                    }
                    //更新活动击杀数
                    hp = param["n"];
                    // A missing "n" resets killNum to 0.
                    data.killNum = hp != null ? Convert.ToInt32(hp) : 0;
                }
            }
        }

        /// <summary>
        /// Only param 1 (a hit) is handled, and param2 is the monster type.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            if (param == 1)
            {
                int monsterType = param2.Value;
                ActivityMonsterDefinition baseDef = GetDef(info, monsterType);
                // One-hit monsters always report combo 1. An int in inside adds that many kills;
                // otherwise one is added. HP is then restored to full.
                if (baseDef.hp == 1) //一击必杀就回调1 逻辑层根据param2**进行动画播放 
                {
                    OnHitSuccess?.Invoke(info.id, monsterType, 1);
                    ActivityMonsterActivityData data = GetActivityData(info.id);
                    if (data != null)
                    {
                        if (inside is int)
                        {
                            data.killNum += (int)inside;
                        }
                        else
                        {
                            data.killNum++;
                        }
                    }
                    ActivityMonsterData monsterData = GetMonsterData(info.id, monsterType);
                    if (monsterData != null)
                    {
                        monsterData.hp = baseDef.hp;
                    }
                    OnRefreshNewMonster?.Invoke(info.id, monsterType);
                }
                else
                {
                    int lastHP = GetHP(info.id, monsterType);
                    // paramResult1 is treated as total damage, as in InitJson. Example: hp 100,
                    // attack 10, last HP 70 and paramResult1 50 give new HP 50 and combo
                    // (70−50)/10 = 2. Integer division truncates, and attack must be non-zero.
                    int newHP = baseDef.hp - paramResult1;
                    int comboCount = (lastHP - newHP) / baseDef.attack;
                    SetHP(info.id, monsterType, newHP); //更新本地服务端同步数据
                    OnHitSuccess?.Invoke(info.id, monsterType, comboCount); //可以有多个回调(花球调用这个，表现特效)

                    // OnHitSuccess has already fired with the final combo. A kill then restores
                    // full HP for the next monster.
                    if (newHP <= 0)
                    {
                        ActivityMonsterActivityData data = GetActivityData(info.id);
                        if (data != null)
                        {
                            data.killNum++;
                        }
                        ActivityMonsterData monsterData = GetMonsterData(info.id, monsterType);
                        if (monsterData != null)
                        {
                            monsterData.hp = baseDef.hp;
                        }
                        OnRefreshNewMonster?.Invoke(info.id, monsterType); //不同活动可以等到结算后调用自己刷新新的怪物血量
                    }
                }
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        public override void OnLoginOut()
        {

        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public override void Reset()
        {
            dic.Clear();
        }

        /// <summary>
        /// times is passed twice, once as a string and once as the count.
        /// </summary>
        public void ReqJoninActivity(uint activityId, uint subId, int? param1 = null, int? param2 = null, int times = 1, bool isShowGet = false, object inside = null)
        {
            HotfixActivityManager.ReqJoinActivity(activityId, subId, param1, param2, times.ToString(), isShowGet, times);
        }


        /// <summary>
        /// Returns null until InitData has run for the id.
        /// </summary>
        public ActivityMonsterActivityData GetActivityData(uint id)
        {
            ActivityMonsterActivityData data = null;
            dic.TryGetValue(id, out data);
            return data;
        }

        /// <summary>
        /// Returns 0 for an unknown activity or type, which looks the same as a dead monster.
        /// </summary>
        public int GetHP(uint id, int monsterType)
        {
            if (dic != null)
            {
                ActivityMonsterData data = GetMonsterData(id, monsterType);
                if (data != null)
                {
                    return data.hp;
                }
            }
            return 0;
        }

        /// <summary>
        /// Does nothing when the type is not tracked.
        /// </summary>
        public void SetHP(uint id, int monsterType, int newHP)
        {
            if (dic != null)
            {
                ActivityMonsterData data = GetMonsterData(id, monsterType);
                if (data != null)
                {
                    data.hp = newHP;
                }
            }
        }


        public ActivityMonsterData GetMonsterData(uint id, int monsterType)
        {
            ActivityMonsterActivityData data = GetActivityData(id);
            if (data != null)
            {
                ActivityMonsterData monsterData = null;
                data.monsterDic.TryGetValue(monsterType, out monsterData);
                return monsterData;
            }
            return null;
        }

        /// <summary>
        /// Returns 0 for an activity that has not been initialized.
        /// </summary>
        public int GetKillNum(uint id)
        {
            ActivityMonsterActivityData data = null;
            if (dic.TryGetValue(id, out data))
            {
                return data.killNum;
            }
            return 0;
        }


        /// <summary>
        /// Resolves the activity through ActivityManager; an unknown id yields null.
        /// </summary>
        public ActivityMonsterDefinition GetDef(uint id, int monsterType)
        {
            ActivityInfo info = ActivityManager.GetActivityInfo(id);
            return GetDef(info, monsterType);
        }

        /// <summary>
        /// Returns the first child with a matching monsterType. Every child must be an
        /// ActivityMonsterDefinition, because the result of the as cast is dereferenced.
        /// </summary>
        public ActivityMonsterDefinition GetDef(ActivityInfo info, int monsterType) //祥瑞挑战BOSS
        {
            if (info == null)
            {
                return null;
            }
            var childList = info.definition.childList;
            for (int i = 0; i < childList.Count; i++)
            {
                var def = childList[i] as ActivityMonsterDefinition;
                if (def.monsterType == monsterType)
                {
                    return def;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every type 3 child. These are the definitions InitData leaves out of
        /// monsterDic, so they have no tracked HP.
        /// </summary>
        public List<ActivityMonsterDefinition> GetDefListByType(ActivityInfo info, int monsterType) //国运湖心战
        {
            if (info != null)
            {
                var childList = info.definition.childList;
                List<ActivityMonsterDefinition> monsterDefs = new List<ActivityMonsterDefinition>();
                for (int i = 0; i < childList.Count; i++)
                {
                    var def = childList[i] as ActivityMonsterDefinition;
                    if (def.monsterType == 3)
                    {
                        monsterDefs.Add(def);
                    }
                }
                return monsterDefs;
            }
            return null;
        }


        /// <summary>
        /// Runs only the first time an id is seen. Each type is seeded from the first definition
        /// with that type, and later duplicates are skipped.
        /// </summary>
        private void InitData(ActivityInfo info)
        {
            ActivityMonsterActivityData data;
            if (!this.dic.TryGetValue(info.id, out data))
            {
                data = new ActivityMonsterActivityData();
                this.dic.Add(info.id, data);
                var childList = info.definition.childList;
                for (int i = 0; i < childList.Count; i++)
                {
                    var def = childList[i] as ActivityMonsterDefinition;
                    // Type 3 monsters get no HP entry.
                    if (def.monsterType != 3)
                    {
                        if (!data.monsterDic.ContainsKey(def.monsterType))
                        {
                            data.monsterDic.Add(def.monsterType, new ActivityMonsterData { hp = def.hp });
                        }
                    }
                }
            }
        }
    }
}
