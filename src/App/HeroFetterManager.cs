/*
 * Tracks the client state of the hero bond (fetter) system: which bonds are unlocked, which are
 * active and with which heroes, and whether each inactive bond could be activated right now. Init
 * loads the full state from the server through OnReqInit and registers a push listener that adds
 * newly unlocked bonds. ReqActiveFetter and ReqSetInactiveInfo send activate and release requests,
 * and their callbacks update the shared static lists. The response handlers recompute the
 * canActive flags with CacalDefCanActive after changing state, then raise the matching event for
 * listeners.
 */
using Qingame;
using Qingame.Sproto;
using System.Collections.Generic;
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Item;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Module;

namespace Dalnoro.App
{
    /// <summary>
    /// Client state for one bond, keyed by its definition id; heros holds the uids of the heroes
    /// bound to it while it is active.
    /// </summary>
    public class HeroFetterInfo
    {
        public uint id;
        /// <summary>
        /// Server activation timestamp; ReqSetInactiveInfo measures the cooldown from it, and the
        /// release callback resets it to 0.
        /// </summary>
        public long startTime;
        public List<uint> heros = new List<uint>();
        public bool active; //已属性生效
        public bool canActive;//符合生效条件

        private Defined.HeroFetterDefiniton _def;

        /// <summary>
        /// Caches the definition lookup and fetches it again whenever id no longer matches the
        /// cached definition's id, so a reassigned id is picked up on the next read.
        /// </summary>
        public Defined.HeroFetterDefiniton def
        {
            get
            {
                if (_def == null || _def.id != id)
                {
                    _def = Defined.HeroFetterDefined.GetInstance().GetDefById(id);
                }
                return _def;
            }
        }


    }

    public static class HeroFetterManager
    {
        /// <summary>
        /// When false, Init returns before requesting data or registering the push listener.
        /// </summary>
        public static bool isOpen = true;//羁绊系统开启状态

        /// <summary>
        /// 已解锁的羁绊
        /// </summary>
        public static List<uint> unlocks = new List<uint>();
        //羁绊生成的条目
        public static List<HeroFetterInfo> infos = new List<HeroFetterInfo>();
        public static int MinQuilty = (int)EquQuality.Warlock;

        /// <summary>
        /// Raised with the bond id after a pushed unlock has been added and canActive recomputed.
        /// </summary>
        public static System.Action<uint> OnAddInfoEvent;
        /// <summary>
        /// Raised only after an init reply that carries data has been fully applied.
        /// </summary>
        public static System.Action OnReqInitBack;
        /// <summary>
        /// Raised with the bond id once the activate callback has updated the bond, its heroes and
        /// the formations.
        /// </summary>
        public static System.Action<uint> OnReqSetActiveBack;

        /// <summary>
        /// Raised with the bond id once the release callback has unbound the heroes and recomputed
        /// canActive.
        /// </summary>
        public static System.Action<uint> OnReqSetInactiveBack;
        /// <summary>
        /// Reads the hot-update config value on each access rather than caching it.
        /// </summary>
        public static uint GuidAward
        {
            get
            {
                return HotProjectDefined.fetterGuideAward;
            }
        }

        /// <summary>
        /// Empties both lists but leaves the push listener and event subscribers in place.
        /// </summary>
        public static void Clear()
        {
            unlocks.Clear();
            infos.Clear();
        }

