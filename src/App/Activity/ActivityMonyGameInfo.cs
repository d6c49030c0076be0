/*
 * Keeps one MonoGameDate per monopoly-style activity, keyed by activity id, and fills it from
 * server json, join results and pushes. Initialize creates the entry. InitJson, InitGotJson and
 * OnActivityPush only update an entry that already exists, so an activity whose definition or
 * child list is null is never tracked. JoinActivity records the join type and either the chosen
 * fork or the rolled value, then raises the "ActivityMonoStartAction" hotfix event. Reset, which
 * also runs on logout, drops every entry and sets isCan back to true.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Utils;

namespace Dalnoro.App.Activity
{
    public class ActivityMonopolyGameHandler : BaseActivityHandler
    {
        /// <summary>
        /// Reset sets this to true, and JoinActivity sets it to false when it accepts a join.
        /// </summary>
        public bool isCan;
        /// <summary>
        /// Game data keyed by ActivityInfo.id; only Initialize adds entries.
        /// </summary>
        private Dictionary<uint, MonoGameDate> _dic = new Dictionary<uint, MonoGameDate>();

        public int times;

        /// <summary>
        /// Join types that JoinActivity compares against param; only SelectEvent is handled
        /// separately, and every other value is treated as a roll.
        /// </summary>
        public const int RandomMove = 1;

        public const int AppointMove = 2;

        public const int SelectEvent = 3;

        public override void Reset()
        {
            _dic.Clear();
            isCan = true;
        }


        /// <summary>
        /// Returns null when there is no entry for the id, because TryGetValue leaves info at its
        /// default.
        /// </summary>
        public MonoGameDate GetMonoInfo(uint id)
        {
            MonoGameDate info;
            _dic.TryGetValue(id, out info);
            return info;
        }


        public override void InitJson(ActivityInfo info, string json)
        {
            if (info == null)
            {
                return;
            }
            // Initialize has to run before parsing, because ResvingJson returns at once when there
            // is no entry for the id.
            Initialize(info);
            ResvingJson(info, json);
            MonoGameDate gameMonopoly = GetMonoInfo(info.id);
            if (gameMonopoly == null)
            {
                return;
            }
            gameMonopoly.SetLastCrossId();

        }

        /// <summary>
        /// 解析所有数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="json"></param>
        private void ResvingJson(ActivityInfo info, string json)
        {
            // The json can hold "e", the fork id, and "c", a list whose items are stored in the
            // entry's dic under keys 1..n; for example [5, 9] sets dic[1]=5 and dic[2]=9 and
            // leaves any higher keys unchanged.
            MonoGameDate gameMonopoly = GetMonoInfo(info.id);
            if (gameMonopoly == null)
            {
                return;
            }
            if (info != null && !string.IsNullOrEmpty(json))
            {
                Hashtable t = JsonUtil.jsonDecode(json) as Hashtable;
                if (t != null && t.Count > 0)
                {
                    gameMonopoly.SetLastCrossId();

                    //分叉id
                    gameMonopoly.lastForkingId = 0;
                    // lastForkingId was just cleared, so json without "e" leaves it at 0 instead
                    // of keeping the previous fork.
                    if (t["e"] != null)
                    {
                        gameMonopoly.lastForkingId = Convert.ToUInt32(t["e"]);
                    }
                    if (t["c"] != null)
                    {
                        ArrayList array_tmp = t["c"] as ArrayList;
                        if (array_tmp != null)
                        {
                            for (int i = 0; i < array_tmp.Count; i++)
                            {
                                // Convert.ToUInt32 throws on a value it cannot convert, which
                                // stops the loop and leaves the remaining items unparsed.
                                gameMonopoly.dic[(uint)(i + 1)] = Convert.ToUInt32(array_tmp[i]);
                            }
                        }
                    }

                }
            }
        }
        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            // Always reports success, even though the parse returns silently on empty json or when
            // the entry is missing.
            ResvingJson(info, gotJson);//获取解析的数据
            return true;
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
            // Ignored unless the activity has an entry and param is non-null.
            if (info != null && _dic.ContainsKey(info.id) && param != null)
            {

                MonoGameDate timelimiteGameMonopoly = _dic[info.id];

                isCan = false;
                timelimiteGameMonopoly.joinType = (int)param;
                // For SelectEvent, paramResult1 is the chosen fork id; for any other type it is
                // the rolled value stored in GetTouzi.
                if (param == ActivityMonopolyGameHandler.SelectEvent)
                {
                    timelimiteGameMonopoly.lastForkingId = (uint)paramResult1;
                }
                else
                {
                    // When isResver is set and ActivityInfoStep is still below lastStepId, rolls
                    // from -3 to 3 are doubled, so 2 becomes 4 and -3 becomes -6; values outside
                    // that range are stored unchanged.
                    if (timelimiteGameMonopoly.isResver && timelimiteGameMonopoly.ActivityInfoStep < timelimiteGameMonopoly.lastStepId && (paramResult1 <= 3 && paramResult1 >= -3))
                    {
                        paramResult1 = paramResult1 * 2;
                    }
                    timelimiteGameMonopoly.GetTouzi = paramResult1;
                }

                HotfixEventUtil.DispatchEvent("ActivityMonoStartAction", null);
            }
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
            MonoGameDate timelimitgameMonopoly = GetMonoInfo(info.id);
            if (timelimitgameMonopoly != null)
            {
                // SetLastStep runs before the pushed Step is written, so it sees the state from
                // before this push.
                timelimitgameMonopoly.SetLastStep();
                if (obj.Data["Step"] != null)
                {
                    info.step = obj.Data["Step"].AsLong();
                    timelimitgameMonopoly.info = info;
                }
                if (obj.Data["Json"] != null)
                {
                    string json = obj.Data["Json"].AsString();
                    // Embedded json goes through the same parse that InitJson uses.
                    InitGotJson(info, json);
                }
            }
        }
        public override void Initialize(ActivityInfo activityInfo)
        {
            if (activityInfo == null || activityInfo.definition == null || activityInfo.definition.childList == null)
            {
                return;
            }
            // A duplicate id keeps its first entry, and later calls with the same id do nothing.
            if (!_dic.ContainsKey(activityInfo.id))
            {
                MonoGameDate info = new MonoGameDate(activityInfo);
                info.SetLastStep();
                _dic.Add(activityInfo.id, info);
            }
        }

        public override void OnLoginOut()
        {
            Reset();
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            // Returns the same fixed value for every definition.
            return 10075;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }
    }



    /// <summary>
    /// Pairs a monopoly board definition with the level given to the constructor.
    /// </summary>
    public class LatticeInfo
    {
        public ActivityMonopolyDefinition def;  //棋盘的格子

        public uint LatticeLevel; //棋盘等级

        public LatticeInfo(ActivityMonopolyDefinition Monodef, uint Level)
        {
            def = Monodef;

            LatticeLevel = Level;
        }

    }
}
