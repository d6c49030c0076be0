/*
 * Keeps the client state for an arena mode and sends its server requests. In this mode the
 * player's heroes, pets and gear are replaced by server-described copies raised to maximum rank,
 * level and advancement. Init builds the fixed pet and equipment templates first. Then, when the
 * function is unlocked and the current 14-day period is open, ReqInit loads score, counters and
 * recruit offers, and ReqHeroList loads the hero library and saved teams. Every hero built here
 * passes through SetHeroFixed0 and SetHeroFixed, which read currencyEquipList, magicInfo and
 * artifactInfo, so those must be set first. Server replies update the shared static fields and
 * then raise one of the public Action callbacks, and ReLogining wipes that state and detaches the
 * listeners.
 */
using Qingame.Sproto;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.App.User;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils.Pool;

namespace Dalnoro.App.FairArena
{
    /// <summary>
    /// All members are static, so the data here is one shared copy per client session, kept until
    /// ReLogining clears it.
    /// </summary>
    public static class FairArenaManager
    {
        /// <summary>
        /// Values sent as "Type" in the "c4200" request; the callback in ReqSetHeroInfo branches on
        /// the same values to decide what Param1 to Param3 mean.
        /// </summary>
        public static int SetHeroEquipType = 1;
        public static int SetHeroSkillType = 2;
        public static int SetHeroGemStoneType = 3;
        public static int SetHeroFaerisType = 4;
        public static int SetHeroFurnitureType = 5;

        /// <summary>
        /// Key under which a hero's faerie id is stored as text in passHotData, and the key
        /// NewUnitParam copies that text to in the unit parameters.
        /// </summary>
        public static string FaeriesId = "FairFaeries";
        /// <summary>
        /// Key for the hero's List&lt;FairFurnitureInfo&gt; in emptyHotObject, reused as the unit
        /// parameter key in NewUnitParam.
        /// </summary>
        public static string Furniture = "FairFurniture";
        /// <summary>
        /// Cache behind DefaultFurniture; stays null until the first read and is not reset by
        /// ReLogining.
        /// </summary>
        public static Dictionary<int, uint> defaultFurniture = null;
        /// <summary>
        /// Maps furniture part numbers starting at 1 to the configured default ids, so an array
        /// holding a and b becomes {1: a, 2: b}. SetHeroFixed looks up parts 1 through
        /// FurnitureType.Ex, so the configured array needs at least that many entries or the
        /// dictionary lookup throws.
        /// </summary>
        public static Dictionary<int, uint> DefaultFurniture
        {
            get
            {
                if(defaultFurniture == null)
                {
                    defaultFurniture = new Dictionary<int, uint>();
                    for(int i = 0; i < HotProjectDefined.fairdefaultFurniture.Length; i++)
                    {
                        defaultFurniture.Add(i+1, HotProjectDefined.fairdefaultFurniture[i]);
                    }
                }
                return defaultFurniture;
            }
        }
        /// <summary>
        /// Faerie id given by SetHeroFixed to any hero whose passHotData has no faerie entry.
        /// </summary>
        public static uint DefaultFaeriseId = 301;
        /// <summary>
        /// Best tier reached, held as a rankId; ScorePush only ever lowers it, 0 means none yet,
        /// and IsCanGetFirst compares against it.
        /// </summary>
        public static uint topLevel = 0;

        /// <summary>
        /// Result of the last ReqFight, handed to the result panel when the fight is skipped.
        /// </summary>
        public static BattleResultInfo battleResInfo;

        public static int score;
        public static int rank;

        /// <summary>
        /// Once true, ClearFormations does nothing; SetInitInfo raises it when the init reply
        /// carries a score, and ReLogining lowers it.
        /// </summary>
        static bool _isClearFormations;

        /// <summary>
        /// Cached tier for the current score and rank, see levelDef; ClearInfo resets it so the
        /// next read rescans.
        /// </summary>
        private static FairArenaScoreRatioDefinition _levelDef;

        #region recruit
        /// <summary>
        /// Ids of configured arena heroes not yet owned, built lazily by isFull and reset to null
        /// by ClearList.
        /// </summary>
        private static List<uint> _leftHeroList = null;
        /// <summary>
        /// Fights already used from the free allowance; ReqFight raises this until it reaches
        /// fairFreeTimes and then takes from buyTimes instead.
        /// </summary>
        public static int fightTimes;
        public static int buyTimes;
        public static int refreshTimes;
        public static int invitationTimes;

        /// <summary>
        /// Owned arena heroes, each completed by SetHeroFixed; uid lookups rely on the 100000000 +
        /// unitId form it assigns.
        /// </summary>
        public static List<HeroInfo> heroList = new List<HeroInfo>();
        /// <summary>
        /// Pets built from configuration by SetPetList, each already maxed by SetPetFixed.
        /// </summary>
        public static List<PetNewInfo> petList = new List<PetNewInfo>();
        /// <summary>
        /// Fixed equipment from fairFixedEquip, filled by SetEquipList; SetHeroFixed0 adds a copy
        /// of each entry to every hero it prepares.
        /// </summary>
        public static List<EquipInfo> currencyEquipList = new List<EquipInfo>();

        /// <summary>
        /// Saved teams, one per fightWayType, as loaded by SetHeroLib and updated after a
        /// successful ReqSaveFormations.
        /// </summary>
        public static List<FightSettingInfo> formations = new List<FightSettingInfo>();
        /// <summary>
        /// Editing buffer read by SaveFormations3, which needs exactly three teams in it.
        /// </summary>
        public static List<FightSettingInfo> tempFormationList = new List<FightSettingInfo>();
        /// <summary>
        /// Teams of another player from ReqOtherFormations; otherId holds whose teams they are.
        /// </summary>
        public static List<FairArenaFormationInfo> otherUserList = new List<FairArenaFormationInfo>();
        public static uint otherId = 0;

        /// <summary>
        /// Raw unit ids of pending recruit offers from the init reply; recruitList holds the
        /// matching built heroes.
        /// </summary>
        public static List<uint> invitationList;
        public static List<HeroInfo> recruitList = new List<HeroInfo>();
        /// <summary>
        /// RankIds whose first-reach reward has been claimed; null means none.
        /// </summary>
        public static List<uint> firstReward;

        /// <summary>
        /// Own fight records together with their fetch time, so HasRecord can tell whether they are
        /// under 180 seconds old.
        /// </summary>
        private static List<ArenaRecordInfo> _myRecordList;
        private static DateTime _myRecordTime;

        /// <summary>
        /// Scene for the next fight, picked at random on the first read of sceneDef and dropped
        /// after each fight and on relogin, so the following fight gets a new pick.
        /// </summary>
        private static SceneFightDefinition _sceneDef;
        public static SceneFightDefinition sceneDef
        {
            get
            {
                if(_sceneDef == null)
                {
                    _sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                }
                return _sceneDef;
            }
        }
        /// <summary>
        /// Per-tier player counts from ReqGetRankNum, each stamped with the server time it arrived.
        /// </summary>
        private static List<FairArenaRankNumInfo> _rankNumList = new List<FairArenaRankNumInfo>();