        /// <summary>
        /// Returns 2 for an active bond, 1 for an unlocked bond that can currently be activated,
        /// and 0 otherwise; an id with no info also gives 0, so only GetFetterStateStr or GetInfo
        /// can tell "locked" apart from "not activatable".
        /// </summary>
        public static uint GetFetterState(uint id)
        {
            var info = GetInfo(id);
            if (info != null)
            {
                if (info.active)
                {
                    return 2;
                }
                else if (info.canActive)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Unlike GetFetterState, reports a missing info as the separate locked text instead of the
        /// text for state 0.
        /// </summary>
        public static string GetFetterStateStr(uint id)
        {
            var info = GetInfo(id);
            if (info == null)
            {
                return LangDefined.GetText("未解锁");
            }
            else
            {
                return GetFetterStateDes(GetFetterState(id));
            }
        }
        /// <summary>
        /// Any state value outside 0 to 2 yields an empty string.
        /// </summary>
        public static string GetFetterStateDes(uint state)
        {
            switch (state)
            {
                case 0:
                    return LangDefined.GetText("未激活");
                case 1:
                    return LangDefined.GetText("可激活");
                case 2:
                    return LangDefined.GetText("已激活");
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// True if the hero's uid appears in any bond's hero list; heroes are only recorded for
        /// bonds being activated or loaded as active, and the list is cleared on release.
        /// </summary>
        public static bool IsInUse(HeroInfo info)
        {
            foreach (var data in infos)
            {
                if (data.heros.Contains(info.uid))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 解除羁绊冷却时间,单位s
        /// </summary>
        /// <returns></returns>
        public static int GetCdTime()
        {
            // Truncates the config value to whole seconds.
            return (int)HotProjectDefined.fettersCd;
        }

        /// <summary>
        /// 获取指定羁绊信息
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static HeroFetterInfo GetInfo(uint uid)
        {
            // Linear search that returns the first info with a matching id, or null.
            return infos.Find(p =>
            {
                return p.id == uid;
            });
        }

        /// <summary>
        /// 获取已解锁羁绊信息
        /// </summary>
        /// <returns></returns>
        public static List<HeroFetterInfo> GetAllInfo()
        {
            // Returns the shared live list, not a copy, so a caller that modifies it changes the
            // manager's state.
            return infos;
        }

        /// <summary>
        /// 获取已激活羁绊信息
        /// </summary>
        /// <returns></returns>
        public static List<HeroFetterInfo> GetActiveInfo()
        {
            // FindAll builds a new list on each call.
            return infos.FindAll(p => { return p.active; });
        }

        /// <summary>
        /// Recomputes canActive for every bond definition that has an unlocked info; definitions
        /// without one are skipped and active bonds are forced to false. For the rest, the required
        /// slots come from the parallel heroId and heroRank arrays. Each hero that passes
        /// CheckInFetter(h, false) fills at most one still-open slot with the same unitId and rank,
        /// and that slot is removed. The bond can activate only when no slot is left, so a
        /// definition that needs two rank-3 copies of unit 101 requires two distinct qualifying
        /// heroes.
        /// </summary>
        private static void CacalDefCanActive()
        {
            var defs = Defined.HeroFetterDefined.GetInstance().GetAllDefs();
            // A single list is reused for all definitions and cleared at the start of each one.
            List<HeroNexusNeedHeroInfo> needHeroes = new List<HeroNexusNeedHeroInfo>();
            foreach (var item in defs)
            {
                HeroFetterInfo info = GetInfo(item.id);
                if (info == null)
                {
                    continue;
                }
                if (info.active)
                {
                    info.canActive = false;//已激活不能再激活
                    continue;
                }
                needHeroes.Clear();
                for (int i = 0; i < item.heroId.Length; i++)
                {
                    var data = new HeroNexusNeedHeroInfo();
                    data.unitid = item.heroId[i];
                    // heroRank is read with the same index, so it must be at least as long as
                    // heroId.
                    data.rank = item.heroRank[i];
                    needHeroes.Add(data);
                }
                //找到各条件符合的英雄
                IList<HeroInfo> heros = HeroManager.GetList();
                foreach (var h in heros)
                {
                    if (HotHeroManager.CheckInFetter(h, false))
                    {
                        // Scans backwards so removing a slot does not skip one; the break lets one
                        // hero satisfy only one slot.
                        for (int i = needHeroes.Count - 1; i >= 0; i--)
                        {
                            if (needHeroes[i].heroInfo == null)
                            {
                                uint unitId = needHeroes[i].unitid;
                                uint rank = needHeroes[i].rank;
                                if (h.unitId == unitId && h.rank == rank)
                                {
                                    needHeroes[i].heroInfo = h; ;
                                    needHeroes.Remove(needHeroes[i]);
                                    break;
                                }
                            }
                            else
                            { continue; }
                        }
                    }
                }

                if (needHeroes.Count == 0)
                {
                    info.canActive = true;
                }
                else
                {
                    info.canActive = false;
                }

            }
        }

        /// <summary>
        /// 羁绊系统初始化，需要先判断羁绊系统结束
        /// </summary>
        public static void Init()
        {
            // The server state is requested only when the level gate passes, but the push listener
            // is registered either way, so later unlocks are still tracked.
            if (!isOpen)
            {
                return;
            }
            if (LevelOpenVerify.IsOpen(FuncFixedId.HeroFetter, false))
            {
                Req_Init();
            }

            // Removing before adding keeps a single registration of Push_AddInfo when Init runs
            // more than once.
            SocketConnection.RemoveCommandListener("c2246", Push_AddInfo);
            SocketConnection.AddCommandListener("c2246", Push_AddInfo);
        }

        /// <summary>
        /// 派发解锁羁绊消息
        /// </summary>
        /// <param name="info"></param>
        private static void DispatchAddInfo(uint info)
        {
            if (OnAddInfoEvent != null)
            {
                OnAddInfoEvent(info);
            }
        }

        /// <summary>
        /// 解锁羁绊信息推送
        /// </summary>
        private static void Push_AddInfo(Qingame.Sproto.SpRpcResult obj)
        {
            // Pushes without an Id are ignored, and an id already in unlocks is dropped, so
            // repeated pushes create no duplicate info and no second event.
            if (obj.Data != null && obj.Data["Id"] != null)
            {
                uint id = obj.Data["Id"].AsUint();
                if (!unlocks.Contains(id))
                {
                    unlocks.Add(id);
                    // A new bond starts inactive with no heroes; canActive is recomputed before
                    // the property manager and listeners are told.
                    HeroFetterInfo info = new HeroFetterInfo();
                    info.id = id;
                    info.active = false;
                    infos.Add(info);
                    CacalDefCanActive();

                    HotPropertyManager.AddHeroFetter(id);

                    DispatchAddInfo(id);
                }

            }
        }

        /// <summary>
        /// 派发初始化信息
        /// </summary>
        private static void DispatchReqInitBack()
        {
            if (OnReqInitBack != null)
            {
                OnReqInitBack();
            }
        }

        /// <summary>
        /// 请求羁绊初始化请求羁绊initTime
        /// </summary>
        private static void Req_Init()
        {
            // Sends a request with no payload; OnReqInit handles the reply.
            SocketConnection.SendAsyncDiscRetry("c4359", (SpObject)null, OnReqInit, null);
        }

        private static void OnReqInit(Qingame.Sproto.SpRpcResult obj)
        {
            // Both lists are cleared before Data is checked, so a reply with no data leaves the
            // manager empty without recomputing or raising OnReqInitBack.
            infos.Clear();
            unlocks.Clear();
            if (obj.Data != null)
            {
                if (obj.Data["fettersList"] != null)
                {
                    SpObject[] objs = SpUtil.ToSpObjectArray(obj.Data["fettersList"]);
                    foreach (var item in objs)
                    {
                        // Entries without an Id are skipped entirely.
                        if (item["Id"] != null)
                        {
                            var info = new HeroFetterInfo();
                            uint id = item["Id"].AsUint();
                            info.id = id;
                            if (!unlocks.Contains(info.id))
                            {
                                unlocks.Add(info.id);
                            }

                            infos.Add(info);

                            if (item["StartTime"] != null)
                            {
                                long time = item["StartTime"].AsLong();
                                info.startTime = time;
                            }
                            info.active = false;
                            if (item["IsActive"] != null)
                            {
                                bool active = item["IsActive"].AsBoolean();
                                info.active = active;
                            }
                            // Hero uids are kept only for active bonds; a uid not found in
                            // HeroManager is dropped, and each found hero is tagged with this bond
                            // id.
                            if (info.active && item["HeroUids"] != null)
                            {
                                uint[] heroUids = SpUtil.ToUintArray(item["HeroUids"]);
                                foreach (var heroUid in heroUids)
                                {
                                    var hero = HeroManager.GetInfoByUid(heroUid);
                                    if (hero != null)
                                    {
                                        info.heros.Add(heroUid);
                                        HotHeroInfo.SetHeroFetters(hero, info.id);
                                    }

                                }
                            }
                        }
                    }
                }
                CacalDefCanActive();
                DispatchReqInitBack();
            }
        }

        /// <summary>
        /// 派发激活羁绊完成消息
        /// </summary>
        /// <param name="id"></param>
        private static void DispatchSetActive(uint id)
        {
            if (OnReqSetActiveBack != null)
            {
                OnReqSetActiveBack(id);
            }
        }

        /// <summary>
        /// 激活羁绊
        /// </summary>
        /// <param name="id"></param>
        /// <param name="heroUids"></param>
        /// <param name="showTips"></param>
        public static void ReqActiveFetter(uint id, List<uint> heroUids, bool showTips = false)
        {
            // Aborts with a log if the bond is not unlocked or has no definition.
            if (!unlocks.Contains(id))
            {
                Debugger.LogError("没有解锁");
                return;
            }
            var info = GetInfo(id);
            if (info != null && info.active)
            {
                Debugger.LogError("已经激活");
            }
            var def = HeroFetterDefined.GetInstance().GetDefById(id);
            if (def == null)
            {
                Debugger.LogError("没有找到英雄羁绊定义:" + id);
                return;
            }
            // Matching works on a copy so that each matched uid is removed and cannot fill a
            // second slot.
            List<uint> tempHeroUids = new List<uint>();
            tempHeroUids.AddRange(heroUids);
            for (int i = 0; i < def.heroId.Length; i++)
            {
                bool find = false;
                uint heroUid = 0;
                foreach (var item in tempHeroUids)
                {
                    var h = HeroManager.GetInfoByUid(item);
                    // The whole request is abandoned without a log as soon as a checked hero fails
                    // CheckInFetter(h, true).
                    if (!Dalnoro.Hotfix.HotHeroManager.CheckInFetter(h, true))
                    {
                        //条件不对
                        return;
                    }
                    // A slot matches only when both unitId and rank are equal to the definition's
                    // values at that index.
                    if (h.unitId == def.heroId[i] && h.rank == def.heroRank[i])
                    {
                        find = true;
                        heroUid = item;
                        break;
                    }
                }
                if (find)
                {
                    tempHeroUids.Remove(heroUid);
                }
                else
                {
                    Debugger.LogError("缺少英雄" + def.heroId[i]);
                }
            }
            // The reply is applied only when it carries data; a bond not yet in infos is created
            // here.
            System.Action<SpRpcResult> callback = (sp) =>
            {
                if (sp.Data != null)
                {
                    HeroFetterInfo fetterInfo = GetInfo(id);
                    if (fetterInfo == null)
                    {
                        fetterInfo = new HeroFetterInfo();
                        fetterInfo.id = id;
                        infos.Add(fetterInfo);
                    }
                    // Stores the caller's list object itself, so later changes the caller makes to
                    // heroUids also change this bond's hero list.
                    fetterInfo.heros = heroUids;
                    fetterInfo.active = true;

                    // Each bound hero is taken out of every formation it belongs to except Arena,
                    // by zeroing uid and unitId in its slot, and is then tagged with this bond id.
                    foreach (var uid in heroUids)
                    {
                        HeroInfo heroInfo = HeroManager.GetInfoByUid(uid);
                        if (heroInfo.team != null && heroInfo.team.Count > 0)
                        {
                            foreach (var team in heroInfo.team)
                            {
                                if (team != (int)FormationHandler.FormationType.Arena)
                                {
                                    FightSettingInfo formation = FightManager.formationHandler.GetFormation(team);
                                    if (formation != null && formation.list != null)
                                    {
                                        var position = formation.list.Find(p => { return p.uid == heroInfo.uid; });
                                        if (position != null)
                                        {
                                            position.uid = 0;
                                            position.unitId = 0;
                                        }
                                    }
                                }
                            }
                        }
                        HotHeroInfo.SetHeroFetters(heroInfo, id);
                    }
                    if (sp.Data["StartTime"] != null)
                    {
                        long startTime = sp.Data["StartTime"].AsLong();
                        fetterInfo.startTime = startTime;
                    }


                    CacalDefCanActive();

                    DispatchSetActive(id);
                }
            };
            // The request carries the bond id and the full uid list as passed in, not only the
            // uids that matched slots.
            SocketConnection.SendAsyncDiscRetry("c4360", new SpTable(new object[] { "Id", id, "HeroUid", new SpList<uint>(heroUids) }), callback, null);

        }

        /// <summary>
        /// 派发解除羁绊完成消息
        /// </summary>
        /// <param name="id"></param>
        public static void DispatchReqSetInactiveBack(uint id)
        {
            if (OnReqSetInactiveBack != null)
            {
                OnReqSetInactiveBack(id);
            }
        }
        /// <summary>
        /// Release is refused while the time since startTime is at most GetCdTime seconds. For
        /// example, with a 3600 s cooldown, a bond started 3600 s ago is still blocked and one
        /// started 3601 s ago proceeds. Both times are converted to server-local DateTime before
        /// they are subtracted.
        /// </summary>
        public static void ReqSetInactiveInfo(uint id)
        {
            HeroFetterInfo info = GetInfo(id);
            DateTime now = TimeManager.GetServerLocalDateTime();
            DateTime startTime = TimeUtil.ToServerLocalDateTime(info.startTime);
            var t = now - startTime;
            if (t.TotalSeconds <= GetCdTime())
            {
                //解除冷却中
                Debugger.LogError("冷却中,无法解除");
                return;
            }
            // The reply clears the active flag and startTime, tags each hero still known to
            // HeroManager with bond 0, empties the hero list, recomputes canActive and raises the
            // release event.
            System.Action<SpRpcResult> callback = (sp) =>
            {
                HeroFetterInfo fetterInfo = GetInfo(id);
                fetterInfo.active = false;
                fetterInfo.startTime = 0;
                foreach (var uid in fetterInfo.heros)
                {
                    var heroInfo = HeroManager.GetInfoByUid(uid);
                    if (heroInfo != null)
                    {
                        HotHeroInfo.SetHeroFetters(heroInfo, 0);
                    }
                }
                fetterInfo.heros.Clear();

                CacalDefCanActive();

                DispatchReqSetInactiveBack(id);
            };
            SocketConnection.SendAsyncDiscRetry("c4361", new SpTable(new object[] { "Id", id }), callback, null);
        }



    }
}
