/*
 * Keeps the client-side state of a timed hero challenge mode: one HeroLegendData per time cycle id
 * in AllDatas, with the running cycle held in heroLegendDataCurData and the cycle the player is
 * viewing in heroLegendDataSelectData. Init works out the running cycles, sends the init requests
 * and hooks the push, level-up and time-reset listeners, and Clear undoes all of that. Request
 * methods send messages through SocketConnection. Their callbacks parse the replies into the data
 * objects and then raise the static Action events the UI listens to. A fight reads a saved
 * formation, filters heroes by level, hp and the nodes they are locked in, encodes the lineup, and
 * after the result resyncs state with a fresh init request.
 */
using Qingame.Sproto;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App
{
    public static class HeroLegendManager
    {
        /// <summary>
        /// Cycle data keyed by time cycle id. Entries are created lazily by SetSelectData, ReqInit
        /// and ReqGetHistoryInitInfo, each built with new HeroLegendData(id) followed by Reset().
        /// </summary>
        public static Dictionary<uint, HeroLegendData> AllDatas = new Dictionary<uint, HeroLegendData>();
        /// <summary>
        /// Definitions whose window contains the zero-refresh time, rebuilt by GetCurRunCycle.
        /// ReqInit and GetHeroState only use the first entry, so index 0 acts as the running cycle.
        /// </summary>
        public static List<HeroLegendTimeDefintion> RuningTimeDef;
        /// <summary>
        /// Set by the init callbacks when a fight-end refresh sees curDiffcut move. It is reset
        /// here only by Clear.
        /// </summary>
        public static bool DiffcultChange = false;

        /// <summary>
        /// Data of the running cycle. It is assigned only in ReqInit, when no current data exists
        /// yet and RuningTimeDef is not empty.
        /// </summary>
        public static HeroLegendData heroLegendDataCurData = null;
        /// <summary>
        /// Result of the last fight request, rebuilt in each fight callback and handed to the
        /// result panel when the fight is skipped.
        /// </summary>
        public static Duplicate.BattleResultInfo battleResultInfo = null;
        /// <summary>
        /// Dialog id set by CheckPlayDialog after a fight on a node that opens a story part. Clear
        /// sets it back to 0.
        /// </summary>
        public static uint storyPlayTemp = 0;
        /// <summary>
        /// Cycle the player is viewing. Its reference equality with the current data decides
        /// whether the current-cycle requests or the history requests are used.
        /// </summary>
        public static HeroLegendData heroLegendDataSelectData = null;

        /// <summary>
        /// The current cycle's hp list, revive flag and fight count are parsed here by ReqInit,
        /// while the history request fills pastOtherData.
        /// </summary>
        public static HeroLegendOtherData curOtherData = new HeroLegendOtherData();
        public static HeroLegendOtherData pastOtherData = new HeroLegendOtherData();
        public static Action OnHelpFirendPush = null;

        /// <summary>
        /// Formation slot index used in the PlayerPrefs key. ReadFightSetting writes it and
        /// SaveFightSetting reuses it, so a save goes to the slot last read.
        /// </summary>
        public static int indexTemp = 0;
        /// <summary>
        /// One-entry cache for GetMonsterHero, valid for addHeromMonsterId.
        /// </summary>
        public static Property.HeroInfo addHeroTemp;
        public static uint addHeromMonsterId = 0;

        /// <summary>
        /// Hero uids above this value are treated as friend or added heroes rather than the
        /// player's own. ReqGetFriendAddHero builds them as AddHeroOffset + roleId, so roleId 42
        /// becomes 100000042.
        /// </summary>
        public static uint AddHeroOffset = 100000000;
        /// <summary>
        /// Used in place of a time cycle id as a formation save key for nodes that come with a help
        /// hero. ReadFightSetting uses it to add the help hero's slot.
        /// </summary>
        public static uint SpFormation = 100000000;

        public static Action NextDay = null;
        public static Action OnInit = null;
        public static Action OnSelectInfoRefresh = null;
        public static Action<bool> OnSelectFightEnd;
        public static Action<bool> OnFightEnd;
        public static Action OnSelectDataRevive;

        public static Action OnReqRevive;
        public static Action OnReqBuyShopItem;
        public static Action OnReqCloseShop;
        public static Action OnReqChooseAddHero;
        public static Action OnReqGetFriendAddHero;

        public static Action OnReqGetHistoryRevive;
        public static Action OnReqGetHistoryInitInfo;
        public static Action OnReqGetAwardBack;
        public static Action<bool> OnReqHistoryEnterFight;
        public static Action OnReqRefreshShop;

    /// <summary>
    /// Friend help state: the chosen help hero, friend hero list, used friend role ids and
    /// reinforcement award. Clear sets it to null and Init creates it again.
    /// </summary>
    public static HeroLegendHelpHeroData helpHeroData = new HeroLegendHelpHeroData();
        /// <summary>
        /// Collects side results of EncodeFightParm. It is filled while the request is encoded and
        /// read in the fight callback.
        /// </summary>
        public class FightOtherData
        {
            /// <summary>
            /// Role id of the friend whose hero went into the lineup, or 0 if none did. When
            /// several friend heroes are encoded, the last one wins.
            /// </summary>
            public UInt32 useFriendHero = 0;
        }

        /// <summary>
        /// False when there is no current data; otherwise true when the current cycle's TimeId
        /// equals timeId.
        /// </summary>
        public static bool IsCurCycle(uint timeId)
        {
            return GetCurData() != null && GetCurData().TimeId == timeId;
        }
        public static HeroLegendData GetCurData()
        {
            if (heroLegendDataCurData != null)
            {
                return heroLegendDataCurData;
            }
            return null;
        }

        /// <summary>
        /// Picks the definition to display by walking defs in list order. The first one that is
        /// running now, or the first that has not started yet, is returned. If every definition has
        /// already ended, the last one in the list is returned. With a list of (ended, running,
        /// future), the running one comes back. With (ended, ended), the second one comes back. An
        /// empty list gives null.
        /// </summary>
        public static HeroLegendTimeDefintion GetShowDef()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();

            var timeDefs = HeroLegendTimeDefined.GetInstance().defs;
            for (int i = 0; i < timeDefs.Count; i++)
            {
                var def = timeDefs[i];
                if (def.startTime <= now && def.endTime > now)
                {
                    return def;
                }
                else if (def.startTime > now)
                {
                    return def;
                }
            }

            if (timeDefs.Count > 0)
            {
                return timeDefs[timeDefs.Count - 1];
            }
            return null;
        }
        public static HeroLegendData GetSelectData()
        {
            if (heroLegendDataSelectData != null)
            {
                return heroLegendDataSelectData;
            }
            return null;
        }

        /// <summary>
        /// TryGetValue writes straight into the select field, so a hit selects the stored data. A
        /// miss leaves the field null, and it is then replaced by new reset data that is also
        /// stored in AllDatas. After this call GetSelectData is never null.
        /// </summary>
        public static void SetSelectData(uint timeCycleId)
        {
            if (!AllDatas.TryGetValue(timeCycleId, out heroLegendDataSelectData))
            {
                heroLegendDataSelectData = new HeroLegendData(timeCycleId);
                heroLegendDataSelectData.Reset();
                AllDatas[timeCycleId] = heroLegendDataSelectData;
            }
        }
        /// <summary>
        /// Returns null when the id has never been created. Several callers below dereference the
        /// result directly, so the cycle must already be in AllDatas.
        /// </summary>
        public static HeroLegendData GetDataById(uint timeDef)
        {
            HeroLegendData _data = null;
            if (AllDatas.TryGetValue(timeDef, out _data))
            {
                return _data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Serialises the current formation as {"h": {cellIndex: {"i": heroUid}}} and adds pets as
        /// {"p": petUid} under their own cellIndex. Both share mapShadow, so a pet written to a
        /// cell that already holds a hero replaces that entry. Pets with uid 0 are not written. The
        /// key joins indexTemp and timeId as text, so slot 1 and cycle 5 give "App.HeroLegend15".
        /// </summary>
        public static void SaveFightSetting(uint timeId)
        {
            Hashtable map = new Hashtable();
            Hashtable mapShadow = new Hashtable();
            map["h"] = mapShadow;
            var fightInfo = HotFightSettingHandler.HeroLegendSetting.info;
            if (fightInfo != null)
            {
                for (int i = 0; i < fightInfo.list.Count; i++)
                {
                    var item = fightInfo.list[i];
                    Hashtable heroEntry = new Hashtable();
                    heroEntry["i"] = item.uid;
                    mapShadow[item.cellIndex] = heroEntry;
                }
                for (int i = 0; i < fightInfo.petList.Count; i++)
                {
                    var item = fightInfo.petList[i];
                    if (item.uid != 0)
                    {
                        Hashtable petEntry = new Hashtable();
                        petEntry["p"] = item.uid;
                        mapShadow[item.cellIndex] = petEntry;
                    }
                }
            }
            HotfixPlayerPrefsUtil.SetFightJson(Qingame.Utils.JsonUtil.jsonEncode(map), "App.HeroLegend" + indexTemp + timeId);
        }

        /// <summary>
        /// Rebuilds the formation from the saved JSON and installs it on HeroLegendSetting. The
        /// setting is first set to null, so if decoding throws, the empty catch leaves it null.
        /// When nothing has been saved, an empty formation is installed instead. Dead own heroes
        /// are dropped, and at most one uid above AddHeroOffset is kept. Hero entries with uid 0
        /// are kept as the help-hero slot.
        /// </summary>
        public static void ReadFightSetting(int index, uint timeId, bool isCur, uint monsterId = 0)
        {
            indexTemp = index;
            string fightJson = HotfixPlayerPrefsUtil.GetFightJson("App.HeroLegend" + indexTemp + timeId);

            HotFightSettingHandler.HeroLegendSetting.SetInfo(null);
            if (!string.IsNullOrEmpty(fightJson))
            {
                FightSettingInfo fightInfo = new FightSettingInfo();
                fightInfo.list = new List<FightPositionInfo>();
                int addHeroNum = 0;
                try
                {
                    Hashtable fightJsonTable = Qingame.Utils.JsonUtil.jsonDecode(fightJson) as Hashtable;
                    // Each entry under "h" is either a hero entry holding "i" or a pet entry
                    // holding "p". Entries with neither key are ignored.
                    if (fightJsonTable.ContainsKey("h"))
                    {
                        foreach (DictionaryEntry item in fightJsonTable["h"] as Hashtable)
                        {
                            int cellIndex = Convert.ToInt32(item.Key);
                            Hashtable _item2 = item.Value as Hashtable;
                            if (_item2.ContainsKey("i"))
                            {
                                uint id = Convert.ToUInt32(_item2["i"]);
                                //如果是已经死亡，则不能选中
                                if (id != 0)
                                {
                                    if (id > HeroLegendManager.AddHeroOffset)
                                    {
                                        if (addHeroNum >= 1)
                                        {
                                            //添加英雄只能有1个
                                            continue;
                                        }
                                        else
                                        {
                                            addHeroNum++;
                                        }
                                    }
                                    else
                                    {
                                        // GetHeroInfo reads the hp list of the current or the past
                                        // cycle depending on isCur. Heroes missing from that list
                                        // are kept.
                                        var state = HeroLegendManager.GetHeroInfo(id, isCur);
                                        if (state != null && (state.isDie || state.hpRatio == 0))
                                        {
                                            continue;
                                        }
                                    }
                                }

                                FightPositionInfo _item = new FightPositionInfo();
                                _item.uid = id;
                                _item.cellIndex = cellIndex;
                                fightInfo.list.Add(_item);
                                continue;
                            }
                            else if (_item2.ContainsKey("p"))
                            {
                                uint id = Convert.ToUInt32(_item2["p"]);
                                if (id != 0)
                                {
                                    FightPositionInfo _item = new FightPositionInfo();
                                    _item.uid = id;
                                    _item.cellIndex = cellIndex;
                                    fightInfo.petList.Add(_item);
                                }
                                continue;
                            }
                        }
                    }

                    // For a help-hero formation, a free slot is reserved. With fewer than 6
                    // heroes, the first empty cell among 1–2 is taken, then among 11–14, and it is
                    // appended to petList with uid 0. For heroes at cells 1 and 11, cell 2 is
                    // chosen. If all six cells are taken, indx stays 0. With 6 or more heroes and
                    // none at uid 0, the first hero's uid is overwritten with 0, which
                    // EncodeFightParm sends as the node's help hero.
                    if (timeId == SpFormation && monsterId != 0)
                    {
                        int indx = 0;
                        if (fightInfo.list.Count < 6)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                if (fightInfo.list.Find(p => p.cellIndex == 1 + i) == null)
                                {
                                    indx = 1 + i;
                                    break;
                                }
                            }
                            if (indx == 0)
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    if (fightInfo.list.Find(p => p.cellIndex == 11 + i) == null)
                                    {
                                        indx = 11 + i;
                                        break;
                                    }
                                }
                            }
                            FightPositionInfo _item = new FightPositionInfo();
                            _item.uid = 0;
                            _item.cellIndex = indx;
                            fightInfo.petList.Add(_item);
                        }
                        else
                        {
                            if (fightInfo.list.Find(p => p.uid == 0) == null)
                            {
                                fightInfo.list[0].uid = 0;
                            }
                        }
                    }
                    HotFightSettingHandler.HeroLegendSetting.SetInfo(fightInfo);
                }
                catch
                {
                }
            }
            else
            {
                FightSettingInfo fightInfo = new FightSettingInfo();
                fightInfo.list = new List<FightPositionInfo>();
                HotFightSettingHandler.HeroLegendSetting.SetInfo(fightInfo);
            }
        }


        //得到英雄的信息
        public static HeroPathHeroInfo GetHeroInfo(uint uid, bool isCur)
        {
            if (uid == 0)
            {
                return null;
            }
            if (uid > AddHeroOffset)
            {
                return null;
            }
            if (isCur)
            {
                return curOtherData.selfHeroHpInfo.Find(p => p.info.uid == uid);
            }
            else
            {
                return pastOtherData.selfHeroHpInfo.Find(p => p.info.uid == uid);
            }
        }

        /// <summary>
        /// Resets all cycle state and removes the level-up, push and time-reset handlers.
        /// helpHeroData stays null until Init creates it again.
        /// </summary>
        public static void Clear()
        {
            DiffcultChange = false;
            heroLegendDataCurData = null;
            AllDatas.Clear();
            curOtherData = new HeroLegendOtherData();
            pastOtherData = new HeroLegendOtherData();
            storyPlayTemp = 0;
            helpHeroData = null;

            UserManager.OnLevelUpgrade -= OnLevelUpdate;
            SocketConnection.RemoveCommandListener("c2261", OnHelpFirend);
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }
        /// <summary>
        /// GetCurRunCycle runs first because ReqInit reads RuningTimeDef. While the mode is locked,
        /// only a level-up handler is attached, and it calls Init again. Each handler is removed
        /// before it is added, so repeated calls do not stack up duplicates.
        /// </summary>
        public static void Init(bool isTimeReset = false)
        {
            GetCurRunCycle();
            if (LevelOpenVerify.IsOpen(FuncFixedId.HERO_LEGEND, false))
            {
                UserManager.OnLevelUpgrade -= OnLevelUpdate;

                helpHeroData = new HeroLegendHelpHeroData();
                if (HeroLegendTimeDefined.GetInstance().defs.Count > 0)
                {
                    // The current-cycle request is sent only when at least one time definition
                    // exists. The history request is sent regardless.
                    ReqInit(isTimeReset);
                }

                ReqGetHistoryInitInfo(false);

                SocketConnection.AddCommandListener("c2261", OnHelpFirend);
            }
            else
            {
                UserManager.OnLevelUpgrade -= OnLevelUpdate;
                UserManager.OnLevelUpgrade += OnLevelUpdate;
            }

            TimeManager.RemoveTimeResetListener(OnTimeReset);
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        /// <summary>
        /// Handles the "c2261" push. It adds reinforceNum to the award and caps it at
        /// reinforceMaxNum. With award 8, a step of 3 and a max of 10, the sum 11 is clamped to 10.
        /// </summary>
        public static void OnHelpFirend(SpRpcResult obj)
        {
            helpHeroData.award += HotProjectDefined.heroLegend_reinforceNum;
            if (helpHeroData.award > HotProjectDefined.heroLegend_reinforceMaxNum)
            {
                helpHeroData.award = HotProjectDefined.heroLegend_reinforceMaxNum;
            }
            OnHelpFirendPush?.Invoke();
        }

        /// <summary>
        /// A definition counts as running when startTime &lt;= now &lt; endTime, measured against
        /// the zero-refresh local time.
        /// </summary>
        static void GetCurRunCycle()
        {
            var defs = HeroLegendTimeDefined.GetInstance().defs;
            RuningTimeDef = new List<HeroLegendTimeDefintion>();
            DateTime now = TimeManager.GetZeroRefreshLocalDateTime();
            for (int i = 0; i < defs.Count; i++)
            {
                var def = defs[i];
                if (now >= def.startTime && now < def.endTime)
                {
                    RuningTimeDef.Add(def);
                }
            }
        }

        /// <summary>
        /// Both arguments are ignored. Any level upgrade re-runs Init, which also removes this
        /// handler once the mode opens.
        /// </summary>
        public static void OnLevelUpdate(uint arg1, uint arg2)
        {
            Init();
        }
        /// <summary>
        /// A hero is refused when its level is below the node's limit. It is also refused when it
        /// is recorded as fighting in another node that is not a prerequisite of levelDef. Nodes
        /// are matched by reference through GetNode, so LevelDatas must hold dupIds that the
        /// definition knows.
        /// </summary>
        public static bool IsHeroCanFightIn(Property.HeroInfo heroInfo, HeroLegendLevelNodeDefintion levelDef)
        {
            var _data = GetDataById(levelDef.id);
            if (heroInfo.level < levelDef.limit)
            {
                return false;
            }
            for (int i = 0; i < _data.LevelDatas.Count; i++)
            {
                var node = _data.LevelDatas[i];
                var lockDef = _data.levelDef.GetNode(node.dupId);
                if (levelDef != lockDef
                    && !IsPreNode(levelDef, lockDef))
                {
                    if (node.fightHeros.Contains(heroInfo.uid))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Projects each friend entry to its HeroInfo. The uids of these HeroInfos carry
        /// AddHeroOffset.
        /// </summary>
        public static List<Property.HeroInfo> GetAllAddHero()
        {
            List<Property.HeroInfo> friendHeroes = new List<HeroInfo>();
            for (int i = 0; i < helpHeroData.friendHeroInfo.Count; i++)
            {
                friendHeroes.Add(helpHeroData.friendHeroInfo[i].heroInfo);
            }
            return friendHeroes;
        }

        /// <summary>
        /// Performs the same checks as GetAllCanFightHero for a single hero, in order: level limit,
        /// hp at or below 0, then locked in an unrelated node. When showTip is true, the first
        /// failing check shows a float tip. For the locked case, GetHeroState names the deepest
        /// node the hero is fighting in.
        /// </summary>
        public static Boolean CanNomalHeroFight(Property.HeroInfo info, HeroLegendLevelNodeDefintion levelDef, Boolean showTip = false)
        {
            var _data = GetDataById(levelDef.id);
            var diffcult = _data.diffcultDef;

            var allhero = HotfixHeroManager.GetCanFightHeroList();
            List<UInt32> heroUidList = new List<UInt32>();
            // Collects uids of heroes recorded in nodes of the current difficulty that are neither
            // levelDef itself nor one of its prerequisites, reached recursively through preLevel.
            // Heroes spent on the path leading to this node stay usable.
            for (int i = 0; i < diffcult.nodes.Count; i++)
            {
                var lockLevel = diffcult.nodes[i];
                var isCurrent = (levelDef == lockLevel);
                var isPrevious = false;
                isPrevious = IsPreNode(levelDef, lockLevel);
                if (!isCurrent && !isPrevious)
                {
                    if (_data != null && _data.LevelDatas != null)
                    {
                        var data = _data.LevelDatas.Find(p => p.dupId == lockLevel.dupId);
                        if (data != null && data.fightHeros != null && data.fightHeros.Count > 0 && !IsPreNode(levelDef, lockLevel))
                        {
                            foreach (var item in data.fightHeros)
                            {
                                if (!heroUidList.Contains(item))
                                {
                                    heroUidList.Add(item);
                                }
                            }
                        }
                    }
                }
            }

            if (info.level < levelDef.limit)
            {
                if (showTip)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("等级不足"));
                }
                return false;
            }

            var state = _data.otherData.selfHeroHpInfo.Find(p => p.info.uid == info.uid);

            if (state != null && state.hpRatio <= 0)
            {
                if (showTip)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已经死亡"));
                }
                return false;
            }

            if (heroUidList.Contains(info.uid))
            {
                if (showTip)
                {
                    var dupId = GetHeroState(info, levelDef.id);
                    if (dupId != 0 && showTip)
                    {
                        var def = _data.levelDef.GetNode(dupId);
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}战斗中"), def.dupName));
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts from HotfixHeroManager's fight-ready list and removes heroes that are under the
        /// level limit, dead in this cycle's hp list, or locked in unrelated nodes. If the node
        /// defines a help hero, its monster-built HeroInfo is appended.
        /// </summary>
        public static List<HeroInfo> GetAllCanFightHero(HeroLegendLevelNodeDefintion levelDef)
        {
            var _data = GetDataById(levelDef.id);
            var diffcult = _data.diffcultDef;

            var allhero = HotfixHeroManager.GetCanFightHeroList();
            List<UInt32> heroUidList = new List<UInt32>();
            for (int i = 0; i < diffcult.nodes.Count; i++)
            {
                var lockLevel = diffcult.nodes[i];
                var isCurrent = (levelDef == lockLevel);
                var isPrevious = false;

                isPrevious = IsPreNode(levelDef, lockLevel);

                if (!isCurrent && !isPrevious)
                {
                    if (_data != null && _data.LevelDatas != null)
                    {
                        var data = _data.LevelDatas.Find(p => p.dupId == lockLevel.dupId);
                        if (data != null && data.fightHeros != null && data.fightHeros.Count > 0 && !IsPreNode(levelDef, lockLevel))
                        {
                            foreach (var item in data.fightHeros)
                            {
                                if (!heroUidList.Contains(item))
                                {
                                    heroUidList.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            // Iterates backwards so RemoveAt does not shift elements that have not been checked
            // yet.
            for (int i = allhero.Count - 1; i >= 0; i--)
            {
                if (allhero[i].level < levelDef.limit)
                {
                    allhero.RemoveAt(i);
                    continue;
                }

                //死亡的也会被去掉
                var state = _data.otherData.selfHeroHpInfo.Find(p => p.info.uid == allhero[i].uid);

                if (state != null && state.hpRatio <= 0)
                {
                    allhero.RemoveAt(i);
                    continue;
                }

                if (heroUidList.Contains(allhero[i].uid))
                {
                    allhero.RemoveAt(i);
                    continue;
                }
            }
            if (levelDef.delpHero != 0)
            {
                var _addHero = GetMonsterHero(levelDef.delpHero);
                allhero.Add(_addHero);
            }
            return allhero;
        }

        /// <summary>
        /// False when the node has no help hero. Otherwise the hero is alive unless this node's
        /// record stores helpHeroHp as 0. ParseLevelData defaults that value to 10000 when the
        /// reply omits it.
        /// </summary>
        public static bool GetAddHeroIsLive(HeroLegendLevelNodeDefintion levelDef, HeroLegendData data)
        {
            if (levelDef.delpHero == 0)
            {
                return false;
            }
            bool isLive = true;
            var lastFight = data.LevelDatas.Find(p => p.dupId == levelDef.dupId);
            if (lastFight != null && lastFight.helpHeroHp == 0)
            {
                isLive = false;
            }
            return isLive;
        }

        /// <summary>
        /// Builds a HeroInfo from the monster definition with uid 0, which matches the help-hero
        /// slot in formations, and caches it for that monster id. Returns null when the monster id
        /// is unknown.
        /// </summary>
        public static Property.HeroInfo GetMonsterHero(uint monsterId)
        {
            if (addHeromMonsterId == monsterId)
            {
                return addHeroTemp;
            }
            var monster = MonsterDefined.GetInstance().GetMonsterDefinition(monsterId);
            if (monster != null)
            {
                var info = new HeroInfo()
                {
                    unitId = monster.unitId,
                    rank = monster.rank,
                    level = monster.level,
                };
                info.uid = 0;
                HotHeroInfo.SetHeroLegendAddHero(info, true);
                addHeroTemp = info;
                addHeromMonsterId = monsterId;
                return addHeroTemp;
            }
            return null;
        }

        /// <summary>
        /// Returns the dupId of the deepest node, by node.deep, whose fight list contains the hero,
        /// or 0 if there is none. If the hero is in nodes at deep 1 and deep 3, the deep-3 dupId is
        /// returned. It also returns 0 while no cycle is running.
        /// </summary>
        public static uint GetHeroState(Property.HeroInfo heroInfo, uint timeDefId)
        {
            if (RuningTimeDef != null && RuningTimeDef.Count > 0 && RuningTimeDef[0] != null)
            {
                var _data = GetDataById(timeDefId);
                var diffcult= _data.diffcultDef;
                int deep = -1;
                UInt32 dupId = 0;
                for (int i = 0; i < diffcult.nodes.Count; i++)
                {
                    var node = diffcult.nodes[i];
                    var levelData = _data.LevelDatas.Find(p => p.dupId == node.dupId);
                    //在其中则是战斗中
                    if (levelData != null && levelData.fightHeros != null && deep < node.deep)
                    {
                        if (levelData.fightHeros.Contains(heroInfo.uid)) {
                            deep = node.deep;
                            dupId = node.dupId;
                        }
                    }
                }
                return dupId;
            }
            return 0;
        }
        /// <summary>
        /// Depth-first search up the preLevel links: true when lockLevel is a direct or indirect
        /// prerequisite of levelDef, compared by reference.
        /// </summary>
        static bool IsPreNode(HeroLegendLevelNodeDefintion levelDef, HeroLegendLevelNodeDefintion lockLevel)
        {
            bool isFind = false;
            if (levelDef.preLevel != null)
            {
                if (levelDef.preLevel.Contains(lockLevel))
                {
                    return true;
                }
                foreach (var preLevel in levelDef.preLevel)
                {
                    isFind = IsPreNode(preLevel, lockLevel);
                    if (isFind)
                    {
                        return isFind;
                    }
                }
            }
            return isFind;
        }

        /// <summary>
        /// 是否能挑战这一关
        /// </summary>
        public static Boolean CanFightLevel(HeroLegendLevelNodeDefintion _def, Boolean showTips = false)
        {
            var _ret = true;
            HeroLegendNode lastFight = null;
            var _data = GetDataById(_def.id);
            if (_data.LevelDatas != null)
            {
                lastFight = _data.LevelDatas.Find(p => p.dupId == _def.dupId);
            }
            if (_data.curDiffcut > _def.difficulty)
            {
                if (showTips)
                {
                    UIManager.ShowFloatTips("已经通过,不能挑战");
                }
                return false;
            }
            if (lastFight != null && lastFight.isPass)
            {
                if (showTips)
                {
                    UIManager.ShowFloatTips("已经通过,不能挑战");
                }
                _ret = false;
                return _ret;
            }
            if (_def.preLevel != null && _def.preLevel.Count > 0)//前置任务
            {
                for (int i = 0; i < _def.preLevel.Count; i++)
                {
                    var preLevelDef = _def.preLevel[i];
                    lastFight = _data.LevelDatas.Find(p => p.dupId == preLevelDef.dupId);
                    if (lastFight == null || !lastFight.isPass)
                    {
                        if (showTips)
                        {
                            UIManager.ShowFloatTips("前置关卡未完成,无法挑战");
                        }
                        _ret = false;
                        return _ret;
                    }
                }
            }

            return _ret;

        }

        /// <summary>
        /// Sums fightPower over the listed heroes that HeroManager knows. While each value is read,
        /// passHotData["Pet"] is set to the first formation pet's uid, and it is reset to "0"
        /// afterwards. Entries HeroManager does not know, such as help or friend heroes, add
        /// nothing. A null or empty list returns 0.
        /// </summary>
        public static long GetAllFightPower(List<HeroInfo> list)
        {
            long fightPower = 0;
            uint myPetUid = 0;
            var fightSetting = HotFightSettingHandler.HeroLegendSetting.info;

            if (list== null || list.Count == 0)
            {
                return 0;
            }
            if (fightSetting != null && fightSetting.petList.Count > 0)
            {
                myPetUid = fightSetting.petList[0].uid;
            }
            if (myPetUid != 0)
            {
                PetNewManager.GetPetInfoByUid(myPetUid);
            }
            //设置宠物
            for (int i = 0; i < list.Count; i++)
            {
                var _heroInfo_ = HeroManager.GetInfoByUid(list[i].uid);

                if (_heroInfo_ != null)  //假设伙伴不在 随机突破的时候 报错
                {
                    _heroInfo_.passHotData["Pet"] = myPetUid.ToString();
                    try
                    {
                        fightPower += _heroInfo_.fightPower;
                    }
                    catch
                    {

                    }
                    _heroInfo_.passHotData["Pet"] = "0";
                }
            }
            return fightPower;
        }
        /// <summary>
        /// Acts only on the zero-hour reset. The push listener is removed before Init adds it
        /// again. Init(true) also makes the init reply fetch the friend hero list. Revive flags,
        /// fight counts and used friends are reset before NextDay is raised.
        /// </summary>
        static void OnTimeReset(TimeResetType resetType)
        {
            if (resetType == TimeResetType.Zero)
            {
                SocketConnection.RemoveCommandListener("c2261", OnHelpFirend);
                Init(true);
                pastOtherData.isCover = false;
                pastOtherData.fightTime = 0;

                curOtherData.isCover = false;
                curOtherData.fightTime = 0;
                helpHeroData?.usedFirend.Clear();
                NextDay?.Invoke();
            }
        }
        /// <summary>
        /// If no current data exists yet, it is created for the first running cycle. The difficulty
        /// seen before the request is captured, so a fight-end refresh can set DiffcultChange when
        /// the reply moves it. The callback parses levels, shop and other info, then the friend
        /// help fields. Each part is written only when the reply carries that field.
        /// </summary>
        public static void ReqInit(bool isTimeReset, bool isFightEnd = false)
        {
            var _data = GetCurData();

            uint curDiffecut = 0;
            if (_data != null)
            {
                curDiffecut = _data.curDiffcut;
            }
            else if (RuningTimeDef.Count > 0)
            {
                var timeDef = RuningTimeDef[0].id;
                _data = new HeroLegendData(timeDef);
                _data.Reset();
                AllDatas[timeDef] = _data;
                heroLegendDataCurData = _data;
            }
            Action<SpRpcResult> suc = (spRpc) =>
            {
                var result = spRpc.Data;

                if (_data != null)
                {
                    ParseLevelData(_data, result);
                    ShopFromProto(spRpc, _data);
                    // Runs after ParseLevelData so a difficulty whose nodes are all passed is
                    // advanced locally.
                    CheckLevelDiffcultIsPass(_data);
                }
                ParseOtherInfo(spRpc, curOtherData);

                if (spRpc.Data["FriendHeroUid"] != null)
                {
                    var roleId = spRpc.Data["FriendHeroUid"].AsUint();
                    helpHeroData.helpHeroUid = roleId;
                }
                if (spRpc.Data["FriendHeroUsed"] != null)
                {
                    var used = SpUtil.ToUintList(spRpc.Data["FriendHeroUsed"]);
                    helpHeroData.usedFirend = used;
                }
                if (spRpc.Data["ReinforceNum"] != null)
                {
                    var reinforce = spRpc.Data["ReinforceNum"].AsUint();
                    helpHeroData.award = reinforce;
                }
                if (isFightEnd)
                {
                    if (curDiffecut != _data.curDiffcut)
                    {
                        DiffcultChange = true;
                    }
                }
                //更新当前数据需要更新选择显示的模块
                if (_data == GetSelectData())
                {
                    OnSelectInfoRefresh?.Invoke();
                }
                OnInit?.Invoke();

                if (isTimeReset)
                {
                    ReqGetFriendAddHero();
                }
            };
            SocketConnection.SendAsync("c4455", null, suc);
        }


        /// <summary>
        /// Uses the five-o'clock refresh time with the window startTime &lt; now &lt;= endTime,
        /// which differs from GetCurRunCycle's clock and boundaries. Returns false when there is no
        /// current data.
        /// </summary>
        public static Boolean CheckTime()
        {
            DateTime now = TimeManager.GetFiveRefreshLocalDateTime();
            if (GetCurData() != null)
            {
                if (GetCurData().timeDef.startTime < now && GetCurData().timeDef.endTime >= now)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Part 0 is always unlocked. Otherwise the method finds the first node, scanning
        /// difficulties in order, whose openPartId matches the part. The part is unlocked once the
        /// cycle's difficulty is past that node's difficulty. At the same difficulty, it is
        /// unlocked only if that node's record is passed.
        /// </summary>
        public static Boolean IsUnLockStory(HeroLegendStoryDefintion def)
        {
            var _data = GetDataById(def.id);

            if (def.partId == 0)
            {
                return true;
            }
            var defLevel = HeroLegendLevelDefined.GetInstance().defs.Find(p => p.id == def.id);
            if (_data == null)
            {
                return false;
            }
            HeroLegendLevelNodeDefintion lockNode = null;
            foreach (var diffult in defLevel.diffcults)
            {
                bool isFind = false;
                foreach (var node in diffult.nodes)
                {
                    if (node.openPartId == def.partId)
                    {
                        lockNode = node;
                        isFind = true;
                        break;
                    }
                }
                if (isFind)
                {
                    break;
                }
            }
            if (lockNode == null)
            {
                return false;
            }
            if (_data.curDiffcut > lockNode.difficulty)
            {
                return true;
            }
            else if (_data.curDiffcut == lockNode.difficulty)
            {
                if (_data.LevelDatas != null)
                {
                    var data = _data.LevelDatas.Find(p => p.dupId == lockNode.dupId);
                    if (data != null)
                    {
                        return data.isPass;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The hp list is replaced only when the reply has MyHpList. Entries for heroes the local
        /// HeroManager does not know are dropped. hp is stored as a ratio over 10000, so 2500
        /// becomes 0.25; an entry without hp keeps the default ratio. IsCover and FightTimes are
        /// written only when present.
        /// </summary>
        public static void ParseOtherInfo(SpRpcResult spRpc, HeroLegendOtherData otherData)
        {
            var result = spRpc.Data;
            if (result != null)
            {
                if (result["MyHpList"] != null)
                {
                    otherData.selfHeroHpInfo.Clear();
                    otherData.selfHeroHpInfoDic.Clear();
                    var infolist = SpUtil.ToSpObjectArray(result["MyHpList"]);
                    foreach (var item in infolist)
                    {
                        if (item["Uid"] != null)
                        {
                            var heroInfo = HeroManager.GetInfoByUid(item["Uid"].AsUint());
                            if (heroInfo != null)
                            {
                                HeroPathHeroInfo state = new HeroPathHeroInfo();
                                state.info = heroInfo;
                                if (item["hp"] != null)
                                {
                                    var hpRatio = item["hp"].AsInt() / 10000.0f;
                                    state.hpRatio = hpRatio;
                                }

                                otherData.selfHeroHpInfo.Add(state);
                                otherData.selfHeroHpInfoDic.Add(state.info.uid, state);
                            }
                        }
                    }
                }
                if (result["IsCover"] != null)
                {
                    otherData.isCover = result["IsCover"].AsBoolean();
                }

                if (result["FightTimes"] != null)
                {
                    otherData.fightTime = result["FightTimes"].AsUint();
                }
            }
        }

        /// <summary>
        /// LevelDatas is always cleared, even when LevelList is missing, so the reply fully
        /// replaces the node records. Items without DupId are skipped. An enemy's hp defaults to
        /// HpMax when Hp is missing, and neither is set without HpMax. helpHeroHp defaults to 10000
        /// unless HelpHeroHp is sent.
        /// </summary>
        static void ParseLevelData(HeroLegendData data, SpObject dataObj)
        {
            if (dataObj["Diff"] != null)
            {
                data.levelData.curDiffcut = dataObj["Diff"].AsUint();
            }
            data.LevelDatas.Clear();
            if (dataObj["LevelList"] != null)
            {
                var infolist = SpUtil.ToSpObjectArray(dataObj["LevelList"]);
                foreach (var item in infolist)
                {
                    if (item["DupId"] != null)
                    {
                        var info = new HeroLegendNode();
                        info.dupId = item["DupId"].AsUint();
                        if (item["IsPass"] != null)
                        {
                            bool isPass = item["IsPass"].AsBoolean();
                            info.isPass = isPass;
                        }
                        if (item["Hero"] != null)
                        {
                            var fights = SpUtil.ToUintArray(item["Hero"]);
                            info.fightHeros.AddRange(fights);
                        }
                        data.LevelDatas.Add(info);
                        if (item["EnemyList"] != null)
                        {
                            var enemyList = SpUtil.ToSpObjectArray(item["EnemyList"]);
                            foreach (var _item in enemyList)
                            {
                                if (_item["Id"] != null)
                                {
                                    var enemyInfo = new HeroLegendEnenmyInfo();
                                    if (info.heroPathPVEEnenmyInfo == null)
                                    {
                                        info.heroPathPVEEnenmyInfo = new List<HeroLegendEnenmyInfo>();
                                    }
                                    info.heroPathPVEEnenmyInfo.Add(enemyInfo);
                                    enemyInfo.id = _item["Id"].AsUint();
                                    if (_item["Pos"] != null)
                                    {
                                        var pos = _item["Pos"].AsUint();
                                        enemyInfo.pos = pos;
                                    }
                                    if (_item["HpMax"] != null)
                                    {
                                        var maxHp = _item["HpMax"].AsLong();
                                        enemyInfo.hpMax = maxHp;
                                        if (_item["Hp"] != null)
                                        {
                                            var curHp = _item["Hp"].AsLong();
                                            enemyInfo.hp = curHp;
                                        }
                                        else
                                        {
                                            enemyInfo.hp = maxHp;
                                        }
                                    }
                                }
                            }
                        }


                        info.helpHeroHp = 10000;
                        if (item["HelpHeroHp"] != null)
                        {
                            info.helpHeroHp = item["HelpHeroHp"].AsUint();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each shop field is updated only when it is present. The shop list is rebuilt only when
        /// ShopList is sent, and IsGet counts as bought only when it equals 1.
        /// </summary>
        static void ShopFromProto(SpRpcResult result, HeroLegendData info)
        {

            if (result.Data["ShopLastTime"] != null)
            {
                info.otherData.ShopLastTime = TimeUtil.ToServerLocalDateTime(result.Data["ShopLastTime"].AsLong());
            }
            if (result.Data["ShopTimes"] != null)
            {
                info.otherData._useShopTime = result.Data["ShopTimes"].AsInt();
            }
            if (result.Data["ShopList"] != null)
            {
                info.otherData.shopInfo.Clear();
                var arr = SpUtil.ToSpObjectArray(result.Data["ShopList"]);
                if (arr != null)
                {
                    foreach (var item in arr)
                    {
                        if (item["AwardId"] != null)
                        {
                            var data = new HomeworldShopInfo();
                            data.awardId = item["AwardId"].AsUint();
                            info.otherData.shopInfo.Add(data);
                            if (item["Pos"] != null)
                            {
                                data.pos = item["Pos"].AsInt();
                            }
                            if (item["IsGet"] != null)
                            {
                                data.hasGet = item["IsGet"].AsInt() == 1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// When the stored difficulty equals curDiffcut and every node of diffcultDef has a passed
        /// record, curDiffcut is raised by one and the check repeats. A difficulty with no nodes
        /// counts as passed. The repeat stops at once unless diffcultDef now reports the new value.
        /// </summary>
        public static void CheckLevelDiffcultIsPass(HeroLegendData data)
        {
            if (data != null)
            {
                var isPass = true;
                if (data.diffcultDef.difficulty == data.curDiffcut)
                {
                    for (int i = 0; i < data.diffcultDef.nodes.Count; i++)
                    {
                        var node = data.diffcultDef.nodes[i];
                        var lastFight = data.LevelDatas.Find(p => p.dupId == node.dupId);
                        if (lastFight == null || !lastFight.isPass)
                        {
                            isPass = false;
                            break;
                        }
                    }
                }
                else
                {
                    return;
                }
                if (isPass)
                {
                    data.levelData.curDiffcut += 1;
                    CheckLevelDiffcultIsPass(data);
                }
            }
        }

        /// <summary>
        /// The end-of-event check applies only when the viewed cycle is the current one. The
        /// formation is saved before sending: under SpFormation when the node has a help hero,
        /// otherwise under the cycle id. The callback counts the fight, builds battleResultInfo
        /// from the IsWin flag and collected items, then either shows the result panel (skip) or
        /// starts the fight playback. It records the used friend, raises the fight events and
        /// refreshes through ReqInit with isFightEnd set.
        /// </summary>
        public static void ReqFightNodeCur(uint dupId, Boolean isSkipFight)
        {
            if (GetSelectData() == GetCurData())
            {
                if (CheckTime() == false)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("英雄传奇已结束"));
                    return;
                }
            }
            var _data = GetSelectData();
            bool isCur = IsCurCycle(_data.TimeId);
            var nodeDef = _data.diffcultDef.GetNode(dupId);

            // Paired with PropertyManager.GetAllList in the callback, whose list ParseDrop turns
            // into battleResultInfo drops.
            PropertyManager.OpenGet();
            var fightSettingInfo = HotFightSettingHandler.HeroLegendSetting.info;
            if (fightSettingInfo == null)
            {
                return;
            }
            SpObject data = new SpTable(
                        "DupId", dupId
                        );
            var heroList = new List<SpObject>();
            var petList = new List<SpObject>();
            var otherDataTemp = new FightOtherData();
            EncodeFightParm(isCur, nodeDef, fightSettingInfo, heroList, petList, otherDataTemp);
            data.Insert("HeroList", new SpList<SpObject>(heroList));
            data.Insert("PetList", new SpList<SpObject>(petList));
            FightManager.AddLookFight();

            if (nodeDef.delpHero != 0)
            {
                SaveFightSetting(SpFormation);
            }
            else
            {
                SaveFightSetting(GetSelectData().TimeId);
            }
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                _data.otherData.fightTime += 1;
                battleResultInfo = new Duplicate.BattleResultInfo();
                var getInfos = PropertyManager.GetAllList();
                if (r.Data != null && r.Data["IsWin"] != null)
                {
                    bool _result = r.Data["IsWin"].AsBoolean();
                    battleResultInfo.isWin = _result;
                    if (_result == true)
                    {
                        // Only a win stores a story dialog for a node that opens a story part.
                        CheckPlayDialog(nodeDef);
                    }
                    ParseDrop(getInfos);
                }
                if (isSkipFight)
                {
                    FightManager.RemoveLookFight();
                    battleResultInfo.isSkipFight = true;
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
                    UIManager.HideModule(typeof(HeroLegendOpponentPanel).Name);
                }
                else
                {
                    battleResultInfo.isSkipFight = false;
                    FightManager.LookFight(new Scene.SceneFightInfo()
                    {
                        fightWayType = FightWayType.HeroLegend,
                        sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition(),
                    });
                }

                if (otherDataTemp.useFriendHero != 0)
                {
                    helpHeroData.usedFirend.Add(otherDataTemp.useFriendHero);
                }
                HotFightBaseDecode.fightWayType = FightWayType.HeroLegend;
                OnFightEnd?.Invoke(isSkipFight);
                OnSelectFightEnd?.Invoke(isSkipFight);
                // isFightEnd is true so the refresh compares curDiffcut with its value before the
                // request and raises DiffcultChange.
                ReqInit(false, true);
            };
            if (HotFightSettingHandler.HeroLegendSetting.info == null)
            {
                return;
            }
            SocketConnection.SendAsyncDiscRetry("c4456", data, suc);
        }

        /// <summary>
        /// The viewed cycle decides the route: the current cycle uses "c4456", and any other
        /// selected cycle uses the history request "c4496", which also carries the cycle id.
        /// </summary>
        public static void ReqFightNode(uint dupId, Boolean isSkipFight = false)
        {
            if (GetSelectData() == GetCurData())
            {
                ReqFightNodeCur(dupId, isSkipFight);
            }
            else
            {
                ReqEnterFightHistory(dupId, isSkipFight);
            }
        }
        public static void ReqRevive()
        {
            if (GetSelectData() == GetCurData())
            {
                ReqCurRevive();
            }
            else
            {
                ReqHistoryRevive();
            }
        }

        /// <summary>
        /// After a successful revive, the hp list and every node's fight list are cleared locally
        /// so all heroes are free again, and ReqInit then reloads the authoritative state. Refused
        /// when the event window has closed.
        /// </summary>
        static void ReqCurRevive()
        {
            if (CheckTime() == false)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("英雄传奇已结束"));
                return;
            }
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                curOtherData.isCover = true;
                curOtherData.selfHeroHpInfo.Clear();

                var allData = GetCurData();
                foreach (var item in allData.LevelDatas)
                {
                    item.fightHeros.Clear();
                }

                // Compared by reference: the revive event reaches the viewed cycle's UI only when
                // its other data is the current-cycle object.
                if (curOtherData == GetSelectData().otherData)
                {
                    OnSelectDataRevive?.Invoke();
                }
                OnReqRevive?.Invoke();
                ReqInit(false, false);
            };
            SocketConnection.SendAsyncDiscRetry("c4457", null, suc);
        }
        /// <summary>
        /// After the purchase, the given positions are marked as bought. Once every shop item is
        /// bought, the list is emptied. With items at positions 1, 2, 3, buying [1, 2] keeps the
        /// list, and a later purchase of [3] clears it.
        /// </summary>
        public static void ReqBuyShopItem(List<UInt32> pos)
        {
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                var data = GetCurData();
                foreach (var item in curOtherData.shopInfo)
                {
                    if (pos.Contains((UInt32)item.pos))
                    {
                        item.hasGet = true;
                    }
                }
                bool clear = true;
                foreach (var item in curOtherData.shopInfo)
                {
                    if (item.hasGet == false)
                    {
                        clear = false;
                        break;
                    }
                }
                if (clear == true)
                {
                    curOtherData.shopInfo.Clear();
                }

                OnReqBuyShopItem?.Invoke();
            };

            SocketConnection.SendAsyncDiscRetry("c4490", new SpTable(
                "Pos", new SpList<UInt32>(pos)
                ), suc);
        }
        public static void ReqCloseShop()
        {
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                curOtherData.shopInfo.Clear();
                OnReqCloseShop?.Invoke();
            };
            SocketConnection.SendAsyncDiscRetry("c4491", null, suc);
        }

        /// <summary>
        /// The selected uid is stored only after the request succeeds.
        /// </summary>
        public static void ReqChooseAddHero(UInt32 uid)
        {
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                helpHeroData.helpHeroUid = uid;

                OnReqChooseAddHero?.Invoke();
            };
            SocketConnection.SendAsyncDiscRetry("c4492", new SpTable("Uid", uid
                ), suc);
        }
        /// <summary>
        /// The friend list is emptied before the request, so readers see an empty list until the
        /// reply arrives. Only entries with UnitId become help heroes. friendData.uid keeps the uid
        /// sent by the reply, while the HeroInfo gets AddHeroOffset + roleId so it stays apart from
        /// own hero uids. EncodeFightParm maps the offset uid back to friendData.uid.
        /// </summary>
        public static void ReqGetFriendAddHero()
        {
            helpHeroData.friendHeroInfo.Clear();
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                Qingame.Utils.LogUtil.TransformNetMesage(r.Data, "拉取好友英雄");
                var children = r.Data.ToArray();
                if (children != null)
                {
                    for (int i = 0; i < children.Length; i++)
                    {
                        var item = children[i];
                        var friendData = new FriendHero();
                        
                        if (item["RoleId"] != null)
                        {
                            friendData.roleId = item["RoleId"].AsUint();
                        }
                        if (item["Nickname"] != null)
                        {
                            friendData.NickName = item["Nickname"].AsString();
                        }
                        if (item["UnitId"] != null)
                        {
                            var unitId = item["UnitId"].AsUint();
                            var rank = item["Rank"].AsUint();
                            var level = item["Level"].AsUint();
                            
                            var unitInfo = new HeroInfo();

                            unitInfo.unitId = unitId;
                            unitInfo.rank = (byte)rank;
                            unitInfo.level = level;
                            unitInfo.passHotData["HeroLegendRoleId"] = friendData.roleId.ToString();
                            if (item["Uid"] != null)
                            {
                                //友军点击显示
                                var uidx = item["Uid"].AsUint();
                                friendData.uid = uidx;
                                unitInfo.uid = HeroLegendManager.AddHeroOffset + friendData.roleId;
                            }

                            friendData.heroInfo = unitInfo;
                            //服务器有透传时装的
                            HotHeroInfo.ParseClothShowFromProto(unitInfo,item);
                            helpHeroData.friendHeroInfo.Add(friendData);
                        }
                    }
                }
            };
            SocketConnection.SendAsyncDiscRetry("c4493", null, suc);
        }

        /// <summary>
        /// Like ReqCurRevive but for the viewed past cycle. It clears pastOtherData and the
        /// selected data's fight lists, then reloads through the history request without fight-end
        /// tracking.
        /// </summary>
        public static void ReqHistoryRevive()
        {
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                pastOtherData.isCover = true;
                pastOtherData.selfHeroHpInfo.Clear();

                var allData = GetSelectData();
                foreach (var item in allData.LevelDatas)
                {
                    item.fightHeros.Clear();
                }

                if (pastOtherData == GetSelectData().otherData)
                {
                    OnSelectDataRevive?.Invoke();
                }
                OnReqGetHistoryRevive?.Invoke();
                ReqGetHistoryInitInfo(false);
            };
            SocketConnection.SendAsyncDiscRetry("c4494", null, suc);
        }
        /// <summary>
        /// Fills pastOtherData and, for each id in PreList, creates the cycle's data if needed,
        /// parses its levels and advances passed difficulties. With isFightEnd, a difference
        /// between the selected difficulty before and after the reply sets DiffcultChange. The
        /// refresh event fires only when the viewed cycle is not the current one.
        /// </summary>
        public static void ReqGetHistoryInitInfo(bool isFightEnd)
        {
            var _data = GetSelectData();
            uint curDiffecut = 0;
            if (_data != null)
            {
                curDiffecut = GetSelectData().curDiffcut;
            }
            Action<SpRpcResult> suc = (spRpc) =>
            {
                ParseOtherInfo(spRpc, pastOtherData);

                if (spRpc.Data["PreList"] != null)
                {
                    var arr = SpUtil.ToSpObjectArray(spRpc.Data["PreList"]);
                    foreach (var item in arr)
                    {
                        var id = item["Id"].AsUint();
                        var _datas = GetDataById(id);
                        if (_datas == null)
                        {
                            _datas = new HeroLegendData(id);
                            _datas.Reset();
                            AllDatas[id] = _datas;
                        }
                        ParseLevelData(_datas, item);
                        CheckLevelDiffcultIsPass(_datas);
                    }
                }
                if (isFightEnd)
                {
                    if (curDiffecut != GetSelectData().curDiffcut)
                    {
                        DiffcultChange = true;
                    }
                }

                OnReqGetHistoryInitInfo?.Invoke();
                if (GetCurData() != GetSelectData())
                {
                    OnSelectInfoRefresh?.Invoke();
                }
            };
            SocketConnection.SendAsyncDiscRetry("c4495", null, suc);
        }
        /// <summary>
        /// After a successful claim, the award counter is reset to 0 and PropertyManager shows the
        /// items.
        /// </summary>
        public static void ReqGetAddHeroAward()
        {
            PropertyManager.OpenGet();
            Action<SpRpcResult> suc = (spRpc) =>
            {
                helpHeroData.award = 0;
                PropertyManager.ShowItemList();
                OnReqGetAwardBack?.Invoke();
            };
            SocketConnection.SendAsyncDiscRetry("c4497", null, suc);
        }

        /// <summary>
        /// Same flow as ReqFightNodeCur for a past cycle. It sends the cycle id with the dupId and
        /// always saves the formation under the cycle id. It refreshes through the history request
        /// with isFightEnd set. Unlike the current-cycle path, CheckPlayDialog runs whether or not
        /// IsWin is true.
        /// </summary>
        public static void ReqEnterFightHistory(uint dupId, Boolean isSkipFight)
        {
            var _data = GetSelectData();
            bool isCur = IsCurCycle(_data.TimeId);
            var nodeDef = _data.diffcultDef.GetNode(dupId);
            PropertyManager.OpenGet();
            var fightSettingInfo = HotFightSettingHandler.HeroLegendSetting.info;
            if (fightSettingInfo == null)
            {
                return;
            }
            SpObject data = new SpTable(
                                "DupId", dupId
                                , "Id", _data.TimeId
                                );
            var otherDataTemp = new FightOtherData();
            var heroList = new List<SpObject>();
            var petList = new List<SpObject>();
            EncodeFightParm(isCur, nodeDef, fightSettingInfo, heroList, petList, otherDataTemp);

            data.Insert("HeroList", new SpList<SpObject>(heroList));
            data.Insert("PetList", new SpList<SpObject>(petList));
            SaveFightSetting(GetSelectData().TimeId);
            FightManager.AddLookFight();
            Action<SpRpcResult> suc = delegate (SpRpcResult r)
            {
                _data.otherData.fightTime += 1;
                battleResultInfo = new Duplicate.BattleResultInfo();
                var getInfos = PropertyManager.GetAllList();
                if (r.Data != null && r.Data["IsWin"] != null)
                {
                    bool _result = r.Data["IsWin"].AsBoolean();
                    battleResultInfo.isWin = _result;
                    //这里可以对剧情内容解析
                    CheckPlayDialog(nodeDef);
                    ParseDrop(getInfos);
                }
                if (isSkipFight)
                {
                    FightManager.RemoveLookFight();
                    battleResultInfo.isSkipFight = true;
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
                    UIManager.HideModule(typeof(HeroLegendOpponentPanel).Name);
                }
                else
                {
                    battleResultInfo.isSkipFight = false;
                    FightManager.LookFight(new Scene.SceneFightInfo()
                    {
                        fightWayType = FightWayType.HeroLegend,
                        sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition(),
                    });
                }

                if (otherDataTemp.useFriendHero != 0)
                {
                    helpHeroData.usedFirend.Add(otherDataTemp.useFriendHero);
                }
                HotFightBaseDecode.fightWayType = FightWayType.HeroLegend;
                OnFightEnd?.Invoke(isSkipFight);
                OnSelectFightEnd?.Invoke(isSkipFight);
                ReqGetHistoryInitInfo(true);
            };
            if (HotFightSettingHandler.HeroLegendSetting.info == null)
            {
                return;
            }
            SocketConnection.SendAsyncDiscRetry("c4496", data, suc);
        }

        /// <summary>
        /// Copies each collected item into battleResultInfo.drops, so battleResultInfo must be
        /// created first, as both fight callbacks do.
        /// </summary>
        static void ParseDrop(List<ItemGetInfo> getInfos)
        {
            if (getInfos != null)
            {
                for (int i = 0; i < getInfos.Count; i++)
                {
                    Duplicate.DuplicateDropBoxInfo item = new Duplicate.DuplicateDropBoxInfo();
                    var getInfo = getInfos[i];
                    item.count = (int)getInfo.count;
                    item.id = getInfo.id;
                    item.propertyType = getInfo.type;
                    battleResultInfo.drops.Add(item);
                }
            }
        }

        /// <summary>
        /// For a node with openPartId, the story group with the node's id is looked up. The dialog
        /// of the matching part is kept in storyPlayTemp.
        /// </summary>
        static void CheckPlayDialog(HeroLegendLevelNodeDefintion nodeDef)
        {
            if (nodeDef.openPartId != 0)
            {
                var groupDef = HeroLegendLevelDefined.GetInstance().storyDefs.Find(p => p.id == nodeDef.id);
                if (groupDef != null)
                {
                    storyPlayTemp = groupDef.storys.Find(p => p.partId == nodeDef.openPartId).diaLogId;
                }
            }
        }


        /// <summary>
        /// Sorts each formation slot by uid. Uid 0 sends the node's help hero by UnitId only. Uids
        /// below AddHeroOffset are own heroes, which are skipped when dead, not fight-ready, locked
        /// in another node or unknown to HeroManager. Larger uids are friend heroes: they are
        /// skipped if that friend's role was already used, and otherwise send the friend's uid and
        /// RoleId and record the role in otherDataTemp. Pets with uid 0, including
        /// ReadFightSetting's reserved slot, or unknown to PetNewManager, are not sent.
        /// </summary>
        static void EncodeFightParm(Boolean isCur, HeroLegendLevelNodeDefintion nodeDef, FightSettingInfo fightSettingInfo, List<SpObject> heroList, List<SpObject> petList, FightOtherData otherDataTemp)
        {

            for (int i = 0; i < fightSettingInfo.list.Count; i++)
            {
                var fight = fightSettingInfo.list[i];
                if (fight.uid == 0)
                {
                    SpObject _item = new SpObject();
                    _item.Insert("UnitId", nodeDef.delpHero);
                    _item.Insert("CellIndex", fight.cellIndex);
                    heroList.Add(_item);
                    continue;
                }
                else if (fight.uid < HeroLegendManager.AddHeroOffset)
                {
                    HeroPathHeroInfo state = HeroLegendManager.GetHeroInfo(fight.uid, isCur);
                    if (state != null && state.info != null && (state.isDie || state.hpRatio <= 0))
                    {
                        //死亡就不能传了
                        continue;
                    }
                    //否则则为玩家的英雄
                    var heroInfo = HotfixHeroManager.GetCanFightHeroByUid(fight.uid);
                    if (heroInfo != null && IsHeroCanFightIn(heroInfo, nodeDef))
                    {
                        SpObject _item = new SpObject();
                        if (HeroManager.GetInfoByUid(fight.uid) == null)
                        {
                            UnityEngine.Debug.LogWarning("ReqFightNode->不存在的英雄:" + fight.uid);
                            continue;
                        }
                        _item.Insert("Uid", fight.uid);
                        _item.Insert("UnitId", fight.unitId);
                        _item.Insert("CellIndex", fight.cellIndex);
                        heroList.Add(_item);
                    }
                }
                else
                {
                    var _item = new SpObject();
                    //否则则为友军的英雄
                    var idx = helpHeroData.friendHeroInfo.Find(p => (p.heroInfo.uid == fight.uid));
                    if (idx != null)
                    {
                        if (helpHeroData.usedFirend.Contains(idx.roleId))
                        {
                            continue;
                        }
                        _item.Insert("Uid", idx.uid);
                        _item.Insert("UnitId", fight.unitId);
                        _item.Insert("CellIndex", fight.cellIndex);
                        _item.Insert("RoleId", idx.roleId);
                        otherDataTemp.useFriendHero = idx.roleId;
                        heroList.Add(_item);
                    }
                }

            }

            for (int i = 0; i < fightSettingInfo.petList.Count; i++)
            {
                var pet = fightSettingInfo.petList[i];
                if (pet != null)
                {
                    if (pet.uid == 0)
                    {
                        continue;
                    }
                    var petInfo = PetNewManager.GetPetInfoByUid(pet.uid);
                    if (petInfo != null)
                    {
                        SpObject _item = new SpObject();
                        _item.Insert("Uid", pet.uid);
                        _item.Insert("Id", petInfo.petId);
                        _item.Insert("CellIndex", pet.cellIndex);
                        petList.Add(_item);
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the shop fields of the reply into the current cycle's data, then raises
        /// OnReqRefreshShop.
        /// </summary>
        public static void ReqRefreshShop()
        {
            Action<SpRpcResult> suc = (spRpc) =>
            {
                var result = spRpc.Data;
                var dataResult = GetCurData();
                ShopFromProto(spRpc, dataResult);
                OnReqRefreshShop?.Invoke();

            };
            SocketConnection.SendAsyncDiscRetry("c4504", null, suc);
        }
    }
}