        /// <summary>
        /// Returns the cached count for rankId in num and says whether it is still fresh. A count
        /// fetched 120 seconds ago gives true; one fetched 400 seconds ago still sets num but
        /// returns false, so the caller can tell a new ReqGetRankNum is due. An unknown rankId
        /// yields 0 and false.
        /// </summary>
        public static bool IsRankNum(uint rankId, out int num)
        {
            num = 0;
            FairArenaRankNumInfo info = _rankNumList.Find((p) => { return p.rankId == rankId; });
            if (info == null)
            {
                return false;
            }
            num = info.num;
            if ((TimeManager.GetServerLocalDateTime() - info.time).TotalSeconds < 300)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extension reading the faerie id stored under FaeriesId; returns 0 when the key is
        /// missing or the text is not a valid uint.
        /// </summary>
        public static uint GetFairFaeriesId(this HeroInfo info)
        {
            uint faeId;
            if(info.passHotData.ContainsKey(FaeriesId) && uint.TryParse(info.passHotData[FaeriesId], out faeId))
            {
                return faeId;
            }
            return 0;
        }

        /// <summary>
        /// Extension returning the furniture list under the Furniture key, or null when
        /// emptyHotObject is null, the key is absent or the value has another type.
        /// </summary>
        public static List<FairFurnitureInfo> GetFairFurniture(this HeroInfo info)
        {
            object furniture;
            if (info.emptyHotObject != null && info.emptyHotObject.TryGetValue(Furniture, out furniture))
            {
                return furniture as List<FairFurnitureInfo>;
            }
            return null;
        }

        /// <summary>
        /// True when every configured arena hero is already owned. The first read after ClearList
        /// builds _leftHeroList by checking heroList. Later reads reuse that list, which only
        /// ReqSelectHero trims.
        /// </summary>
        public static bool isFull
        {
            get
            {
                if(_leftHeroList == null)
                {
                    _leftHeroList = new List<uint>();
                    List<FairArenaHeroDefinition> heroDefs = FairArenaDefined.GetInstance().heroList;
                    for (int i = 0; i < heroDefs.Count; i++)
                    {
                        FairArenaHeroDefinition def = heroDefs[i];
                        if (!IsHaveHero(def.id))
                        {
                            _leftHeroList.Add(def.id);
                        }
                    }
                }
                return _leftHeroList.Count <= 0;
            }
        }

        #endregion

        /// <summary>
        /// Tier definition that matches the current score and rank. The cached one is kept while it
        /// still matches. Otherwise scoreList is scanned in order and the first match wins. When
        /// nothing matches, whatever was cached before is returned, and that can be null.
        /// </summary>
        public static FairArenaScoreRatioDefinition levelDef
        {
            get
            {
                if (_levelDef == null || !IsInRange(_levelDef))
                {
                    List<FairArenaScoreRatioDefinition> scoreDefs = FairArenaDefined.GetInstance().scoreList;
                    for (int i = 0; i < scoreDefs.Count; i++)
                    {
                        FairArenaScoreRatioDefinition def = scoreDefs[i];
                        if (IsInRange(def))
                        {
                            _levelDef = def;
                            break;
                        }
                    }
                }

                return _levelDef;
            }
        }

        /// <summary>
        /// RankId of the current tier, or 0 when no tier matches.
        /// </summary>
        public static uint levelId
        {
            get
            {
                FairArenaScoreRatioDefinition def = levelDef;
                if (def != null)
                {
                    return def.rankId;
                }
                return 0;
            }
        }

        /// <summary>
        /// Display name of the current tier, or a localized placeholder text when no tier matches.
        /// </summary>
        public static string levelName
        {
            get
            {
                FairArenaScoreRatioDefinition def = levelDef;
                if (def != null)
                {
                    return def.describe;
                }
                return LangDefined.GetText("暂无段位");
            }
        }

        public static bool IsHaveHero(uint unitId)
        {
            return heroList.Find((p) => { return p.unitId == unitId; }) != null;
        }

        /// <summary>
        /// Checks one tier definition against score and rank. Score must lie in start..end
        /// inclusive. A nonzero rankMin requires rank &lt;= rankMin, and a nonzero rankMax requires
        /// rank &gt;= rankMax unless rank is 0. Example: score 1200, start 1000, end 1500, rankMin
        /// 100, rankMax 1 matches rank 50; rank 150 fails on rankMin, and rank 0 passes both rank
        /// checks.
        /// </summary>
        public static bool IsInRange(FairArenaScoreRatioDefinition def)
        {
            if (score >= def.start && score <= def.end)
            {
                if (def.rankMin == 0 || (rank <= def.rankMin))
                {
                    if (def.rankMax == 0 || rank >= def.rankMax || rank == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets isSelect from the "IsAdd" flag, true only for the text "1", then orders heroList
        /// with HeroSort.
        /// </summary>
        public static void SortHero()
        {
            for(int i = 0; i < heroList.Count; i++)
            {
                HeroInfo info = heroList[i];
                string st;
                if (info.passHotData.TryGetValue("IsAdd", out st) && st == "1")
                {
                    info.isSelect = true;
                }
                else
                {
                    info.isSelect = false;
                }
            }
            heroList.Sort(HeroSort);
        }

        /// <summary>
        /// Comparer for List.Sort: higher sort first, then camp 5 ahead of every other camp, then
        /// the smaller camp number, then the larger unitId. Example: with equal sort, camps 2 and 5
        /// put the camp-5 hero first; with equal sort and camp 3, unitIds 10 and 20 put 20 first.
        /// </summary>
        public static int HeroSort(HeroInfo x, HeroInfo y)
        {
            if (x.sort > y.sort)
            {
                return -1;
            }
            else if (x.sort < y.sort)
            {
                return 1;
            }
            else if (y.definition.camp == 5 && x.definition.camp != 5)
            {
                return 1;
            }
            else if (y.definition.camp != 5 && x.definition.camp == 5)
            {
                return -1;
            }
            else if (y.definition.camp < x.definition.camp)
            {
                return 1;
            }
            else if (y.definition.camp > x.definition.camp)
            {
                return -1;
            }
            else if (y.unitId > x.unitId)
            {
                return 1;
            }
            else if (y.unitId < x.unitId)
            {
                return -1;
            }
            return 0;
        }

        #region 竞技开发判断

        /// <summary>
        /// Open only when the Battle function is unlocked and the server time falls in an open
        /// period. The &amp;&amp; skips the time check while the function is locked, and isShowTips
        /// is passed to both checks.
        /// </summary>
        public static bool IsOpen(bool isShowTips = false)
        {
            return LevelOpenVerify.IsOpen(FuncFixedId.Battle, isShowTips) && IsOpenTime(isShowTips);
        }

        public static bool IsOpenTime(bool isShowTips)
        {
            return IsOpenTime(isShowTips, TimeManager.GetServerLocalDateTime());
        }

        /// <summary>
        /// Splits time into 14-day periods counted from midnight of fairMatchStartTime's date.
        /// Even-numbered periods are open and odd ones closed, and the last second of an open
        /// period also counts as closed. Example: 5 days after the start gives fullCount 0, open;
        /// 20 days gives fullCount 1, closed; 30 days gives fullCount 2, open again. Any time
        /// before the start date is closed.
        /// </summary>
        public static bool IsOpenTime(bool isShowTips, DateTime timeNew)
        {
            DateTime startTime = HotProjectDefined.fairMatchStartTime;
            // Drops the time of day so that periods begin at midnight.
            startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
            TimeSpan ts = timeNew - startTime;
            if (ts.TotalSeconds < 0)
            {
                if(isShowTips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前不在开放期间"), 1f);
                }
                return false;
            }

            int totalSecond = 7 * 2 * 24 * 3600;  // 时间周期
            int fullCount = (int)(ts.TotalSeconds / totalSecond);
            int surplusSecond = (int)(ts.TotalSeconds % totalSecond);  // 取余
            bool isOpen = fullCount % 2 == 0 && (surplusSecond != totalSecond - 1) ? true : false;
            if (!isOpen && isShowTips)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当前不在开放期间"), 1f);
            }

            return isOpen;
        }

        /// <summary>
        /// Midnight of the next Monday after today, pushed one more week out when the number of
        /// whole 7-day spans since the start date is even. Before the start date, the start date's
        /// midnight is returned.
        /// </summary>
        public static DateTime endTime
        {
            get
            {
                DateTime startTime = HotProjectDefined.fairMatchStartTime;
                startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
                DateTime now = TimeManager.GetServerLocalDateTime();
                TimeSpan ts = now - startTime;

                if (ts.TotalSeconds < 0)
                {
                    return startTime;
                }

                int totalSecond = 7 * 24 * 3600;  // 时间周期
                int fullCount = (int)(ts.TotalSeconds / totalSecond);

                // Example: on a Wednesday DayOfWeek is 3, so 8 - 3 = 5 days ahead lands on the
                // next Monday. Sunday (0) has its own case because 8 - 0 would skip a week.
                now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                DateTime endTime = now;
                if ((int)now.DayOfWeek == 0)
                {
                    endTime = now.AddDays(1);
                }
                else if (now.DayOfWeek == DayOfWeek.Monday)
                {
                    endTime = now.AddDays(7);
                }
                else
                {
                    endTime = now.AddDays(8 - (int)now.DayOfWeek);
                }

                // fullCount here counts 7-day spans, not the 14-day periods of IsOpenTime.
                if (fullCount % 2 == 0)
                {
                    endTime = endTime.AddDays(7);
                }

                return endTime;
            }
        }

        /// <summary>
        /// True when a first-reach reward is unclaimed for some tier whose rankId is at least
        /// topLevel. Example: topLevel 3 makes unclaimed tiers 3, 4 and 5 count. Nothing counts
        /// while topLevel is 0.
        /// </summary>
        public static bool IsCanGetFirst()
        {
            List<FairArenaFirstPrizeDefinition> firstPrizeDefs = FairArenaDefined.GetInstance().firstPrizeList;
            for (int i = firstPrizeDefs.Count - 1; i >= 0; i--)
            {
                FairArenaFirstPrizeDefinition def = firstPrizeDefs[i];
                if (!IsGetFirst(def.rankId) && topLevel != 0 && topLevel <= def.rankId)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region logic

        /// <summary>
        /// Drops all cached arena data and detaches the level-up, "c2224" push and time-reset
        /// listeners, so a later Init starts fresh. Nulling magicInfo and artifactInfo lets
        /// SetEquipList pick the templates again.
        /// </summary>
        public static void ReLogining()
        {
            _isClearFormations = false;
            isGetInfo = false;
            battleResInfo = null;
            _sceneDef = null;

            petList.Clear();
            currencyEquipList.Clear();
            tempFormationList.Clear();
            _myRecordList = null;

            magicInfo = null;
            _magicList = null;
            artifactInfo = null;
            _artifactList = null;

            ClearList();
            ClearInfo();
            otherUserList.Clear();
            otherId = 0;

            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            SocketConnection.RemoveCommandListener("c2224", ScorePush);
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        /// <summary>
        /// Resets counters and per-period values. SetInitInfo calls this first, so any field the
        /// server leaves out ends as 0 or null.
        /// </summary>
        static void ClearInfo()
        {
            score = 0;
            rank = 0;
            fightTimes = 0;
            buyTimes = 0;
            refreshTimes = 0;
            invitationTimes = 0;
            topLevel = 0;
            invitationList = null;
            recruitList.Clear();
            firstReward = null;
            enemyInfo = null;
            _levelDef = null;
        }

        /// <summary>
        /// Empties heroes and teams and drops the isFull cache, so that cache is rebuilt from the
        /// next heroList.
        /// </summary>
        static void ClearList()
        {
            heroList.Clear();
            formations.Clear();
            _leftHeroList = null;
        }

        /// <summary>
        /// Entry point after login. The time-reset listener is removed before being added, so it is
        /// attached only once. Pets and equipment templates are built before any request because
        /// SetHeroFixed uses magicInfo, artifactInfo and currencyEquipList for every hero the
        /// replies create. While the function is locked, a level-up listener is attached to retry
        /// later.
        /// </summary>
        public static void Init()
        {
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            TimeManager.AddTimeResetListener(OnTimeReset);

            // Detaches any earlier level-up listener; it is attached again only on the locked
            // branch below.
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            SetPetList();
            SetEquipList();
            if (LevelOpenVerify.IsOpen(FuncFixedId.Battle))
            {
                if (IsOpenTime(false))
                {
                    ReqInit();
                }
            }
            else
            {
                UserManager.OnLevelUpgrade -= OnLevelUpgrade;
                UserManager.OnLevelUpgrade += OnLevelUpgrade;
            }
        }

        /// <summary>
        /// Runs on each level-up while the function is locked. Once the function unlocks, it
        /// detaches itself and loads data if the current period is open.
        /// </summary>
        private static void OnLevelUpgrade(uint arg1, uint arg2)
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.Battle))
            {
                UserManager.OnLevelUpgrade -= OnLevelUpgrade;
                if (IsOpenTime(false))
                {
                    ReqInit();
                }
            }
        }

        /// <summary>
        /// Fills currencyEquipList from fairFixedEquip and picks the first type 2 equip as the
        /// magic template and the first type 3 as the artifact template. A template that is already
        /// set is kept, so a second call before ReLogining changes neither.
        /// </summary>
        static void SetEquipList()
        {
            currencyEquipList.Clear();

            if (HotProjectDefined.fairFixedEquip != null)
            {
                for (int i = 0; i < HotProjectDefined.fairFixedEquip.Length; i++)
                {
                    EquipInfo info = new EquipInfo();
                    info.equipId = HotProjectDefined.fairFixedEquip[i];
                    currencyEquipList.Add(info);
                }
            }

            List<FairArenaEquipDefinition> equipDefs = FairArenaDefined.GetInstance().equipList;
            for (int i = 0; i < equipDefs.Count; i++)
            {
                FairArenaEquipDefinition def = equipDefs[i];
                if (def.type == 2)
                {
                    if (magicInfo == null)
                    {
                        magicInfo = new MagicInfo();
                        magicInfo.equipId = def.id;
                        magicInfo.magicAttrId = def.magicId;
                    }
                }
                else if (def.type == 3)
                {
                    if (artifactInfo == null)
                    {
                        artifactInfo = new EquipInfo();
                        artifactInfo.equipId = def.id;
                    }
                }
            }
        }

        #endregion

        #region Request
        /// <summary>
        /// Loads the player's arena summary. On success the state is filled and heroes are
        /// requested if none are loaded. Listeners then get OnInitInfoBack, and the "c2224" push
        /// handler is registered.
        /// </summary>
        public static void ReqInit()
        {
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                isGetInfo = true;
                SetInitInfo(result.Data);
                // heroList is empty after login or after a reset on a closed day, so only those
                // cases fetch heroes here.
                if (heroList.Count <= 0)
                {
                    ReqHeroList();
                }
                DispatchInitInfoBack();
                // Removing before adding keeps one registration across repeated inits.
                SocketConnection.RemoveCommandListener("c2224", ScorePush);
                SocketConnection.AddCommandListener("c2224", ScorePush);
            };

            SocketConnection.SendAsyncDiscRetry("c4198", null, succeedCallback, null);
        }

        public static bool isGetInfo;
        /// <summary>
        /// Handles the daily reset. At the Zero reset the data is marked stale, then reloaded or
        /// emptied depending on whether the coming day is in an open period. A reset seen during
        /// hour 23 is judged by the next midnight, so a reset at 23:59 uses the day that begins a
        /// minute later.
        /// </summary>
        private static void OnTimeReset(TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                isGetInfo = false;
                DateTime now = TimeManager.GetServerLocalDateTime();
                if (now.Hour == 23)
                {
                    now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                    now = now.AddDays(1);
                }
                if (LevelOpenVerify.IsOpen(FuncFixedId.Battle) && IsOpenTime(false, now))
                {
                    ReqInit();
                }
                else
                {
                    // Closed or locked: heroes and teams are dropped, and OnInitInfoBack lets
                    // views show the empty state.
                    ClearList();
                    DispatchInitInfoBack();
                }
            }
        }

        /// <summary>
        /// Server push of new score and rank; fields absent from the push keep their old values.
        /// The tier is re-evaluated through levelDef, and topLevel takes its rankId when that is
        /// smaller or when topLevel is still 0, so topLevel never grows here.
        /// </summary>
        private static void ScorePush(SpRpcResult obj)
        {
            if (obj.Data["Score"] != null)
            {
                score = obj.Data["Score"].AsInt();
            }
            if (obj.Data["Rank"] != null)
            {
                rank = obj.Data["Rank"].AsInt();
            }
            FairArenaScoreRatioDefinition def = levelDef;
            if (def != null)
            {
                if (topLevel == 0 || topLevel > def.rankId)
                {
                    topLevel = def.rankId;
                }
            }
            DispatchScorePush();
        }

        /// <summary>
        /// Fetches the hero library. With unitId 0 the whole list and the teams are reloaded; with
        /// a unitId the request names that hero and SetHeroLib replaces only its entry.
        /// ClearFormations runs after every reply.
        /// </summary>
        public static void ReqHeroList(uint unitId = 0)
        {
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                SetHeroLib(result.Data, unitId);
                ClearFormations();
                DispatchHeroListBack();
            };

            if (unitId != 0)
            {
                SpTable table = new SpTable("UnitId", unitId);
                SocketConnection.SendAsyncDiscRetry("c4197", table, succeedCallback, null);
            }
            else
            {
                SocketConnection.SendAsyncDiscRetry("c4197", null, succeedCallback, null);
            }
        }
        
        /// <summary>
        /// Sends one edit of a hero and, once the server accepts it, applies the same change to the
        /// local HeroInfo. Parameters depend on type: equip takes part, equipId and magicAttrId;
        /// skill takes star rank and skillId; gem takes part, slot index and item id (0 removes);
        /// faerie takes the faerie id; furniture takes part and furniture id.
        /// </summary>
        private static void ReqSetHeroInfo(HeroInfo hero, int type, uint p1, uint p2, uint p3)
        {
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                if (type == SetHeroEquipType)
                {
                    EquipInfo info = hero.equipTotalList.Find((p) => { return p.definition.type == p1; });
                    // For the magic slot, a fresh MagicInfo replaces the slot content when the
                    // slot is empty or holds the shared magicInfo object, so the edit is never
                    // written into that shared object.
                    if (p1 == (uint)EquipIndex.Magic)
                    {
                        MagicInfo mgInfo = info as MagicInfo;
                        if(mgInfo == magicInfo || mgInfo == null)
                        {
                            mgInfo = new MagicInfo();
                            hero.equipTotalList.Remove(info);
                            hero.equipTotalList.Add(mgInfo);
                        }
                        mgInfo.equipId = p2;
                        mgInfo.magicAttrId = p3;
                    }
                    else
                    {
                        EquipInfo artInfo = info;
                        if(artInfo == artifactInfo || artInfo == null)
                        {
                            artInfo = new MagicInfo();
                            hero.equipTotalList.Remove(info);
                            hero.equipTotalList.Add(artInfo);
                        }
                        artInfo.equipId = p2;
                    }
                    DispatchHeroEquipChange();
                }
                else if (type == SetHeroSkillType)
                {
                    // Energize slots start at HeroStar.EnergizeStar, so a rank of EnergizeStar + 2
                    // writes slot 2. Slots at or past Count are left alone, but the change event
                    // still fires.
                    int index = (int)p1 - HeroStar.EnergizeStar;
                    if (hero.energizeSkills != null && index != -1 && index < hero.energizeSkills.Count)
                    {
                        hero.energizeSkills[index] = p2;
                    }
                    DispatchHeroEnergizeSkillChange();
                }
                else if (type == SetHeroGemStoneType)
                {
                    // Gems of one part are kept in two places: under "Gem" on that part's
                    // equipment, and as an EquipGemstonePartInfo entry in the hero's own "Gem"
                    // list. Both end up pointing at the same list object.
                    EquipInfo equip = hero.GetEquipInfoByPart((byte)p1);
                    if (equip.emptyHotObject == null)
                    {
                        equip.emptyHotObject = new Dictionary<string, object>();
                    }
                    List<EquipGemstoneInfo> gems = null;
                    if (equip.emptyHotObject.ContainsKey("Gem"))
                    {
                        gems = equip.emptyHotObject["Gem"] as List<EquipGemstoneInfo>;
                    }
                    else
                    {
                        gems = new List<EquipGemstoneInfo>();
                        equip.emptyHotObject["Gem"] = gems;
                    }
                    FairEquipGemestoneInfo gemStoneInfo = gems.Find((p) => { return ((FairEquipGemestoneInfo)p).index == p2; }) as FairEquipGemestoneInfo;
                    // Item id 0 removes the gem in that slot. A nonzero id fills the slot,
                    // creating it when absent, and sets the gem to its maxLevel.
                    if (gemStoneInfo == null && p3 != 0)
                    {
                        gemStoneInfo = new FairEquipGemestoneInfo();
                        gems.Add(gemStoneInfo);
                        gemStoneInfo.index = p2;
                        if(p3 != 0)
                        {
                            gemStoneInfo.id = p3;
                            gemStoneInfo.level = gemStoneInfo.maxLevel;
                        }
                    }
                    else if(p3 == 0)
                    {
                        gems.Remove(gemStoneInfo);
                    }
                    else
                    {
                        gemStoneInfo.id = p3;
                        gemStoneInfo.level = gemStoneInfo.maxLevel;
                    }

                    if (hero.emptyHotObject == null)
                    {
                        hero.emptyHotObject = new Dictionary<string, object>();
                    }
                    List<EquipGemstonePartInfo> partList;
                    object gemValue;
                    if (hero.emptyHotObject.TryGetValue("Gem", out gemValue))
                    {
                        partList = gemValue as List<EquipGemstonePartInfo>;
                    }
                    else
                    {
                        partList = new List<EquipGemstonePartInfo>();
                        hero.emptyHotObject["Gem"] = partList;
                    }

                    // 更新部位数据
                    EquipGemstonePartInfo partInfo = partList.Find((p) => { return p.part == p1; });

                    if (partInfo != null)
                    {
                        partInfo.list = gems;
                    }
                    else
                    {
                        partInfo = new EquipGemstonePartInfo();
                        partInfo.part = (byte)p1;
                        partInfo.list = gems;
                        partList.Add(partInfo);
                    }

                    DispatchHeroGemsStoneChange();
                }
                else if(type == SetHeroFaerisType)
                {
                    // Stored as text, the form GetFairFaeriesId parses.
                    hero.passHotData[FaeriesId] = p1.ToString();
                    DispatchOnFaeiresChangeChange();
                }
                else if(type == SetHeroFurnitureType)
                {
                    // Relies on an entry for part p1 existing, which SetHeroFixed ensures for
                    // parts 1 through FurnitureType.Ex.
                    FairArenaManager.GetFairFurniture(hero).Find((p) => { return p.part == p1; }).id = p2;
                    DispatchFurnitureChange();
                }
            };

            // Removing a gem leaves Param3 out of the message; every other edit sends all three
            // parameters.
            if(type == SetHeroGemStoneType && p3 == 0)
            {
                SocketConnection.SendAsyncDiscRetry("c4200", new SpTable("Type", type, "Param1", p1, "Param2", p2, "UnitId", hero.unitId), succeedCallback, null);
            }
            else
            {
                SocketConnection.SendAsyncDiscRetry("c4200", new SpTable("Type", type, "Param1", p1, "Param2", p2, "Param3", p3, "UnitId", hero.unitId), succeedCallback, null);
            }
        }

        /// <summary>
        /// Asks for a new set of recruit offers; nothing is sent while offers are still pending in
        /// recruitList. Each returned unit id that has a definition becomes a maxed HeroInfo marked
        /// "IsAdd", and other ids are dropped. A full hero-list reload follows.
        /// </summary>
        public static void ReqRecruitHero()
        {
            if (recruitList.Count > 0)
            {
                return;
            }
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                invitationTimes++;

                if (result.Data["UnitId"] != null)
                {
                    List<uint> idList = result.Data["UnitId"].ToUintList();
                    for (int i = 0; i < idList.Count; i++)
                    {
                        HeroInfo info = new HeroInfo();
                        info.unitId = idList[i];
                        if (info.definition != null)
                        {
                            SetHeroFixed0(info);
                            SetHeroFixed(info, false, false);
                            info.passHotData["IsAdd"] = "1";
                            recruitList.Add(info);
                        }
                    }
                }

                ReqHeroList();
                DispatchRecruitHero();
            };
            SocketConnection.SendAsyncDiscRetry("c4201", null, succeedCallback, null);
        }

        /// <summary>
        /// Accepts one pending offer through the same "c4201" command, this time carrying the
        /// chosen UnitId; ids not on offer are ignored without a request. On success the hero is
        /// added locally and removed from the isFull cache. All offers are then discarded, and the
        /// full reload rebuilds heroList from the server.
        /// </summary>
        public static void ReqSelectHero(uint unitId)
        {
            HeroInfo targetInfo = recruitList.Find((p) => { return p.unitId == unitId; });
            if (targetInfo == null)
            {
                return;
            }
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                if (targetInfo != null)
                {
                    targetInfo.passHotData["IsAdd"] = "1";
                    heroList.Add(targetInfo);
                    if(_leftHeroList != null && _leftHeroList.Contains(targetInfo.unitId))
                    {
                        _leftHeroList.Remove(targetInfo.unitId);
                    }
                }
                recruitList.Clear();
                ReqHeroList();
                DispatchRecruitHero();
            };
            SocketConnection.SendAsyncDiscRetry("c4201", new SpTable("UnitId", unitId), succeedCallback, null);
        }

        /// <summary>
        /// Requests own fight history; OnMyRecordRec handles the reply.
        /// </summary>
        public static void RequestMyRecordList()
        {
            SocketConnection.SendAsyncDiscRetry("c4205", null, OnMyRecordRec, null);
        }

        /// <summary>
        /// Replaces the record list, stamps the fetch time used by HasRecord and tags each entry
        /// with fightWayType 50. When the log array converts to null, the list stays empty.
        /// </summary>
        private static void OnMyRecordRec(SpRpcResult obj)
        {
            _myRecordList = new List<ArenaRecordInfo>();
            _myRecordTime = TimeManager.GetServerLocalDateTime();

            SpObject[] logArray = obj.Data["LogList"].ToSpObjectArray();
            if (logArray != null)
            {
                for (int i = 0; i < logArray.Length; i++)
                {
                    ArenaRecordInfo info = ArenaRecordInfo.CreateFromProto4098(logArray[i]);
                    info.fightWayType = 50;
                    _myRecordList.Add(info);
                }
            }
            DispatchRecordListBack(true);
        }

        /// <summary>
        /// Sorts newest first in place and returns the cached list itself. It is null before the
        /// first reply and after ClearRecord, so this may only be called between OnMyRecordRec and
        /// ClearRecord.
        /// </summary>
        public static List<ArenaRecordInfo> GetRecordList()
        {
            _myRecordList.Sort(SortRecord);
            return _myRecordList;
        }

        public static void ClearRecord()
        {
            _myRecordList = null;
        }

        /// <summary>
        /// True while records exist and were fetched less than 180 seconds ago.
        /// </summary>
        public static bool HasRecord()
        {
            if (_myRecordList != null)
            {
                return (TimeManager.GetServerLocalDateTime() - _myRecordTime).TotalSeconds < 180;
            }
            return false;
        }

        /// <summary>
        /// Comparer ordering records by fightDate, latest first.
        /// </summary>
        public static int SortRecord(ArenaRecordInfo f, ArenaRecordInfo s)
        {
            if (f.fightDate > s.fightDate)
            {
                return -1;
            }
            else if (f.fightDate < s.fightDate)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Starts a fight against the matched enemy in the cached scene; nothing is sent outside an
        /// open period. The score before sending is kept so the result can show the change. On
        /// success one attempt is charged and the result info is built. The fight is then shown as
        /// a result panel at once (isSkip) or played through FightManager.
        /// </summary>
        public static void ReqFight(bool isSkip, int fightWayType)
        {
            if (!IsOpenTime(true))
            {
                return;
            }

            int oldScore = score;
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                // A fight resets the match refresh count. The first fairFreeTimes fights raise
                // fightTimes, and later fights use up bought attempts.
                refreshTimes = 0;
                if (fightTimes < HotProjectDefined.fairFreeTimes)
                {
                    fightTimes++;
                }
                else
                {
                    buyTimes--;
                }

                bool isWin = false;
                int toScore = 0;
                if (result.Data != null)
                {
                    if (result.Data["IsWin"] != null)
                    {
                        isWin = result.Data["IsWin"].AsBoolean();
                    }
                    if (result.Data["ToScore"] != null)
                    {
                        toScore = result.Data["ToScore"].AsInt();
                    }
                }

                battleResInfo = new BattleResultInfo();
                battleResInfo.isWin = isWin;
                battleResInfo.sceneType = (byte)fightWayType;
                battleResInfo.isSkipFight = isSkip;
                // offsetScore is the score now minus the score at request time, so it is nonzero
                // only if a score push changed score before this callback ran.
                battleResInfo.myInfo = new ArenaRecordInfo
                {
                    nickName = UserManager.nickname,
                    headImgId = UserManager.HeadImgId,
                    headBorder = UserManager.HeadBorderId,
                    headPath = UserManager.headPath,
                    score = oldScore,
                    offsetScore = score - oldScore,
                };

                // The opponent's score stays -1 on a loss. On a win it becomes ToScore from the
                // reply, and the opponent's change is fairDefendFailDeduct shown as a negative
                // number.
                int otherScore = -1;
                int otherOffsetScore = 0;
                if (isWin)
                {
                    otherScore = toScore;
                    otherOffsetScore = -HotProjectDefined.fairDefendFailDeduct;
                }
                if(enemyInfo != null)
                {
                    battleResInfo.otherInfo = new ArenaRecordInfo
                    {
                        nickName = enemyInfo.nickname,
                        headImgId = enemyInfo.headImgId,
                        headBorder = enemyInfo.headBorder,
                        headPath = enemyInfo.headPath,
                        score = otherScore,
                        offsetScore = otherOffsetScore,
                    };
                }

                // The matched enemy is used up, so a new ReqMatch is needed before the next fight.
                enemyInfo = null;

                // Skipped fights undo the AddLookFight made before sending and go straight to the
                // result panel, closing both team panels. fightWayType 51 gets extra setup on both
                // paths.
                if (isSkip)
                {
                    if (fightWayType == 51)
                    {
                        HotAdventureResultPanel.SetTempAnnulus(fightWayType, 3);
                    }
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", battleResInfo);

                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.FairArenaFormationPanel, true);
                }
                else
                {
                    // The played fight uses the same cached scene that was sent in the request.
                    SceneFightInfo info = new SceneFightInfo();
                    info.fightWayType = fightWayType;
                    info.sceneDef = sceneDef;
                    if (fightWayType == 51)
                    {
                        info.annulus = (int)FightPKType.World;
                    }
                    FightManager.LookFight(info);
                }

                // Dropping _sceneDef makes the next read of sceneDef pick a new random scene.
                HotFightBaseDecode.fightWayType = 50;
                _sceneDef = null;
                DispatchFightOver(isWin);
            };
            // Registered before the request goes out; the skip path removes it again in the
            // callback.
            FightManager.AddLookFight();
            // Reading sceneDef here picks the random scene if none is cached yet.
            SocketConnection.SendAsyncDiscRetry("c4203", new SpTable("SceneId", sceneDef.id), succeedCallback, null);
        }

        public static FairArenaEnemyInfo enemyInfo;
        /// <summary>
        /// Finds an opponent, paying if isCost is set; nothing is sent outside an open period. The
        /// reply becomes enemyInfo, and refreshTimes goes up by one.
        /// </summary>
        public static void ReqMatch(bool isCost)
        {
            if (!IsOpenTime(true))
            {
                return;
            }
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                enemyInfo = FairArenaEnemyInfo.CreateFromProto(result.Data);
                refreshTimes++;
                DispatchMatch();
            };
            SocketConnection.SendAsyncDiscRetry("c4202", new SpTable(new object[] { "IsCost", isCost }), succeedCallback, null);
        }

        /// <summary>
        /// Claims the first-reach reward for a tier. PropertyManager.OpenGet runs before sending
        /// and ShowItemList after the reply. The rankId is then recorded, so IsGetFirst and
        /// IsCanGetFirst count it as claimed.
        /// </summary>
        public static void ReqGetFirstAward(uint rankId)
        {
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                if (firstReward == null)
                {
                    firstReward = new List<uint>();
                }
                firstReward.Add(rankId);
                PropertyManager.ShowItemList("", 1);
                DispatchGetFirstAward(rankId);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4204", new SpTable("Level", rankId), succeedCallback, null);
        }

        /// <summary>
        /// Buys num extra fight attempts; buyTimes grows only after the server confirms.
        /// </summary>
        public static void ReqBuyFightTimes(int num)
        {
            Action<SpRpcResult> succeedCallback = (result) =>
            {
                buyTimes += num;

                UIManager.ShowFloatTips(LangDefined.GetText("购买成功"), 1f);
                DispatchBuyFightTimes();
            };
            SocketConnection.SendAsyncDiscRetry("c4206", new SpTable("Times", num), succeedCallback, null);
        }

        /// <summary>
        /// Fetches how many players are in a tier and stores the count with the current server
        /// time. It updates the cache entry for that rankId or adds a new one, and a missing Num
        /// counts as 0.
        /// </summary>
        public static void ReqGetRankNum(uint rankId)
        {
            Action<SpRpcResult> succeedCallback = delegate (SpRpcResult result)
            {
                int rankNum = 0;
                if(result.Data["Num"] != null)
                {
                    rankNum = result.Data["Num"].AsInt();
                }

                FairArenaRankNumInfo info = _rankNumList.Find((p) => { return p.rankId == rankId; });
                if(info == null)
                {
                    info = new FairArenaRankNumInfo();
                    info.rankId = rankId;
                    _rankNumList.Add(info);
                }
                info.time = TimeManager.GetServerLocalDateTime();
                info.num = rankNum;

                DispatchRankNumBack();
            };
            SocketConnection.SendAsyncDiscRetry("c4207", new SpTable("LevelId", rankId), succeedCallback, null);
        }

        /// <summary>
        /// Loads another player's teams into otherUserList, replacing what was there, and records
        /// that player in otherId. Teams without a Type are skipped.
        /// </summary>
        public static void ReqOtherFormations(uint userId)
        {
            Action<SpRpcResult> callback = (result) =>
           {
               otherId = userId;
               otherUserList.Clear();
               if (result.Data["TeamList"] != null)
               {
                   SpObject[] objs = result.Data["TeamList"].ToSpObjectArray();
                   if (objs != null)
                   {
                       for (int i = 0; i < objs.Length; i++)
                       {
                           SpObject teamObj = objs[i];
                           if (teamObj["Type"] != null)
                           {
                               FairArenaFormationInfo info = CreateFairArenaFormationInfoInfo(teamObj);
                               otherUserList.Add(info);
                           }
                       }
                   }
               }
               DispatchOtherFormations(userId);
           };

            SocketConnection.SendAsyncDiscRetry("c4208", new SpTable("UserId", userId), callback, null);
        }

        /// <summary>
        /// Builds one team of another player. Each hero entry with a UnitId goes through
        /// CreateHeroInfo, so it is maxed the same way as own heroes, and then gets its cell index.
        /// </summary>
        private static FairArenaFormationInfo CreateFairArenaFormationInfoInfo(SpObject obj)
        {
            FairArenaFormationInfo info = new FairArenaFormationInfo();
            info.type = obj["Type"].AsByte();

            SpObject[] heroArray = obj["HeroList"].ToSpObjectArray();
            if (heroArray != null)
            {
                for (int i = 0; i < heroArray.Length; i++)
                {
                    SpObject heroObj = heroArray[i];
                    if (heroObj["UnitId"] != null)
                    {
                        HeroInfo hero = CreateHeroInfo(heroObj);
                        if (heroObj["CellIndex"] != null)
                        {
                            hero.cellIndex = heroObj["CellIndex"].AsInt();
                        }
                        info.heroList.Add(hero);
                    }
                }
            }

            if (obj["PetId"] != null)
            {
                info.petId = obj["PetId"].AsUint();
            }
            return info;
        }

        #endregion

        #region assist

        /// <summary>
        /// Builds petList from the arena pet configuration. Pets without a definition are left out,
        /// and every other pet is maxed by SetPetFixed.
        /// </summary>
        public static void SetPetList()
        {
            petList.Clear();
            List<FairArenaPetDefinition> petDefs = FairArenaDefined.GetInstance().petList;
            for (int i = 0; i < petDefs.Count; i++)
            {
                PetNewInfo info = new PetNewInfo();
                FairArenaPetDefinition def = petDefs[i];
                info.petId = def.id;
                if (info.definition != null)
                {
                    SetPetFixed(info);
                    petList.Add(info);
                }
            }
        }

        /// <summary>
        /// Maxes a pet: level goes to the cap for its quality and advance to the highest phase
        /// among its advance definitions. uid becomes 100000000 + petId, so pet 7 gets uid
        /// 100000007. CreateFightSettingInfo builds team pet uids with the same offset, which lets
        /// GetPetInfoByUid find them.
        /// </summary>
        public static void SetPetFixed(PetNewInfo newInfo)
        {
            newInfo.level = PetUpgradeDefined.GetInstance().GetPetExpMaxLevel((uint)newInfo.definition.quality);
            List<NewPetAdwanceDefintion> advanceDefs = PetUpgradeDefined.GetInstance().GetPetDefinedById(newInfo.petId);
            uint maxPhase = 0;
            for (int i = advanceDefs.Count - 1; i >= 0; i--)
            {
                NewPetAdwanceDefintion def = advanceDefs[i];
                if (maxPhase < def.phase)
                {
                    maxPhase = def.phase;
                }
            }
            newInfo.advance = maxPhase;
            newInfo.uid = 100000000 + newInfo.petId;
        }

        /// <summary>
        /// Returns the first pet whose uid matches, or null.
        /// </summary>
        public static PetNewInfo GetPetInfoByUid(uint uid)
        {
            return petList.Find((p) => { return p.uid == uid; });
        }

        public static PetNewInfo GetPetInfoByPetId(uint petId)
        {
            return petList.Find((p) => { return p.petId == petId; });
        }

        /// <summary>
        /// Saved team for a fightWayType, or null when none is saved.
        /// </summary>
        public static FightSettingInfo GetFormation(int sceneType)
        {
            return formations.Find((p) => { return p.fightWayType == sceneType; });
        }

        public static HeroInfo GetHeroInfoByUid(uint uid)
        {
            return heroList.Find((p) => { return p.uid == uid; });
        }

        public static HeroInfo GetHeroInfoByUnitId(uint unitId)
        {
            return heroList.Find((p) => { return p.unitId == unitId; });
        }

        /// <summary>
        /// Sums the combat power of every hero placed in a team, each calculated with the team's
        /// first pet if one resolves. Empty slots (uid 0) and uids not in heroList are skipped, and
        /// list receives the heroes that were counted. A null team gives 0 and an empty list.
        /// </summary>
        public static long GetFightPower(FightSettingInfo info, out List<HeroInfo> list)
        {
            list = new List<HeroInfo>();

            long sum = 0;
            if (info != null)
            {
                PetNewInfo petInfo = null;
                if (info.petList.Count > 0)
                {
                    petInfo = GetPetInfoByUid(info.petList[0].uid);
                }
                for (int i = 0; i < info.list.Count; i++)
                {
                    FightPositionInfo positionInfo = info.list[i];
                    if (positionInfo.uid != 0)
                    {
                        HeroInfo hero = GetHeroInfoByUid(positionInfo.uid);
                        if (hero != null)
                        {
                            UnitParam param = NewUnitParam(hero, petInfo);
                            sum += UnitCalculateUtil.GetFightPower(param);
                            // Each UnitParam goes back to the pool right after its power is read.
                            PoolCache.PutObject(param);
                            list.Add(hero);
                        }
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Takes a pooled UnitParam and fills it for this mode's calculation; the caller owns it
        /// and must return it to PoolCache. The faerie and furniture entries are read with the
        /// indexer, so the hero must already have passed SetHeroFixed, which creates both keys.
        /// </summary>
        public static UnitParam NewUnitParam(HeroInfo heroInfo, PetNewInfo petInfo = null)
        {
            UnitParam param = PoolCache.GetObject<UnitParam>();
            param.dict["FairPet"] = petInfo;
            param.dict["Fair"] = true;

            param.dict["EnergizeSkills"] = heroInfo.energizeSkills;
            param.dict[FaeriesId] = heroInfo.passHotData[FaeriesId];
            param.dict[Furniture] = heroInfo.emptyHotObject[Furniture];
            CreateUnitParam.CreateUnitParamAfferent(param, heroInfo.unitId, heroInfo.definition,
                heroInfo.rankDef, heroInfo.rankDef.dataDefinition, heroInfo.level,
                heroInfo.rank, heroInfo.advanced, heroInfo.equipTotalList, 1f, 1f, 0);
            return param;
        }

        /// <summary>
        /// Power of a given hero list with the pet chosen by pet id. Null entries are skipped, and
        /// an unknown pet id means no pet.
        /// </summary>
        public static long GetAllFightPower(List<HeroInfo> hList, uint petId)
        {
            long sum = 0;
            PetNewInfo newInfo = GetPetInfoByPetId(petId);
            for (int i = 0; i < hList.Count; i++)
            {
                HeroInfo hero = hList[i];
                if (hero != null)
                {
                    UnitParam param = NewUnitParam(hero, newInfo);
                    sum += UnitCalculateUtil.GetFightPower(param);
                    PoolCache.PutObject(param);
                }
            }
            return sum;
        }

        /// <summary>
        /// Same sum, but the pet comes from the saved team of the given type; with no saved team or
        /// no pet, none is used.
        /// </summary>
        public static long GetAllFightPower(List<HeroInfo> hList, int type)
        {
            long sum = 0;
            FightSettingInfo info = GetFormation(type);
            PetNewInfo petInfo = null;
            if (info != null && info.petList.Count > 0)
            {
                petInfo = GetPetInfoByUid(info.petList[0].uid);
            }
            for (int i = 0; i < hList.Count; i++)
            {
                HeroInfo hero = hList[i];
                if (hero != null)
                {
                    UnitParam param = NewUnitParam(hero, petInfo);
                    sum += UnitCalculateUtil.GetFightPower(param);
                    PoolCache.PutObject(param);
                }
            }
            return sum;
        }

        #region Magic

        /// <summary>
        /// Lazy list of every type 2 equip in the configuration, built on first call and dropped by
        /// ReLogining.
        /// </summary>
        private static List<EquipInfo> _magicList = null;

        public static List<EquipInfo> GetMagicList()
        {
            if (_magicList == null)
            {
                _magicList = new List<EquipInfo>();
                List<FairArenaEquipDefinition> equipDefs = FairArenaDefined.GetInstance().equipList;
                for (int i = 0; i < equipDefs.Count; i++)
                {
                    FairArenaEquipDefinition def = equipDefs[i];
                    if (def.type == 2)
                    {
                        MagicInfo info = new MagicInfo();
                        info.equipId = def.id;
                        info.magicAttrId = def.magicId;
                        _magicList.Add(info);
                    }
                }
            }
            return _magicList;
        }


        /// <summary>
        /// Magic template picked by SetEquipList. SetHeroFixed copies its ids into heroes that
        /// arrive without a magic item, so it must be set before any hero is built.
        /// </summary>
        public static MagicInfo magicInfo = null;

        #endregion

        #region Artifact

        /// <summary>
        /// Lazy list of every type 3 equip in the configuration, built on first call and dropped by
        /// ReLogining.
        /// </summary>
        private static List<EquipInfo> _artifactList = null;

        public static List<EquipInfo> GetArtifactList()
        {
            if (_artifactList == null)
            {
                _artifactList = new List<EquipInfo>();
                List<FairArenaEquipDefinition> equipDefs = FairArenaDefined.GetInstance().equipList;
                for (int i = 0; i < equipDefs.Count; i++)
                {
                    FairArenaEquipDefinition def = equipDefs[i];
                    if (def.type == 3)
                    {
                        EquipInfo info = new EquipInfo();
                        info.equipId = def.id;
                        _artifactList.Add(info);
                    }
                }
            }
            return _artifactList;
        }

        /// <summary>
        /// Artifact template picked by SetEquipList. SetHeroFixed adds a copy of it to heroes whose
        /// received items set no artifact flag.
        /// </summary>
        public static EquipInfo artifactInfo = null;
        #endregion

        #endregion

        #region SetHotDictionary

        /// <summary>
        /// Applies the init reply. Everything is reset first, then the fields present overwrite it.
        /// A reply with Score marks formations as handled for ClearFormations. Pending offers are
        /// rebuilt as maxed heroes, and topLevel falls back to the current tier. enemyInfo is built
        /// from the whole reply when it carries ToUid and cleared otherwise.
        /// </summary>
        public static void SetInitInfo(SpObject spObject)
        {
            ClearInfo();

            if (spObject["Score"] != null)
            {
                score = spObject["Score"].AsInt();
                _isClearFormations = true;
            }
            if (spObject["Rank"] != null)
            {
                rank = spObject["Rank"].AsInt();
            }

            if (spObject["FightTimes"] != null)
            {
                fightTimes = spObject["FightTimes"].AsInt();
            }
            if (spObject["BuyTimes"] != null)
            {
                buyTimes = spObject["BuyTimes"].AsInt();
            }
            if (spObject["RefreshTimes"] != null)
            {
                refreshTimes = spObject["RefreshTimes"].AsInt();
            }
            if (spObject["InvitationTimes"] != null)
            {
                invitationTimes = spObject["InvitationTimes"].AsInt();
            }

            if (spObject["InvitationList"] != null)
            {
                invitationList = spObject["InvitationList"].ToUintList();
                for (int i = 0; i < invitationList.Count; i++)
                {
                    HeroInfo info = new HeroInfo();
                    info.unitId = invitationList[i];
                    SetHeroFixed0(info);
                    SetHeroFixed(info, false, false);
                    recruitList.Add(info);
                }
            }

            if (spObject["FirstReward"] != null)
            {
                firstReward = spObject["FirstReward"].ToUintList();
            }

            if(spObject["TopLevel"] != null)
            {
                topLevel = spObject["TopLevel"].AsUint();
            }
            if(topLevel == 0 && levelDef != null)
            {
                topLevel = levelDef.rankId;
            }

            if (spObject["ToUid"] != null)
            {
                enemyInfo = FairArenaEnemyInfo.CreateFromProto(spObject);
            }
            else
            {
                enemyInfo = null;
            }
        }

        /// <summary>
        /// Empties the saved teams at most once per login and only while rank is 0. After that, or
        /// once SetInitInfo has seen a score, it does nothing.
        /// </summary>
        public static void ClearFormations()
        {
            if (!_isClearFormations)
            {
                if (rank == 0)
                {
                    _isClearFormations = true;
                    formations.Clear();
                }
            }
        }

        /// <summary>
        /// With unitId 0, the hero list and teams are rebuilt from the reply. With a unitId, only
        /// heroes of that unit are replaced and TeamList is ignored; if the reply lacks HeroList,
        /// nothing is removed.
        /// </summary>
        public static void SetHeroLib(SpObject spObject, uint unitId)
        {
            if (unitId == 0)
            {
                heroList.Clear();
                formations.Clear();
            }

            if (spObject["HeroList"] != null)
            {
                SpObject[] heroArray = spObject["HeroList"].ToSpObjectArray();
                if (unitId != 0)
                {
                    heroList.RemoveAll((p) => { return p.unitId == unitId; });
                }
                if (heroArray != null)
                {
                    for (int i = 0; i < heroArray.Length; i++)
                    {
                        HeroInfo info = CreateHeroInfo(heroArray[i]);
                        heroList.Add(info);
                    }
                }
            }

            if (unitId == 0 && spObject["TeamList"] != null)
            {
                SpObject[] teamArray = spObject["TeamList"].ToSpObjectArray();
                if (teamArray != null)
                {
                    for (int i = 0; i < teamArray.Length; i++)
                    {
                        SpObject teamObj = teamArray[i];
                        if (teamObj["Type"] != null)
                        {
                            FightSettingInfo info = CreateFightSettingInfo(teamObj);

                            formations.Add(info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns one server team into a FightSettingInfo, skipping hero entries without CellIndex.
        /// Uids use the 100000000 + unitId form so they match heroList; unit 42 becomes uid
        /// 100000042. A nonzero PetId becomes a single pet entry at cell 21.
        /// </summary>
        private static FightSettingInfo CreateFightSettingInfo(SpObject obj)
        {
            FightSettingInfo info = new FightSettingInfo();
            info.fightWayType = obj["Type"].AsInt();

            SpObject[] heroArray = obj["HeroList"].ToSpObjectArray();
            if (heroArray != null)
            {
                for (int i = 0; i < heroArray.Length; i++)
                {
                    if (heroArray[i]["CellIndex"] != null)
                    {
                        FightPositionInfo position = new FightPositionInfo();
                        position.unitId = heroArray[i]["UnitId"].AsUint();
                        position.cellIndex = heroArray[i]["CellIndex"].AsInt();
                        position.uid = position.unitId + 100000000;
                        info.list.Add(position);
                    }
                }
            }

            if (obj["PetId"] != null)
            {
                uint petId = obj["PetId"].AsUint();
                if (petId != 0)
                {
                    info.petList = new List<FightPositionInfo>();
                    FightPositionInfo positionNew = new FightPositionInfo();
                    positionNew.unitId = petId;
                    positionNew.uid = petId + 100000000;
                    positionNew.cellIndex = 21;
                    info.petList.Add(positionNew);
                }
            }
            return info;
        }

        /// <summary>
        /// Saves three consecutive team types, sceneType to sceneType + 2, from tempFormationList.
        /// Unless that list holds exactly three teams, ReqSaveFormations returns without sending.
        /// </summary>
        public static void SaveFormations3(int sceneType)
        {
            ReqSaveFormations(new List<int>{ sceneType, sceneType+1, sceneType+2 }, tempFormationList);
        }

        public static void SaveFormations(int sceneType, FightSettingInfo settingInfo)
        {
            ReqSaveFormations(new List<int> { sceneType }, new List<FightSettingInfo> {settingInfo });
        }

        /// <summary>
        /// Sends teams to the server and, on success, copies them into formations; nothing is sent
        /// outside an open period. typeList and setList pair up by index and must have equal
        /// length. A team counts only if at least one placed uid is found in heroList. A pet is
        /// sent only when the team's first pet entry resolves through petList.
        /// </summary>
        public static void ReqSaveFormations(List<int> typeList, List<FightSettingInfo> setList)
        {
            if (!IsOpenTime(true))
            {
                return;
            }
            if (typeList == null || setList == null || setList.Count != typeList.Count)
            {
                return;
            }
            List<SpObject> objList = new List<SpObject>();
            // mapList[n] records whether team n got at least one hero.
            bool[] mapList = new bool[typeList.Count];
            for (int n = 0; n < typeList.Count; n++)
            {
                FightSettingInfo formationInfo = setList[n];
                int sceneType = typeList[n];
                SpObject formationObj = new SpObject();
                formationObj.Insert("Type", sceneType);
                List<SpObject> heroList = new List<SpObject>();
                for (int i = 0; i < formationInfo.list.Count; i++)
                {
                    FightPositionInfo positionInfo = formationInfo.list[i];
                    if (positionInfo.uid != 0)
                    {
                        SpObject heroObj = new SpObject();
                        HeroInfo hero = GetHeroInfoByUid(positionInfo.uid);
                        if (hero != null)
                        {
                            heroObj.Insert("UnitId", hero.unitId);
                            heroObj.Insert("CellIndex", positionInfo.cellIndex);
                            mapList[n] = true;
                            heroList.Add(heroObj);
                        }
                    }
                }
                formationObj.Insert("HeroList", new SpList<SpObject>(heroList));

                //Pet
                uint petId = 0;
                if (formationInfo.petList.Count > 0)
                {
                    FightPositionInfo positionInfo = formationInfo.petList[0];
                    if (positionInfo.uid != 0)
                    {
                        PetNewInfo pet = GetPetInfoByUid(positionInfo.uid);
                        if (pet != null)
                        {
                            petId = pet.petId;
                            formationObj.Insert("PetId", petId);
                        }
                    }
                }

                objList.Add(formationObj);
            }
            // Checked after every team is built, so a single team without heroes shows the tip and
            // stops the whole save.
            for(int i=0;i< mapList.Length; i++)
            {
                if (!mapList[i])
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("每个队伍至少有一个英雄"), 1f);
                    return;
                }
            }

            // Local teams change only after the server accepts. Positions with a nonzero uid are
            // copied, and a team type not yet in formations is added.
            Action<SpRpcResult> callback =
                delegate (SpRpcResult result)
                {
                    for (int i = 0; i < typeList.Count; i++)
                    {
                        if (i < setList.Count)
                        {
                            FightSettingInfo info = GetFormation(typeList[i]);
                            FightSettingInfo formationInfoNew = setList[i];

                            if (info == null)
                            {
                                info = new FightSettingInfo();
                                formations.Add(info);
                                info.fightWayType = typeList[i];
                            }
                            info.list.Clear();
                            for (int j = 0; j < formationInfoNew.list.Count; j++)
                            {
                                FightPositionInfo positionInfoNew = formationInfoNew.list[j];

                                if (positionInfoNew.uid != 0)
                                {
                                    FightPositionInfo positionInfo = new FightPositionInfo();
                                    positionInfo.uid = positionInfoNew.uid;
                                    positionInfo.unitId = positionInfoNew.unitId;
                                    positionInfo.cellIndex = positionInfoNew.cellIndex;
                                    info.list.Add(positionInfo);
                                }
                            }
                            info.petList.Clear();
                            if (formationInfoNew.petList.Count > 0)
                            {
                                FightPositionInfo positionInfoNew = formationInfoNew.petList[0];
                                if (positionInfoNew.uid != 0)
                                {
                                    FightPositionInfo positionInfo = new FightPositionInfo();
                                    positionInfo.uid = positionInfoNew.uid;
                                    positionInfo.unitId = positionInfoNew.unitId;
                                    positionInfo.cellIndex = positionInfoNew.cellIndex;
                                    info.petList.Add(positionInfo);
                                }
                            }
                        }
                    }
                    DispatchFormationSave();
                };

            SocketConnection.SendAsyncDiscRetry("c4199", new SpTable("TeamList", new SpList<SpObject>(objList)), callback, null);
        }

        /// <summary>
        /// True when rankId is in firstReward; false while firstReward is null.
        /// </summary>
        public static bool IsGetFirst(uint rankId)
        {
            if (firstReward == null)
            {
                return false;
            }
            return firstReward.IndexOf(rankId) != -1;
        }

        #endregion

        #region CreateUnitInfo

        /// <summary>
        /// Builds a maxed hero from a server object. The fixed equipment goes in first, then
        /// received items. An entry with a nonzero AttrId becomes a MagicInfo and sets the magic
        /// flag; any other entry with a definition sets the artifact flag. SetHeroFixed then adds
        /// the default magic and artifact items only for flags still false, and fills skills,
        /// faerie and furniture.
        /// </summary>
        public static HeroInfo CreateHeroInfo(SpObject spObject)
        {
            HeroInfo info = new HeroInfo();
            if (spObject["UnitId"] != null)
            {
                info.unitId = spObject["UnitId"].AsUint();
            }
            if (spObject["IsAdd"] != null)
            {
                // IsAdd becomes "1" when true and an empty string otherwise, the text that
                // SortHero tests for.
                info.passHotData["IsAdd"] = spObject["IsAdd"].AsBoolean() ? "1" : string.Empty;
            }

            bool magic = false;
            bool artifact = false;

            SetHeroFixed0(info);
            if (spObject["EquipList"] != null)
            {
                if (info.equipTotalList == null)
                {
                    info.equipTotalList = new List<EquipInfo>();
                }
                SpObject[] equipArray = spObject["EquipList"].ToSpObjectArray();
                if (equipArray != null)
                {
                    for (int i = 0; i < equipArray.Length; i++)
                    {
                        SpObject equipObj = equipArray[i];
                        if (equipObj["Id"] != null)
                        {
                            uint attrId = 0;
                            if (equipObj["AttrId"] != null)
                            {
                                attrId = equipObj["AttrId"].AsUint();
                            }
                            if (attrId != 0)
                            {
                                MagicInfo equip = MagicInfo.ToMagicInfoFromProto(equipObj);
                                if (equip.definition != null)
                                {
                                    info.equipTotalList.Add(equip);
                                    magic = true;
                                }
                            }
                            else
                            {
                                EquipInfo equip = EquipInfo.ToFromProto(equipObj);
                                if (equip.definition != null)
                                {
                                    info.equipTotalList.Add(equip);
                                    artifact = true;
                                }
                            }
                        }
                    }
                }
            }
            if(info.emptyHotObject == null)
            {
                info.emptyHotObject = new Dictionary<string, object>();
            }
            List<EquipGemstonePartInfo> gemList = new List<EquipGemstonePartInfo>();
            if (spObject["GemList"] != null)
            {
                SpObject[] gemArray = spObject["GemList"].ToSpObjectArray();
                if (gemArray != null)
                {
                    for (int i = 0; i < gemArray.Length; i++)
                    {
                        SpObject gemObj = gemArray[i];
                        if (gemObj["Part"] != null)
                        {
                            EquipGemstonePartInfo partInfo = EquipGemstonePartInfo.InfoFromProto4197(gemObj);
                            gemList.Add(partInfo);
                            if (partInfo.list.Count > 0)
                            {
                                // A part's gems are also attached to the hero's equipment for that
                                // part, when such equipment exists.
                                EquipInfo equipInfo = info.GetEquipInfoByPart(partInfo.part);
                                if (equipInfo != null)
                                {
                                    if (equipInfo.emptyHotObject == null)
                                    {
                                        equipInfo.emptyHotObject = new Dictionary<string, object>();
                                    }
                                    equipInfo.emptyHotObject["Gem"] = partInfo.list;
                                }
                            }
                        }
                    }
                }
            }
            // The hero always gets a "Gem" list, empty when the reply has none.
            info.emptyHotObject["Gem"] = gemList;

            if (spObject["FaeriesId"] != null)
            {
                info.passHotData[FaeriesId] = spObject["FaeriesId"].AsUint().ToString();
            }

            // Received furniture is stored only when the array converts; SetHeroFixed adds any
            // missing parts.
            List<FairFurnitureInfo> furList = new List<FairFurnitureInfo>();
            if (spObject["FurnitureList"] != null)
            {
                SpObject[] furnitureArray = spObject["FurnitureList"].ToSpObjectArray();
                if (furnitureArray != null)
                {
                    foreach (SpObject value in furnitureArray)
                    {
                        if (value["Id"] != null)
                        {
                            FairFurnitureInfo funitureInfo = new FairFurnitureInfo();
                            funitureInfo.id = value["Id"].AsUint();
                            if (value["Type"] != null)
                            {
                                funitureInfo.part = value["Type"].AsUint();
                            }
                            furList.Add(funitureInfo);
                        }
                    }
                    if (info.emptyHotObject == null)
                    {
                        info.emptyHotObject = new Dictionary<string, object>();
                    }
                    info.emptyHotObject[Furniture] = furList;
                }
            }

            if (spObject["EnergizeSkill"] != null)
            {
                info.energizeSkills = spObject["EnergizeSkill"].ToUintList();
            }

            SetHeroFixed(info, magic, artifact);
            return info;
        }

        /// <summary>
        /// Builds the same hero from a Hashtable with ArrayList members, converting values with
        /// Convert. It reads CellIndex but not IsAdd, and entries that are not Hashtables are
        /// skipped.
        /// </summary>
        public static HeroInfo CreateHeroInfo(Hashtable table)
        {
            HeroInfo info = new HeroInfo();
            if (table["UnitId"] != null)
            {
                info.unitId = Convert.ToUInt32(table["UnitId"]);
            }
            if (table["CellIndex"] != null)
            {
                info.cellIndex = Convert.ToInt32(table["CellIndex"]);
            }

            bool magic = false;
            bool artifact = false;

            SetHeroFixed0(info);
            if (table["EquipList"] != null)
            {
                if (info.equipTotalList == null)
                {
                    info.equipTotalList = new List<EquipInfo>();
                }

                ArrayList array = table["EquipList"] as ArrayList;
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                    {
                        Hashtable obj = array[i] as Hashtable;
                        if (obj != null && obj["Id"] != null)
                        {
                            uint attrId = 0;
                            if (obj["AttrId"] != null)
                            {
                                attrId = Convert.ToUInt32(obj["AttrId"]);
                            }
                            if (attrId != 0)
                            {
                                MagicInfo equip = new MagicInfo();
                                equip.equipId = Convert.ToUInt32(obj["Id"]);
                                equip.magicAttrId = attrId;
                                if (equip.definition != null)
                                {
                                    info.equipTotalList.Add(equip);
                                    magic = true;
                                }
                            }
                            else
                            {
                                EquipInfo equip = new EquipInfo();
                                equip.equipId = Convert.ToUInt32(obj["Id"]);
                                if (equip.definition != null)
                                {
                                    info.equipTotalList.Add(equip);
                                    artifact = true;
                                }
                            }
                        }
                    }
                }
            }

            if(info.emptyHotObject == null)
            {
                info.emptyHotObject = new Dictionary<string, object>();
            }
            List<EquipGemstonePartInfo> gemList = new List<EquipGemstonePartInfo>();
            if (table["GemList"] != null)
            {
                ArrayList array = table["GemList"] as ArrayList;
                if (array != null)
                {
                    for (int i = 0; i < array.Count; i++)
                    {
                        Hashtable obj = array[i] as Hashtable;
                        if (obj != null && obj["Part"] != null)
                        {
                            EquipGemstonePartInfo partInfo = EquipGemstonePartInfo.InfoFromHashTable(obj);
                            gemList.Add(partInfo);
                            if (partInfo.list.Count > 0)
                            {
                                EquipInfo equipInfo = info.GetEquipInfoByPart(partInfo.part);
                                if (equipInfo != null)
                                {
                                    if (equipInfo.emptyHotObject == null)
                                    {
                                        equipInfo.emptyHotObject = new Dictionary<string, object>();
                                    }
                                    equipInfo.emptyHotObject["Gem"] = partInfo.list;
                                }
                            }
                        }
                    }
                }
            }
            info.emptyHotObject["Gem"] = gemList;

            if (table["FaeriesId"] != null)
            {
                info.passHotData[FaeriesId] = Convert.ToUInt32(table["FaeriesId"]).ToString();
            }

            List<FairFurnitureInfo> furList = new List<FairFurnitureInfo>();
            if (table["FurnitureList"] != null)
            {
                ArrayList array = table["FurnitureList"] as ArrayList;
                if (array != null)
                {
                    foreach (object value in array)
                    {
                        Hashtable obj = value as Hashtable;
                        if (obj != null && obj["Id"] != null)
                        {
                            FairFurnitureInfo funitureInfo = new FairFurnitureInfo();
                            funitureInfo.id = Convert.ToUInt32(obj["Id"]);
                            if (obj["Type"] != null)
                            {
                                funitureInfo.part = Convert.ToUInt32(obj["Type"]);
                            }
                            furList.Add(funitureInfo);
                        }
                    }
                    if (info.emptyHotObject == null)
                    {
                        info.emptyHotObject = new Dictionary<string, object>();
                    }
                    info.emptyHotObject[Furniture] = furList;
                }
            }

            if (table["EnergizeSkill"] != null)
            {
                ArrayList array = table["EnergizeSkill"] as ArrayList;
                if (array != null)
                {
                    info.energizeSkills = new List<uint>();
                    for (int i = 0; i < array.Count; i++)
                    {
                        uint skillId = Convert.ToUInt32(array[i]);
                        info.energizeSkills.Add(skillId);
                    }
                }
            }

            SetHeroFixed(info, magic, artifact);
            return info;
        }

        /// <summary>
        /// Creates the equipment list when it is null, then appends EquipInfo.CopyValueOnly of each
        /// currencyEquipList entry.
        /// </summary>
        public static void SetHeroFixed0(HeroInfo info)
        {
            if (info.equipTotalList == null)
            {
                info.equipTotalList = new List<EquipInfo>();
            }
            for (int i = 0; i < currencyEquipList.Count; i++)
            {
                EquipInfo currencyEquip = currencyEquipList[i];
                info.equipTotalList.Add(EquipInfo.CopyValueOnly(currencyEquip));
            }
        }

        /// <summary>
        /// Raises a hero to this mode's maximum and fills every slot. uid becomes 100000000 +
        /// unitId, rank and advanced come from the maximum tables, and level becomes the rank's
        /// levelMax. The magic and artifact flags tell whether such items were received. When a
        /// flag is false, magicInfo or artifactInfo is copied in, so both must be set beforehand.
        /// </summary>
        public static void SetHeroFixed(HeroInfo info, bool magic, bool artifact)
        {
            info.uid = 100000000 + info.unitId;
            info.rank = HeroUpgradeDefined.GetInstance().GetMaxRank(info.unitId);
            info.advanced = HeroUpgradeDefined.GetInstance().GetMaxAdvanced(info.unitId);
            if (info.rankDef != null)
            {
                info.level = info.rankDef.levelMax;
            }
            // Every hero built here gets the "FairArena" entry set to "1".
            info.passHotData["FairArena"] = "1";
            if (!magic)
            {
                MagicInfo magicEquip = new MagicInfo();
                magicEquip.equipId = magicInfo.equipId;
                magicEquip.magicAttrId = magicInfo.magicAttrId;
                info.equipTotalList.Add(magicEquip);
            }
            if (!artifact)
            {
                info.equipTotalList.Add(EquipInfo.CopyValueOnly(artifactInfo));
            }
            // 几星觉醒已有的技能补满
            if (info.energizeSkills == null)
            {
                info.energizeSkills = new List<uint>();
            }
            // One energize slot per star from HeroStar.EnergizeStar up to the hero's rank
            // inclusive, with existing entries counting toward that. A rank two above EnergizeStar
            // needs three slots.
            int count = 0;
            for(int rank = HeroStar.EnergizeStar; rank <= info.rank; rank++)
            {
                if(count >= info.energizeSkills.Count)
                {
                    info.energizeSkills.Add(0);
                }
                count++;
            }
            // 几星觉醒未有的技能给需要觉醒的觉醒技能
            for (int i = 0; i < info.energizeSkills.Count; i++)
            {
                if(info.energizeSkills[i] == 0)
                {
                    byte rank = (byte)(HeroStar.EnergizeStar + i);
                    HeroRankUpDefinition  rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(info.unitId, rank);
                    if(rankDef != null && rankDef.energizeSkills != null && rankDef.energizeSkills.Length > 0)
                    {
                        info.energizeSkills[i] = rankDef.energizeSkills[0];
                    }
                }
            }

            // A hero without a faerie gets DefaultFaeriseId.
            if (!info.passHotData.ContainsKey(FaeriesId))
            {
                info.passHotData[FaeriesId] = DefaultFaeriseId.ToString();
            }

            if (info.emptyHotObject == null)
            {
                info.emptyHotObject = new Dictionary<string, object>();
            }
            if (!info.emptyHotObject.ContainsKey(Furniture))
            {
                info.emptyHotObject[Furniture] = new List<FairFurnitureInfo>();
            }
            List<FairFurnitureInfo> furnitures = info.emptyHotObject[Furniture] as List<FairFurnitureInfo>;
            // Ensures one entry per furniture part from 1 to FurnitureType.Ex, giving any entry
            // with id 0 the default for its part.
            for (int part = 1; part <= FurnitureType.Ex; part++)
            {
                FairFurnitureInfo furInfo = furnitures.Find((p) => { return p.part == part; });
                if(furInfo == null)
                {
                    furInfo = new FairFurnitureInfo();
                    furInfo.part = (uint)part;
                    furnitures.Add(furInfo);
                }

                if(furInfo.id == 0)
                {
                    furInfo.id = DefaultFurniture[part];
                }
            }
        }

        #endregion

        #region Set Hero Info

        /// <summary>
        /// Skips the request when the slot already holds the same item, and for a MagicInfo the
        /// same attribute too, but still raises OnHeroEquipChange.
        /// </summary>
        public static void SetHeroEquip(HeroInfo hero, byte type, uint id, uint arrId, EquipInfo equipInfo)
        {
            if (equipInfo != null && equipInfo.equipId == id)
            {
                if (equipInfo is MagicInfo)
                {
                    if ((equipInfo as MagicInfo).magicAttrId == arrId)
                    {
                        DispatchHeroEquipChange();
                        return;
                    }
                }
                else
                {
                    DispatchHeroEquipChange();
                    return;
                }
            }
            ReqSetHeroInfo(hero, SetHeroEquipType, type, id, arrId);
        }

        /// <summary>
        /// This method and those below only map their arguments onto the type and parameters of
        /// ReqSetHeroInfo.
        /// </summary>
        public static void SetHeroSkill(HeroInfo hero, byte rank, uint skillId)
        {
            ReqSetHeroInfo(hero, SetHeroSkillType, rank, skillId, 0);
        }

        public static void SetHeroGemStone(HeroInfo hero, byte type, uint index, uint itemId)
        {
            ReqSetHeroInfo(hero, SetHeroGemStoneType, type, index, itemId);
        }

        public static void SetHeroFaeris(HeroInfo hero, uint id)
        {
            ReqSetHeroInfo(hero, SetHeroFaerisType, id, 0, 0);
        }

        public static void SetHeroFuniture(HeroInfo hero, byte furnitureType, uint furnitureId)
        {
            ReqSetHeroInfo(hero, SetHeroFurnitureType, furnitureType, furnitureId, 0);
        }
        #endregion

        #region Dispatch
        /// <summary>
        /// Each Dispatch method invokes its callback only when something is subscribed.
        /// </summary>
        static void DispatchInitInfoBack()
        {
            if (OnInitInfoBack != null)
            {
                OnInitInfoBack();
            }
        }

        static void DispatchHeroListBack()
        {
            if (OnHeroListBack != null)
            {
                OnHeroListBack();
            }
        }

        static void DispatchScorePush()
        {
            if (OnScorePush != null)
            {
                OnScorePush();
            }
        }

        static void DispatchRecordListBack(bool isMy)
        {
            if (OnRecordListBack != null)
            {
                OnRecordListBack(isMy);
            }
        }

        static void DispatchHeroEnergizeSkillChange()
        {
            if (OnHeroEnergizeSkillChange != null)
            {
                OnHeroEnergizeSkillChange();
            }
        }

        static void DispatchHeroGemsStoneChange()
        {
            if (OnHeroGemsStoneChange != null)
            {
                OnHeroGemsStoneChange();
            }
        }

        static void DispatchOnFaeiresChangeChange()
        {
            if (OnFaeiresChange != null)
            {
                OnFaeiresChange();
            }
        }

        static void DispatchFurnitureChange()
        {
            if (OnHeroFurnitureChange != null)
            {
                OnHeroFurnitureChange();
            }
        }

        static void DispatchHeroEquipChange()
        {
            if (OnHeroEquipChange != null)
            {
                OnHeroEquipChange();
            }
        }

        static void DispatchRecruitHero()
        {
            if (OnRecruitHero != null)
            {
                OnRecruitHero();
            }
        }

        static void DispatchGetFirstAward(uint rankId)
        {
            if (OnGetFirstAward != null)
            {
                OnGetFirstAward(rankId);
            }
        }

        static void DispatchMatch()
        {
            if (OnMatch != null)
            {
                OnMatch();
            }
        }

        static void DispatchBuyFightTimes()
        {
            if (OBuyFightTimes != null)
            {
                OBuyFightTimes();
            }
        }

        static void DispatchFightOver(bool isWin)
        {
            if (OnFightOver != null)
            {
                OnFightOver(isWin);
            }
        }

        static void DispatchFormationSave()
        {
            if (OnFormationSave != null)
            {
                OnFormationSave();
            }
        }

        static void DispatchRankNumBack()
        {
            if (OnRankNumBack != null)
            {
                OnRankNumBack();
            }
        }

        static void DispatchOtherFormations(uint id)
        {
            if (OnOtherFormations != null)
            {
                OnOtherFormations(id);
            }
        }

        #endregion

        #region CallBack

        /// <summary>
        /// Public callbacks raised after the matching reply or local change. Listeners attach with
        /// +=, since assigning with = replaces every other listener.
        /// </summary>
        public static Action OnInitInfoBack;
        public static Action OnHeroListBack;
        public static Action OnScorePush;
        public static Action<bool> OnRecordListBack;
        public static Action OnHeroEnergizeSkillChange;
        public static Action OnHeroGemsStoneChange;
        public static Action OnFaeiresChange;
        public static Action OnHeroFurnitureChange;
        public static Action OnHeroEquipChange;
        public static Action OnRecruitHero;
        public static Action<uint> OnGetFirstAward;
        public static Action OnMatch;
        public static Action OBuyFightTimes;
        public static Action<bool> OnFightOver;
        public static Action OnFormationSave;
        public static Action OnRankNumBack;
        public static Action<uint> OnOtherFormations;
        #endregion
    }

}
