/*
 * Keeps the client-side state of a level-by-level challenge mode in static fields and syncs it
 * with the server through numbered RPC requests. Initialize clears the state, builds the skill
 * list from config and requests the base data. OnGetInfo then fills levels, roster, buffs, skill
 * bonuses, pending offers and opponents, raises OnInitBack and may start the sibling
 * SandGreenManager. Each player action (pick heroes, fight, take an offer, reset, sweep, upgrade a
 * skill, throw a bottle) sends one request. Its callback updates the same shared static lists and
 * raises a matching Action event for the UI. The battle layout is saved to and restored from
 * player prefs as a small JSON table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Qingame.Collections;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Net;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.SnowZone
{
    /// <summary>
    /// All state is static and shared across screens; Clear is the single place that resets it, and
    /// Initialize always calls Clear before loading.
    /// </summary>
    public static class SnowZoneManager
    {
        public const uint ModelId = 5;
        /// <summary>
        /// Offset added to server-side help hero Ids so they share the uid space of the player's
        /// own heroes. A uid above it is treated as a help hero and sent back as Id = uid -
        /// HelpHeroUid, e.g. server Id 3 becomes uid 100000003 and is sent back as 3.
        /// </summary>
        public const uint HelpHeroUid = 100000000;
        /// <summary>
        /// A win on a level that is a multiple of this settles progress: levelId jumps to that
        /// level and levelIds is emptied. Claimed chapter ids are rounded down to it at login.
        /// </summary>
        public const uint SmallCycle = 5;	//小循环基数
        /// <summary>
        /// SwepBack rounds the best level down to a multiple of this and places the run there.
        /// </summary>
        public const uint LargeCycle = 10;	//大循环基数

        public const int FreeLevel = 4;       //免费刷新开启关卡,<=5

        /// <summary>
        /// Starting value of buffContinued; Clear and SelectHeroBack reset to it before ButtRondAdd
        /// skill bonuses are added.
        /// </summary>
        public const int BaseBuffContinued = 5; //基础buff持续关卡数
        /// <summary>
        /// Starting value of heroPool, the roster cap that ReqSetRandom checks before adding a
        /// hero.
        /// </summary>
        public const int BaseHerpPool = 7;		//基础英雄池

        //刷新类型
        public const byte AddHero = 1;
        /// <summary>
        /// The three type codes are shared by randomList entries, the c4138 request and GetTextDef.
        /// </summary>
        public const byte ReplyHero = 2;
        public const byte AddBuff = 3;

        /// <summary>
        /// Set at the start of OnGetInfo and reset by Clear; while it is false, GetSnowOrSand calls
        /// Initialize instead of deciding.
        /// </summary>
        public static bool isGetInfo = false;   //请求了基础数据

        /// <summary>
        /// Outside login and Clear it is only ever raised (ReqGetFirst, SwepBack); IsNext compares
        /// levelId against it.
        /// </summary>
        public static uint getFirstLevelId = 0;       //领取首通奖励的最大关卡id

        /// <summary>
        /// Login sets it to the largest claimed id rounded down to SmallCycle; RefrshBack raises it
        /// to levelId before levelId is zeroed.
        /// </summary>
        public static uint getLevelId = 0;    //领取章节奖励的最大关卡id

        /// <summary>
        /// Ids are appended only if absent, so the list has no duplicates; it is filled from login
        /// data and from levelIds when the run is reset.
        /// </summary>
        public static List<uint> getLevelList = new List<uint>(); //领取过章节奖励的关卡id

        /// <summary>
        /// Raised in BattleBack and SwepBack; combined with historyTop5 by the top property.
        /// </summary>
        public static uint topLevelId = 0;                  //历史最高关卡
        public static uint historyTop5 = 0;                 //重置前的历史最高5的倍数关卡
        /// <summary>
        /// Last settled level of the current run. Later wins that are not SmallCycle multiples go
        /// to levelIds, so levelId + levelIds.Count counts levels cleared, e.g. levelId 10 plus
        /// wins on 11 and 12 gives 12.
        /// </summary>
        public static uint levelId = 0;    //关卡id

        /// <summary>
        /// Number of levels a buff lasts: BaseBuffContinued plus the value1 of every ButtRondAdd
        /// skill.
        /// </summary>
        public static int buffContinued; //buff持续关卡

        /// <summary>
        /// Roster cap: BaseHerpPool plus the value1 of every HeroPoolAdd skill.
        /// </summary>
        public static int heroPool;       //英雄池

        /// <summary>
        /// Set by ReqBattle and read in BattleBack to choose between showing the result panel and
        /// watching the fight.
        /// </summary>
        private static bool _skipFight;

        /// <summary>
        /// Uids chosen in ReqSelectHero. SelectHeroBack builds the roster from this list, not from
        /// the reply data.
        /// </summary>
        private static List<uint> _heroList = new List<uint>();   //选中的英雄uid

        /// <summary>
        /// Run roster: copies of the player's own heroes plus help heroes, each with hpMax, hurtHp,
        /// hpRatio and isDie. Dead own heroes stay in the list flagged as dead; dead help heroes
        /// are removed.
        /// </summary>
        public static List<HeroPathHeroInfo> heroList = new List<HeroPathHeroInfo>();  //上阵英雄

        /// <summary>
        /// Hero offers from the latest AddHero entry; ReqSetRandom moves the chosen one into
        /// heroList, then the list is emptied.
        /// </summary>
        public static List<HeroPathHeroInfo> addHeroList = new List<HeroPathHeroInfo>();   //可增加英雄

        /// <summary>
        /// One entry per level holding the enemies' remaining hp after a loss; a win removes that
        /// level's entry.
        /// </summary>
        public static List<SnowZoneOpponentInfo> opponentList = new List<SnowZoneOpponentInfo>(); //对手信息

        /// <summary>
        /// Won levels after levelId that are not SmallCycle multiples, without duplicates. Emptied
        /// when a multiple is won, on reset and on sweep.
        /// </summary>
        public static List<uint> levelIds = new List<uint>();   //尚未结算记录的关卡

        /// <summary>
        /// Built in Initialize from config, keeping only Pack and Weapon groups; ReqSkillUp raises
        /// levels and can append entries.
        /// </summary>
        public static List<SnowZoneSkillInfo> skillList = new List<SnowZoneSkillInfo>(); //技能信息

        //buff信息
        private static List<SnowZoneBuffInfo> _buffList = new List<SnowZoneBuffInfo>();
        /// <summary>
        /// Every read first drops expired buffs: a buff gained at level L goes once L +
        /// buffContinued &lt;= levelId + levelIds.Count. E.g. L = 10 and buffContinued = 5: the
        /// buff stays while progress is 14 and is removed at 15. Code that uses _buffList directly
        /// sees entries not yet pruned.
        /// </summary>
        public static List<SnowZoneBuffInfo> buffList
        {
            get
            {
                _buffList.RemoveAll((SnowZoneBuffInfo p) =>
                {
                    return p.levelId + buffContinued <= levelId + levelIds.Count;
                });
                return _buffList;
            }
        }

        /// <summary>
        /// Type codes of pending offers, in server order. While it is non-empty IsNext returns
        /// false, and taking any offer empties it.
        /// </summary>
        public static List<byte> randomList = new List<byte>(); //随机数

        /// <summary>
        /// Buff ids from all AddBuff entries, concatenated in one list.
        /// </summary>
        public static List<uint> randomBuff = new List<uint>(); //随机出的buff

        /// <summary>
        /// Created anew in each BattleBack and handed to the result panel when the fight is
        /// skipped.
        /// </summary>
        public static BattleResultInfo adresult;    //结算数据

        /// <summary>
        /// Non-null only when the login data carried a FloatingId.
        /// </summary>
        public static FloatingBottleInfo floatingInfo = null;   //漂流瓶信息

        /// <summary>
        /// Read from login data; ReqFloatingSend adds one after each successful send.
        /// </summary>
        public static int floatingTimes = 0;    //剩余领取


        //兑换使用的道具
        public static uint ExchangeItemId
        {
            get { return 238; }
        }

        //刷新奖励提示
        public static TextDefinition GetTextDef(byte type)
        {
            // Type codes other than the three constants fall through and return null.
            switch (type)
            {
                case AddHero: return TextDefined.GetInstance().GetDefinition("SnowZoneHero");
                case ReplyHero: return TextDefined.GetInstance().GetDefinition("SnowZoneReply");
                case AddBuff: return TextDefined.GetInstance().GetDefinition("SnowZoneBuff");
            }
            return null;
        }

        //获得当前模式
        public static byte GetSnowOrSand()
        {

            // The mode stored in prefs is the answer whenever the data needed to decide has not
            // been loaded yet.
            byte type = HotfixPlayerPrefsUtil.GetSnowZoneType();

            if (isGetInfo)
            {
                bool flg = false;

                int index = HotfixPlayerPrefsUtil.GetSnowZoneIndex();



                // Snow wins when a roster exists and the run shows any sign of being in progress:
                // progress, unsettled wins, no pending buff offer, or a saved index other than -1.
                // It is rejected only at the maximum level with IsNext true and no saved index,
                // i.e. the last level is done and nothing is left to claim.
                if (heroList.Count > 0 && (levelId > 0 || levelIds.Count > 0 || randomBuff.Count <= 0 || index != -1) && !(levelId == SnowZoneDefined.GetInstance().snowMaxLevelId && IsNext() && index == -1))
                {
                    flg = true;
                    // The choice is written back to prefs, so the fallback at the end of the
                    // method returns it next time.
                    type = SnowZonePanel.ModeType_Snow;
                    HotfixPlayerPrefsUtil.SetSnowZoneType(SnowZonePanel.ModeType_Snow);
                    return type;
                }

                // Sand is considered only once the best snow level reaches the configured open
                // level; below it snow is forced.
                if (topLevelId >= HotProjectDefined.szOpenNeedLevel && !flg)
                {
                    if (SandGreenManager.isGetInfo)
                    {
                        int sandGreenIndex = HotfixPlayerPrefsUtil.GetSandGreenIndex();

                        // Sand is chosen when its own run has a roster and either progress or a
                        // saved index. Otherwise the stored type is returned unchanged.
                        if (SandGreenManager.heroList.Count > 0 && (SandGreenManager.levelId > 0 || sandGreenIndex != -1))
                        {
                            type = SnowZonePanel.ModeType_Sand;
                            HotfixPlayerPrefsUtil.SetSnowZoneType(SnowZonePanel.ModeType_Sand);
                        }
                        return type;
                    }
                    else
                    {
                        // Sand data is not loaded yet: start loading it and fall through to the
                        // stored type; a later call can decide.
                        SandGreenManager.Initialize();

                    }
                }
                else
                {
                    type = SnowZonePanel.ModeType_Snow;
                    HotfixPlayerPrefsUtil.SetSnowZoneType(SnowZonePanel.ModeType_Snow);
                    return type;
                }
            }
            else
            {
                // Snow data is not loaded yet: Initialize sends the request and the stored type is
                // returned for now.
                Initialize();
            }

            return type;
        }

        /// <summary>
        /// True when nothing is left to take before moving on: no pending offers and no unclaimed
        /// first-clear reward for the current level. E.g. levelId 20, getFirstLevelId 15 and a
        /// level-20 definition with a non-empty firstList gives false.
        /// </summary>
        public static bool IsNext()
        {

            if (randomList.Count > 0)
            {
                return false;
            }

            if (levelId > getFirstLevelId)
            {
                var def = SnowZoneDefined.GetInstance().GetDef(levelId, false);

                if (def != null && def.firstList.list.Count > 0)
                {
                    return false;
                }
            }


            return true;
        }

        //是否可以挑战
        public static bool isCanFight
        {
            get { return heroList.Count > 0; }
        }

        //历史最高关卡
        public static uint top
        {
            // SwepBack reads this; historyTop5 keeps earlier progress from before a reset in the
            // count.
            get { return Math.Max(topLevelId, historyTop5); }
        }

        //获取存活的上阵英雄
        public static HeroPathHeroInfo GetHeroInfo(uint uid)
        {
            // Returns null both when the uid is not in the roster and when that hero is dead.
            HeroPathHeroInfo heroPath = heroList.Find((HeroPathHeroInfo p) =>
            {
                return p.info.uid == uid;
            });

            if (heroPath != null && !heroPath.isDie)
            {
                return heroPath;
            }
            return null;
        }

        //总战斗力
        public static long GetAllFightPower(List<HeroInfo> list)
        {
            if (list == null)
            {
                return 0;
            }

            long total = 0;
            uint petUid = 0;
            // The pet comes from the first pet slot of the saved snow layout; uid 0 means no pet.
            FightSettingInfo settingInfo = HotFightSettingHandler.snowZoneInfo;
            if (settingInfo != null && settingInfo.petList.Count > 0)
            {
                petUid = settingInfo.petList[0].uid;
            }

            PetNewInfo pet = null;
            // A uid that PetNewManager does not know leaves pet null, so attribute-based scores
            // get no pet bonus.
            if (petUid != 0)
            {
                pet = PetNewManager.GetPetInfoByUid(petUid);
            }

            for (int i = 0; i < list.Count; i++)
            {
                HeroInfo hero = list[i];
                HeroPathHeroInfo heroPath = heroList.Find((HeroPathHeroInfo p) =>
                {
                    return p.info.uid == hero.uid;
                });

                object data = null;
                // Heroes with a server attribute table (stored under "data" by SetHeroList or
                // SetAddHeroList) are scored from it, including the pet. All others use their own
                // fightPower.
                if (heroPath != null && heroPath.emptyHotObject != null && heroPath.emptyHotObject.TryGetValue("data", out data))
                {
                    DoubleTable doubleTable = data as DoubleTable;
                    if (doubleTable != null)
                    {
                        total += GetFightByData(doubleTable, hero.level, pet);
                    }
                }
                else
                {
                    // The pet uid sits in passHotData only while fightPower is read, then it is
                    // set back to "0". If fightPower throws, the hero adds nothing and the reset
                    // still runs.
                    hero.passHotData["Pet"] = petUid.ToString();
                    try
                    {
                        total += hero.fightPower;
                    }
                    catch
                    {
                    }
                    hero.passHotData["Pet"] = "0";
                }
            }
            // Heroes that are not in the roster still count, through the fightPower branch.
            return total;
        }

        //单个英雄战斗力
        public static long GetFight(HeroPathHeroInfo heroPath)
        {
            // One step of GetAllFightPower without a pet: the attribute table if present, else the
            // hero's own fightPower.
            object data = null;
            if (heroPath != null && heroPath.emptyHotObject != null && heroPath.emptyHotObject.TryGetValue("data", out data))
            {
                DoubleTable doubleTable = data as DoubleTable;
                if (doubleTable != null)
                {
                    return GetFightByData(doubleTable, heroPath.info.level, null);
                }
            }
            return heroPath.info.fightPower;
        }

        //根据属性计算战斗力
        public static long GetFightByData(DoubleTable doubleTable, uint level, PetNewInfo pet = null)
        {
            // Attributes whose definition has a baseType become multipliers keyed by that
            // baseType. The rest go into attrTable under def.type, and keys with no definition are
            // dropped.
            Dictionary<string, double> baseDict = new Dictionary<string, double>();
            DoubleTable attrTable = new DoubleTable();

            foreach (KeyValuePair<string, double> item in doubleTable.source)
            {
                AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(item.Key);
                if (def != null)
                {
                    if (!string.IsNullOrEmpty(def.baseType))
                    {
                        // A later attribute with the same baseType overwrites an earlier
                        // multiplier.
                        baseDict[def.baseType] = item.Value;
                    }
                    else
                    {
                        attrTable.SetValue(def.type, item.Value);
                    }
                }
            }

            if (pet != null)
            {
                // Pet attributes are added before the multipliers run, so they are scaled along
                // with the hero's own values.
                NewPetCalculateUtil.AddPetAttr(pet, attrTable, true, true);
            }

            // A multiplier applies only when attrTable already has its key, e.g. value 200 with
            // multiplier 1.5 becomes 300. A multiplier with no matching value is ignored.
            foreach (KeyValuePair<string, double> item in baseDict)
            {
                if (attrTable.source.ContainsKey(item.Key))
                {
                    attrTable.SetValue(item.Key, attrTable.source[item.Key] * item.Value);
                }
            }

            return UnitCalculateUtil.GetFightPower(attrTable, level, 1f, 1f);
        }

        //存活的上阵英雄
        public static List<HeroInfo> GetFightList()
        {
            // Returns the roster's HeroInfo objects themselves, in roster order, skipping dead
            // heroes.
            List<HeroInfo> aliveHeroes = new List<HeroInfo>();
            for (int i = 0; i < heroList.Count; i++)
            {
                if (!heroList[i].isDie)
                {
                    aliveHeroes.Add(heroList[i].info);
                }
            }
            return aliveHeroes;
        }

        //登录时初始化
        public static void Initialize()
        {
            // Both managers are cleared before rebuilding. The daily reset listener also lands
            // here.
            Clear();
            SandGreenManager.Clear();

            foreach (var item in SnowZoneDefined.GetInstance().skillDict)
            {
                SnowZoneSkillInfo info = new SnowZoneSkillInfo();
                info.id = item.Key;
                info.defList = item.Value;
                // Only the group of each skill's first definition is checked.
                if (info.defList[0].group == SnowZoneSkillGroup.Pack || info.defList[0].group == SnowZoneSkillGroup.Weapon)
                {
                    // Filled before the request is sent; OnGetInfo looks bag skills up in this
                    // list by id.
                    skillList.Add(info);
                }
            }

            // With the function closed no request is sent and isGetInfo stays false, so every
            // GetSnowOrSand call runs Initialize again.
            if (LevelOpenVerify.IsOpen(FuncFixedId.Snow, false))
            {
                SocketConnection.SendAsyncDiscRetry("c4135", null, OnGetInfo);
                
                // The saved layout is restored right away, without waiting for the server reply.
                ReadFightSetting();
            }


        }

        //断线重连
        public static void ReLogining()
        {

            // Unregisters the daily reset listener, which OnGetInfo registers again, and clears
            // state without sending a new request.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            Clear();
            SandGreenManager.ReLogining();
        }

        private static void TimeResetListener(TimeResetType type)
        {
            // Only the Zero reset reloads the mode; other reset types are ignored.
            if (type == TimeResetType.Zero)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Appends to heroList without clearing it, relying on Initialize's Clear. The JSON is an
        /// object whose "HeroList" maps keys to hero tables.
        /// </summary>
        private static void SetHeroList(string jsonString)
        {

            if (string.IsNullOrEmpty(jsonString)) return;

            Hashtable hashTable = JsonUtil.jsonDecode(jsonString) as Hashtable;


            if (hashTable["HeroList"] != null)
            {
                Hashtable heroListTable = hashTable["HeroList"] as Hashtable;

                if (heroListTable != null)
                {

                    foreach (DictionaryEntry item in heroListTable)
                    {
                        HeroPathHeroInfo heroPath = new HeroPathHeroInfo();



                        Hashtable heropathTable = item.Value as Hashtable;
                        if (heropathTable != null)
                        {
                            //基础属性
                            heroPath.info = HeroInfo.CreateFromHashtable(heropathTable);

                            // Help heroes arrive with uid 0 and an Id, and get the offset uid.
                            if (heroPath.info.uid == 0 && heropathTable["Id"] != null)
                            {
                                heroPath.info.uid = Convert.ToUInt32(heropathTable["Id"]) + HelpHeroUid;
                            }


                            //血量
                            if (heropathTable["HpMax"] != null)
                            {
                                heroPath.hpMax = Convert.ToInt64(heropathTable["HpMax"]);
                            }
                            // Defaults to full health and alive; a missing Hp keeps these
                            // defaults.
                            heroPath.hpRatio = 1;
                            heroPath.isDie = false;
                            if (heropathTable["Hp"] != null)
                            {
                                long hp = Convert.ToInt64(heropathTable["Hp"]);

                                // E.g. HpMax 1000 and Hp 250 give hurtHp 750 and hpRatio 0.25,
                                // alive; Hp 0 marks the hero dead.
                                heroPath.hurtHp = heroPath.hpMax - hp;

                                heroPath.hpRatio = (float)hp / (float)heroPath.hpMax;

                                heroPath.isDie = hp <= 0;
                            }



                            heroPath.cellIndex = 0;
                            //属性
                            if (heropathTable["Attr"] != null)
                            {
                                var doubleTable = new DoubleTable();

                                // Attr is itself a JSON string decoded into a second table. Its
                                // values become a DoubleTable under "data", which GetFight and
                                // GetAllFightPower read.
                                Hashtable table = JsonUtil.jsonDecode(heropathTable["Attr"].ToString()) as Hashtable;

                                foreach (DictionaryEntry entry in table)
                                {

                                    double value = Convert.ToDouble(entry.Value);


                                    doubleTable.AddValue(entry.Key.ToString(), value);
                                }

                                if (heroPath.emptyHotObject == null)
                                    heroPath.emptyHotObject = new Dictionary<string, object>();

                                heroPath.emptyHotObject["data"] = doubleTable;
                            }


                            heroPath.ParseExtendHashTable(heropathTable);



                            // Own heroes are kept even when dead so they show as dead; dead help
                            // heroes are left out.
                            if (heroPath.info.uid < HelpHeroUid || !heroPath.isDie)
                            {
                                heroList.Add(heroPath);
                            }

                        }

                    }


                }

            }
        }

        private static void SetAddHeroList(string jsonString)
        {

            // Cleared first, so an empty or non-array string leaves no offers.
            addHeroList.Clear();

            if (string.IsNullOrEmpty(jsonString)) return;

            ArrayList arrayList = JsonUtil.jsonDecode(jsonString) as ArrayList;
            if (arrayList != null)
            {
                for (int i = 0; i < arrayList.Count; i++)
                {
                    HeroPathHeroInfo heroPath = new HeroPathHeroInfo();


                    Hashtable heropathTable = arrayList[i] as Hashtable;
                    // Entries without an Id are skipped; every offer gets a help-hero uid.
                    if (heropathTable != null && heropathTable["Id"] != null)
                    {
                        //基础属性
                        heroPath.info = HeroInfo.CreateFromHashtable(heropathTable);

                        heroPath.info.uid = Convert.ToUInt32(heropathTable["Id"]) + HelpHeroUid;

                        //血量
                        if (heropathTable["HpMax"] != null)
                        {
                            heroPath.hpMax = Convert.ToInt64(heropathTable["HpMax"]);
                        }
                        //属性
                        if (heropathTable["Attr"] != null)
                        {
                            var doubleTable = new DoubleTable();

                            Hashtable table = JsonUtil.jsonDecode(heropathTable["Attr"].ToString()) as Hashtable;

                            foreach (DictionaryEntry entry in table)
                            {

                                double value = Convert.ToDouble(entry.Value);


                                doubleTable.AddValue(entry.Key.ToString(), value);
                            }

                            if (heroPath.emptyHotObject == null)
                                heroPath.emptyHotObject = new Dictionary<string, object>();

                            heroPath.emptyHotObject["data"] = doubleTable;
                        }


                        // Offers carry no Hp field, so they start at full health.
                        heroPath.hpRatio = 1;
                        heroPath.isDie = false;
                        heroPath.ParseExtendHashTable(heropathTable);

                        addHeroList.Add(heroPath);

                    }

                }
            }


        }

        private static void OnGetInfo(SpRpcResult result)
        {
            isGetInfo = true;


            // Fields missing from the reply keep their current values, which Initialize's Clear
            // has already reset.
            if (result.Data["CurrLevelId"] != null)
            {
                levelId = result.Data["CurrLevelId"].AsUint();
            }

            if (result.Data["TopLevelId"] != null)
            {
                topLevelId = result.Data["TopLevelId"].AsUint();
            }

            if (result.Data["HistoryTop5"] != null)
            {
                historyTop5 = result.Data["HistoryTop5"].AsUint();
            }

            //未结算的列表
            if (result.Data["LevelId"] != null)
            {
                levelIds = SpUtil.ToUintList(result.Data["LevelId"]);
            }

            if (result.Data["MirrorData"] != null)
            {
                SetHeroList(result.Data["MirrorData"].AsString());
            }

            //已领取的章节奖励列表
            if (result.Data["GetLevelId"] != null)
            {
                var uintlist = SpUtil.ToUintList(result.Data["GetLevelId"]);
                // E.g. claimed ids 3, 7 and 12: the maximum is 12, and rounding gives 12 / 5 * 5 =
                // 10.
                uint maxId = 0;
                for (int i = 0; i < uintlist.Count; i++)
                {
                    uint id = uintlist[i];
                    if (maxId < id)
                    {
                        maxId = id;
                    }

                }
                //登录时取最新的默认为上次的领取位置
                maxId = maxId / SmallCycle * SmallCycle;   //防止上次登出是过度关卡
                // Every claimed id, not just the maximum, is merged into getLevelList without
                // duplicates.
                for (int i = 0; i < uintlist.Count; i++)
                {
                    uint id = uintlist[i];
                    if (!getLevelList.Contains(id))
                    {
                        getLevelList.Add(id);
                    }
                }

                getLevelId = maxId;
            }

            //已领取的首通奖励列表
            if (result.Data["GetReward"] != null)
            {
                // getFirstLevelId becomes the largest id in this list; 0 when it is empty.
                var uintlist = SpUtil.ToUintList(result.Data["GetReward"]);
                uint maxId = 0;
                for (int i = 0; i < uintlist.Count; i++)
                {
                    uint id = uintlist[i];
                    if (maxId < id)
                    {
                        maxId = id;
                    }

                }
                getFirstLevelId = maxId;
            }

            //buff列表
            if (result.Data["BuffList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["BuffList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SnowZoneBuffInfo info = SnowZoneBuffInfo.CreateFromProto(objs[i]);
                        _buffList.Add(info);
                    }
                }
            }

            //背包列表

            if (result.Data["BagList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["BagList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SpObject skillObj = objs[i];
                        if (skillObj["Id"] != null)
                        {
                            uint skillId = skillObj["Id"].AsUint();
                            // The config skill with the same id is looked up; null is passed when
                            // none matches. The result is used only for its bonus and is not
                            // stored in skillList.
                            SnowZoneSkillInfo info = SnowZoneSkillInfo.CreateFromProto(skillList.Find((SnowZoneSkillInfo p) =>
                            {
                                return p.id == skillId;
                            }), skillObj, skillId);

                            SnowZoneSkillDefinition def = info.battleDef;
                            if (def != null)
                            {
                                // Bonuses are added on top of the current values, which Clear set
                                // to the base values.
                                if (def.type == SnowZoneSkillType.HeroPoolAdd)
                                {
                                    int poolAdd = 0;
                                    if (int.TryParse(def.value1, out poolAdd))
                                    {
                                        heroPool += poolAdd;
                                    }

                                }
                                else if (def.type == SnowZoneSkillType.ButtRondAdd)
                                {
                                    int roundAdd = 0;
                                    if (int.TryParse(def.value1, out roundAdd))
                                    {
                                        buffContinued += roundAdd;
                                    }


                                }
                            }
                        }

                    }
                }
            }

            //漂流瓶信息

            if (result.Data["FloatingId"] != null)
            {
                // A new floatingInfo is built on every login reply that carries FloatingId; text
                // and name stay unset if absent.
                floatingInfo = new FloatingBottleInfo();
                floatingInfo.userId = result.Data["FloatingId"].AsUint();
                if (result.Data["Floating"] != null)
                {
                    floatingInfo.text = result.Data["Floating"].AsString();
                }

                if (result.Data["FloatingName"] != null)
                {
                    floatingInfo.userName = result.Data["FloatingName"].AsString();
                }
            }
            else
            {
                floatingInfo = null;
            }

            if (result.Data["FloatingTimes"] != null)
            {
                floatingTimes = result.Data["FloatingTimes"].AsInt();
            }

            //buff随机项
            SetRandomList(result);

            //关卡对手信息

            opponentList.Clear();

            // opponentList was emptied just before, so it holds exactly the levels listed in
            // CurrMonsterList.
            if (result.Data["CurrMonsterList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["CurrMonsterList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SnowZoneOpponentInfo info = SnowZoneOpponentInfo.CreateFromProto(objs[i]);
                        opponentList.Add(info);
                    }
                }
            }

            // Removing before adding keeps one registration even when OnGetInfo runs again after a
            // reset or relogin.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);

            // OnInitBack is raised before the sibling mode starts loading.
            DispatchInitBack();

            // Sand loads only after topLevelId is known and high enough.
            if (topLevelId >= HotProjectDefined.szOpenNeedLevel)
            {
                SandGreenManager.Initialize();
            }

        }

        //设置刷新buff随机项
        private static void SetRandomList(SpRpcResult result, ArrayList arrayList = null)
        {
            // Both lists are replaced on every call. The server's RandomList wins, and arrayList
            // is used only when the result has none.
            randomList.Clear();
            randomBuff.Clear();

            if (result != null && result.Data != null && result.Data["RandomList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["RandomList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SpObject randomObj = objs[i];
                        if (randomObj["Type"] != null)
                        {
                            // Every entry with a Type appends to randomList, including ReplyHero
                            // entries that carry no extra data.
                            byte type = randomObj["Type"].AsByte();

                            if (type == AddBuff)
                            {
                                if (randomObj["BuffRandom"] != null)
                                {
                                    randomBuff.AddRange(SpUtil.ToUintList(randomObj["BuffRandom"]));
                                }
                            }
                            else if (type == AddHero)
                            {
                                // addHeroList is replaced only when an AddHero entry carries Hero
                                // data; otherwise the previous offers stay.
                                if (randomObj["Hero"] != null)
                                {
                                    //可增加英雄
                                    SetAddHeroList(randomObj["Hero"].AsString());
                                }

                            }
                            randomList.Add(type);
                        }
                    }
                }
            }
            else if (arrayList != null)
            {
                // Each table with a non-empty BuffRandom adds one AddBuff code and its non-zero
                // ids. E.g. [0, 5, 9] adds 5 and 9 to randomBuff and one AddBuff to randomList.
                // AddBuff is added even if every id was zero.
                for (int i = 0; i < arrayList.Count; i++)
                {
                    if (arrayList[i] != null)
                    {
                        Hashtable hs = arrayList[i] as Hashtable;
                        if (hs != null && hs["BuffRandom"] != null)
                        {
                            ArrayList buffIds = hs["BuffRandom"] as ArrayList;
                            if (buffIds != null)
                            {
                                if (buffIds.Count > 0)
                                {

                                    List<uint> uintList = new List<uint>();


                                    for (int j = 0; j < buffIds.Count; j++)
                                    {
                                        uint id = Convert.ToUInt32(buffIds[j]);
                                        if (id != 0)
                                        {
                                            uintList.Add(id);
                                        }
                                    }
                                    if (uintList.Count > 0)
                                    {
                                        randomBuff.AddRange(uintList);
                                    }

                                    randomList.Add(AddBuff);
                                }

                            }
                        }

                    }
                }
            }
        }

        //选中英雄确定
        public static void ReqSelectHero(List<uint> heroList)
        {
            // The parameter hides the static heroList field, so heroList here is the argument. A
            // copy goes to _heroList for SelectHeroBack.
            _heroList.Clear();
            _heroList.AddRange(heroList);

            SocketConnection.SendAsyncDiscRetry("c4136", new SpTable
            {
                {"Uid", new SpList<uint>(heroList)}
            },
                SelectHeroBack);
        }

        //选择英雄返回
        private static void SelectHeroBack(SpRpcResult result)
        {
            // Starts a new run: roster rebuilt, pool and buff length reset to base, then skill
            // bonuses added.
            heroList.Clear();

            heroPool = BaseHerpPool;
            buffContinued = BaseBuffContinued;
            for (int i = 0; i < skillList.Count; i++)
            {
                // battleLevel is set from level before battleDef is read for the bonus.
                skillList[i].battleLevel = skillList[i].level;
                var def = skillList[i].battleDef;
                if (def != null)
                {
                    if (def.type == SnowZoneSkillType.HeroPoolAdd)
                    {
                        int poolAdd = 0;
                        if (int.TryParse(def.value1, out poolAdd))
                        {
                            heroPool += poolAdd;
                        }

                    }
                    else if (def.type == SnowZoneSkillType.ButtRondAdd)
                    {
                        int roundAdd = 0;
                        if (int.TryParse(def.value1, out roundAdd))
                        {
                            buffContinued += roundAdd;
                        }


                    }
                }
            }




            // Uids that HeroManager no longer finds are skipped.
            for (int i = 0; i < _heroList.Count; i++)
            {
                HeroInfo info = HeroManager.GetInfoByUid(_heroList[i]);
                if (info != null)
                {
                    // After CopyValueOnly, identity and equipment fields are set explicitly.
                    // equipTotalList is a new list holding the same EquipInfo objects, so list
                    // changes in the run do not touch the original list.
                    HeroInfo copyInfo = HeroInfo.CopyValueOnly(info);
                    copyInfo.unitId = info.unitId;
                    copyInfo.rank = info.rank;
                    copyInfo.uid = info.uid;
                    copyInfo.equipTotalList = new List<EquipInfo>();
                    copyInfo.equipTotalList.AddRange(info.equipTotalList);

                    HotHeroInfo.SetHeroShowClothes(copyInfo, HotHeroInfo.GetHeroShowClothes(info));


                    HeroPathHeroInfo heroPath = new HeroPathHeroInfo();
                    heroPath.info = copyInfo;
                    heroPath.hpRatio = 1;
                    heroList.Add(heroPath);
                }

            }
            // The layout is saved only after the roster is rebuilt.
            SaveFightSetting();

            DispatchSelectHeroList();
        }

        //挑战
        public static void ReqBattle(FightSettingInfo snowZoneInfo, bool skipFight, uint levelId)
        {
            // Kept in statics because BattleBack reads them when the reply arrives.
            _fightLevelId = levelId;
            _skipFight = skipFight;
            List<SpObject> objList = new List<SpObject>();

            for (int i = 0; i < snowZoneInfo.list.Count; i++)
            {
                FightPositionInfo fightPos = snowZoneInfo.list[i];
                SpObject positionObj = new SpObject();

                // A uid above the offset is a help hero and is sent as Id; any other uid is sent
                // as Uid.
                if (fightPos.uid > HelpHeroUid)
                {
                    positionObj.Insert("Id", fightPos.uid - HelpHeroUid);
                }
                else
                {
                    positionObj.Insert("Uid", fightPos.uid);
                }

                positionObj.Insert("CellIndex", fightPos.cellIndex);

                objList.Add(positionObj);
            }
            uint petUid = 0;
            // Only the first petList entry is examined because the loop breaks after one pass. It
            // is sent only if non-zero and known to PetNewManager.
            for (int i = 0; i < snowZoneInfo.petList.Count; i++)
            {
                FightPositionInfo fightPos = snowZoneInfo.petList[i];
                if ((fightPos != null) && (fightPos.uid != 0) && (PetNewManager.GetPetInfoByUid(fightPos.uid) != null))
                {
                    petUid = fightPos.uid;
                }
                break;

            }
            FightManager.AddLookFight(); //有快速计入观战(因为10.3开始战报相关状态机和战斗时序不完全重叠，非观战状态需要等战报结束才能发送消息，所以这里先都当做观战）

            // PetId is added to the request only when a pet passed the check above.
            if (petUid == 0)
            {
                SocketConnection.SendAsyncDiscRetry("c4137", new SpTable
                {
                    { "LevelId",  levelId},
                    { "HeroList", new SpList<SpObject>(objList)},
                },
                BattleBack);
            }
            else
            {
                SocketConnection.SendAsyncDiscRetry("c4137", new SpTable
                {
                    { "LevelId",  levelId},
                    { "HeroList", new SpList<SpObject>(objList)},
                    { "PetId", petUid}
                },
                BattleBack);
            }



            // The layout is saved when the request is sent, not when the reply arrives.
            SaveFightSetting();
        }

        //挑战返回
        private static void BattleBack(SpRpcResult result)
        {
            // A fresh result each time; isWin stays false when the reply omits it.
            adresult = new BattleResultInfo();
            if (result.Data["IsWin"] != null)
            {
                adresult.isWin = result.Data["IsWin"].AsBoolean();
            }


            if (adresult.isWin)
            {
                opponentList.RemoveAll((SnowZoneOpponentInfo p) =>
                {
                    return p.levelId == _fightLevelId;
                });


                // E.g. a win on 15 moves levelId to 15 and empties levelIds, while a win on 13
                // appends 13. levelId is never lowered here.
                if (_fightLevelId % SmallCycle == 0)
                {
                    if (_fightLevelId > levelId)
                    {
                        levelId = _fightLevelId;
                    }

                    levelIds.Clear();
                }
                else
                {
                    if (levelIds.IndexOf(_fightLevelId) == -1)
                    {
                        levelIds.Add(_fightLevelId);
                    }
                }


                // topLevelId follows levelId, so only settled levels raise it.
                if (levelId > topLevelId)
                {
                    topLevelId = levelId;
                }


            }
            else
            {
                // On a loss, this level's opponent entry gets fresh monster hp and is created if
                // absent. Without MonsterList, an existing entry's monsters are emptied.
                var info = GetOpponentInfo(_fightLevelId);


                if (result.Data["MonsterList"] != null)
                {
                    SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["MonsterList"]);
                    if (objs != null)
                    {
                        if (info == null)
                        {
                            info = new SnowZoneOpponentInfo();
                            info.levelId = _fightLevelId;
                            opponentList.Add(info);
                        }
                        info.list.Clear();
                        for (int i = 0; i < objs.Length; i++)
                        {
                            SpObject hs = objs[i];
                            SnowZoneMonsterInfo sinfo = new SnowZoneMonsterInfo();

                            if (hs["Pos"] != null)
                            {
                                sinfo.index = hs["Pos"].AsInt();
                            }
                            if (hs["Id"] != null)
                            {
                                sinfo.id = hs["Id"].AsUint();
                            }
                            if (hs["Hp"] != null)
                            {
                                sinfo.hp = hs["Hp"].AsLong();
                            }

                            if (hs["HpMax"] != null)
                            {
                                sinfo.hpMax = hs["HpMax"].AsLong();
                            }
                            info.list.Add(sinfo);
                        }

                    }
                }
                else if (info != null)
                {
                    info.list.Clear();
                }


            }

            //记录buff写法

            SetRandomList(result);


            // Roster hp is updated from the reply: own heroes by Uid, help heroes by Id plus the
            // offset. Unknown uids are ignored.
            if (result.Data["HeroList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["HeroList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SpObject hs = objs[i];
                        if (hs["Uid"] != null)
                        {
                            uint uid = hs["Uid"].AsUint();

                            HeroPathHeroInfo heroPath = heroList.Find((HeroPathHeroInfo p) =>
                            {
                                return p.info.uid == uid;
                            });
                            if (heroPath != null)
                            {

                                if (hs["HpMax"] != null)
                                {
                                    heroPath.hpMax = hs["HpMax"].AsLong();
                                }
                                heroPath.hpRatio = 1;
                                heroPath.isDie = false;
                                if (hs["Hp"] != null)
                                {
                                    long hp = hs["Hp"].AsLong();

                                    heroPath.hurtHp = heroPath.hpMax - hp;

                                    heroPath.hpRatio = (float)hp / (float)heroPath.hpMax;

                                    heroPath.isDie = hp <= 0;
                                }
                            }
                        }
                        else if (hs["Id"] != null)
                        {
                            uint uid = hs["Id"].AsUint() + HelpHeroUid;

                            HeroPathHeroInfo heroPath = heroList.Find((HeroPathHeroInfo p) =>
                            {
                                return p.info.uid == uid;
                            });
                            if (heroPath != null)
                            {

                                if (hs["HpMax"] != null)
                                {
                                    heroPath.hpMax = hs["HpMax"].AsLong();
                                }
                                heroPath.hpRatio = 1;
                                heroPath.isDie = false;
                                if (hs["Hp"] != null)
                                {
                                    long hp = hs["Hp"].AsLong();

                                    heroPath.hurtHp = heroPath.hpMax - hp;

                                    heroPath.hpRatio = (float)hp / (float)heroPath.hpMax;

                                    heroPath.isDie = hp <= 0;

                                }

                                //死亡的助战英雄移除
                                if (heroPath.isDie)
                                {
                                    heroList.Remove(heroPath);
                                }
                            }

                        }

                    }
                }
            }


            // Skip path: leaves the watch-fight mode entered in ReqBattle and shows the result
            // panel directly.
            if (_skipFight)
            {
                FightManager.RemoveLookFight();

                adresult.isSkipFight = true;

                UIManager.ShowModule("AdventureResultPanel", adresult);
            }
            else
            {
                adresult.isSkipFight = false;

                SceneFightInfo sceneFightInfo = new SceneFightInfo();

                //设置战斗类型
                sceneFightInfo.fightWayType = 103;

                //设置战斗场景

                SectionDefinition sectionDef = DuplicateDefined.GetInstance().GetSectionDefinition(10008u);

                // The scene comes from a fixed section's preview background, or a random fight
                // scene if that section is missing.
                if (sectionDef != null)
                {
                    sceneFightInfo.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDef.bgPreview);
                }
                else
                {
                    sceneFightInfo.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                }

                FightManager.LookFight(sceneFightInfo);
            }



            // OnFightOver is raised on both the skip and the watch path, after the roster and
            // offers are updated.
            HotFightBaseDecode.fightWayType = 103;
            DispatchFightOver();





        }

        /// <summary>
        /// Returns the first entry for the level, or null.
        /// </summary>
        public static SnowZoneOpponentInfo GetOpponentInfo(uint id)
        {
            return opponentList.Find((SnowZoneOpponentInfo p) =>
            {
                return p.levelId == id;
            });
        }

        //刷新
        public static void ReqSetRandom(byte type, uint id)
        {
            // An AddHero request is dropped with no message once the roster reaches the cap, e.g.
            // heroPool 7 with 7 heroes.
            if (heroList.Count >= heroPool && type == AddHero)
            {
                return;
            }


            // The local callback captures type and id. It applies the choice locally only after
            // the server accepts it.
            void Callback(SpRpcResult result)
            {
                if (type == AddHero)
                {
                    // id here is the offset uid taken from addHeroList.
                    HeroPathHeroInfo info = addHeroList.Find((HeroPathHeroInfo p) =>
                    {
                        return p.info.uid == id;
                    });

                    if (info != null)
                    {
                        heroList.Add(info);
                    }
                }
                else if (type == ReplyHero)
                {

                    if (id == 0)
                    {
                        SnowZoneDefinition def = SnowZoneDefined.GetInstance().GetDef(levelId, false);

                        // Heals every living hero by a share of hpMax, 0.5 unless the level sets
                        // treat. E.g. hpMax 1000 and hurtHp 700: 300 + 500 = 800, hpRatio 0.8,
                        // hurtHp 200. With hurtHp 200, 1300 is capped to 1000.
                        float ratio = 0.5f;
                        if (def != null && def.treat != 0)
                        {
                            ratio = def.treat;
                        }

                        for (int i = 0; i < heroList.Count; i++)
                        {
                            HeroPathHeroInfo heroPath = heroList[i];
                            if (!heroPath.isDie && heroPath.hpMax != 0)
                            {
                                long myhp = heroPath.hpMax - heroPath.hurtHp;
                                if (myhp < 0)
                                    myhp = 0;

                                myhp = (long)(myhp + heroPath.hpMax * ratio);

                                if (myhp > heroPath.hpMax)
                                    myhp = heroPath.hpMax;

                                heroPath.hpRatio = (float)myhp / (float)heroPath.hpMax;
                                heroPath.hurtHp = heroPath.hpMax - myhp;
                            }

                        }
                    }

                    else
                    {
                        // A single-hero reply fully heals and revives that hero.
                        HeroPathHeroInfo info = heroList.Find((HeroPathHeroInfo p) =>
                        {
                            return p.info.uid == id;
                        });

                        if (info != null)
                        {
                            info.hpRatio = 1;
                            info.hurtHp = 0;
                            info.isDie = false;
                        }

                    }

                }
                else if (type == AddBuff)
                {
                    var bufInfo = new SnowZoneBuffInfo();
                    bufInfo.id = id;
                    // The buff is stamped with the current levelId, which starts its lifetime in
                    // the buffList getter.
                    bufInfo.levelId = levelId;
                    _buffList.Add(bufInfo);
                }

                // Taking any one offer clears all pending offers of every type.
                addHeroList.Clear();
                randomBuff.Clear();
                randomList.Clear();

                DispatchSetRandom(type);
            }


            // The uid is translated to what the server expects: help heroes as Id minus the
            // offset, own heroes as Uid, 0 for the heal-all.
            if (type == AddHero)
            {
                SocketConnection.SendAsyncDiscRetry("c4138", new SpTable
                {
                    { "Type", type},
                    //后端是从1开始的
                    { "Id",id - HelpHeroUid}
                },
                               Callback);
            }
            else if (type == ReplyHero)
            {
                if (id == 0)//单独处理全体补血
                {
                    SocketConnection.SendAsyncDiscRetry("c4138", new SpTable
                    {
                        { "Type", type},
                        { "Id",0}
                    },
                               Callback);
                }
                else if (id > HelpHeroUid)
                {
                    SocketConnection.SendAsyncDiscRetry("c4138", new SpTable
                    {
                        { "Type", type},
                        {"Id",id - HelpHeroUid}
                    },
                              Callback);
                }
                else
                {
                    SocketConnection.SendAsyncDiscRetry("c4138", new SpTable
                    {
                        { "Type", type},
                        {"Uid",id}
                    },
                              Callback);
                }

            }
            else if (type == AddBuff)
            {
                // Type codes other than the three constants send nothing.
                SocketConnection.SendAsyncDiscRetry("c4138", new SpTable
                {
                    { "Type", type},
                    {"Id",id}
                },
                   Callback);
            }
        }

        //领取首通奖励
        public static void ReqGetFirst(uint levelId)
        {
            void Callback(SpRpcResult result)
            {
                // getFirstLevelId is only raised, so claiming an older level keeps the higher
                // mark.
                if (levelId > getFirstLevelId)
                {
                    getFirstLevelId = levelId;
                }
                PropertyManager.ShowItemList("", 1);
                DispatchGetFirstAward();
            }

            // OpenGet is called before the request and ShowItemList in the callback; ReqExchange,
            // ReqRefrsh and ReqFloatingSend use the same pairing.
            PropertyManager.OpenGet();

            SocketConnection.SendAsyncDiscRetry("c4142", new SpTable
            {
                { "LevelId", levelId},
            },
           Callback);
        }

        //兑换
        public static void ReqExchange(uint Id)
        {
            // Only shows the received items; no local state changes.
            void Callback(SpRpcResult result)
            {
                PropertyManager.ShowItemList("", 1);
            }

            PropertyManager.OpenGet();

            SocketConnection.SendAsyncDiscRetry("c4143", new SpTable
            {
                { "Id", Id},
            },
           Callback);
        }

        //原地刷新
        public static void ReqRefrsh()
        {
            PropertyManager.OpenGet();

            SocketConnection.SendAsyncDiscRetry("c4139", null, RefrshBack);
        }

        //原地刷新返回
        private static void RefrshBack(SpRpcResult result)
        {
            RefrshBack(result, true);
        }

        /// <summary>
        /// The public overload lets other code replay a reset with isShow false and take offers
        /// from a decoded arrayList.
        /// </summary>
        public static void RefrshBack(SpRpcResult result, bool isShow, ArrayList arrayList = null)
        {
            // With the roster empty, isCanFight turns false until heroes are selected again.
            heroList.Clear();
            if (isShow)
            {
                PropertyManager.ShowItemList("", 1);
            }

            // Progress is recorded into getLevelId and getLevelList before levelId and levelIds
            // are cleared; the other order would record nothing.
            if (levelId > getLevelId)
            {
                getLevelId = levelId;
            }

            for (int i = 0; i < levelIds.Count; i++)
            {
                if (!getLevelList.Contains(levelIds[i]))
                {
                    getLevelList.Add(levelIds[i]);
                }
            }

            levelId = 0;
            levelIds.Clear();
            // Goes through the getter, so expired buffs are pruned first and then all are removed.
            buffList.Clear();
            opponentList.Clear();

            SetRandomList(result, arrayList);



            DispatchRefreshLevel();

        }

        //扫荡
        public static void ReqSwep()
        {
            PropertyManager.OpenGet();

            void Callback(SpRpcResult result)
            {
                SwepBack(result);
            }
            SocketConnection.SendAsyncDiscRetry("c4140", null, Callback);
        }

        //扫荡返回
        private static void SwepBack(SpRpcResult result)
        {
            SwepBack(result, true);
        }

        public static void SwepBack(SpRpcResult result, bool isShow)
        {
            // E.g. top 37 gives 37 / 10 * 10 = 30, and the run moves to level 30.
            uint id = top / LargeCycle * LargeCycle;
            levelId = id;


            // The first-clear mark is raised to the swept level; the reward list is shown only
            // when it was raised, and otherwise PropertyManager.Clear is called.
            if (getFirstLevelId < id)
            {
                getFirstLevelId = id;

                if (isShow)
                {
                    PropertyManager.ShowItemList(LangDefined.GetText("首通奖励"), 1);
                }
            }
            else
            {
                if (isShow)
                {
                    PropertyManager.Clear();
                }
            }

            if (topLevelId < id)
            {
                topLevelId = id;
            }


            // levelIds is emptied because levelId now sits on a LargeCycle multiple; the roster
            // and opponents are left as they were.
            levelIds.Clear();

            // A null result is accepted, and pending offers then stay as they were.
            if (result != null && result.Data != null)
            {
                SetRandomList(result);
            }



            DispatchSwepOver();
        }

        //技能升级
        public static void ReqSkillUp(uint id)
        {


            void Callback(SpRpcResult result)
            {
                // Finds or creates the skill entry, and each success raises its level by one.
                var info = skillList.Find((SnowZoneSkillInfo p) =>
                {
                    return p.id == id;
                });

                if (info == null)
                {
                    info = new SnowZoneSkillInfo();
                    info.id = id;

                    skillList.Add(info);
                }
                info.level++;



                DispatchSkillLevelUp(id);
            }


            SocketConnection.SendAsyncDiscRetry("c4141", new SpTable
            {
                {
                    "Id",
                    id
                }
            }, Callback);
        }

        //漂流瓶投掷
        public static void ReqFloatingSend(string value)
        {

            void Callback(SpRpcResult result)
            {

                floatingTimes++;
                PropertyManager.ShowItemList("", 1);
                DispatchFloatingSend();
            }

            PropertyManager.OpenGet();

            SocketConnection.SendAsyncDiscRetry("c4147", new SpTable
            {
                { "Floating", value},
            },
           Callback);
        }

        //战斗设置保存
        public static void SaveFightSetting()
        {
            // Layout is {"h": {cellIndex: {"i": uid}}}, with pets stored as {"p": uid}. A pet at
            // the same cellIndex as a hero replaces that entry. Empty slots are skipped, and a
            // null setting writes an empty "h".
            Hashtable table = new Hashtable();
            Hashtable snowTable = new Hashtable();
            table["h"] = snowTable;
            if (HotFightSettingHandler.snowZoneInfo != null)
            {
                for (int i = 0; i < HotFightSettingHandler.snowZoneInfo.list.Count; i++)
                {
                    FightPositionInfo posInfo = HotFightSettingHandler.snowZoneInfo.list[i];
                    if (posInfo.uid != 0)
                    {
                        Hashtable posTable = new Hashtable();
                        posTable["i"] = posInfo.uid;
                        snowTable[posInfo.cellIndex] = posTable;
                    }
                }
                for (int i = 0; i < HotFightSettingHandler.snowZoneInfo.petList.Count; i++)
                {
                    FightPositionInfo posInfo = HotFightSettingHandler.snowZoneInfo.petList[i];
                    if (posInfo.uid != 0)
                    {
                        Hashtable posTable = new Hashtable();
                        posTable["p"] = posInfo.uid;
                        snowTable[posInfo.cellIndex] = posTable;
                    }
                }
            }


            HotfixPlayerPrefsUtil.SetSnowZoneFightJson(JsonUtil.jsonEncode(table));
        }

        //战斗设置读取
        public static void ReadFightSetting()
        {

            string jsonStr = HotfixPlayerPrefsUtil.GetSnowZoneFightJson();

            if (!string.IsNullOrEmpty(jsonStr))
            {
                FightSettingInfo fightInfo = new FightSettingInfo();
                fightInfo.list = new List<FightPositionInfo>();
                try
                {
                    Hashtable table = JsonUtil.jsonDecode(jsonStr) as Hashtable;
                    if (table.ContainsKey("h"))
                    {
                        Hashtable snowTable = table["h"] as Hashtable;
                        foreach (DictionaryEntry itr in snowTable)
                        {
                            // After a JSON round trip the cell keys come back as strings, so they
                            // are converted.
                            int cellIndex = Convert.ToInt32(itr.Key);
                            Hashtable posTable = itr.Value as Hashtable;
                            // "i" is checked before "p"; tables with neither key are ignored.
                            if (posTable.ContainsKey("i"))
                            {
                                var id = Convert.ToUInt32(posTable["i"]);
                                if (id != 0)
                                {
                                    FightPositionInfo posInfo = new FightPositionInfo();
                                    posInfo.uid = id;
                                    posInfo.cellIndex = cellIndex;
                                    fightInfo.list.Add(posInfo);
                                }
                            }
                            else if (posTable.ContainsKey("p"))
                            {
                                var id = Convert.ToUInt32(posTable["p"]);
                                if (id != 0)
                                {
                                    FightPositionInfo posInfo = new FightPositionInfo();
                                    posInfo.uid = id;
                                    posInfo.cellIndex = cellIndex;
                                    fightInfo.petList.Add(posInfo);
                                }
                            }
                        }
                    }

                    // The setting is applied only if parsing finishes. Any exception leaves the
                    // previous setting in place. A table without "h" applies an empty layout.
                    HotFightSettingHandler.SetSnowZoneInfo(fightInfo);
                }
                catch
                {

                }


            }
        }



        //清除所有数据
        public static void Clear()
        {
            // Resets everything loaded from the server; _heroList, adresult, _skipFight,
            // _fightLevelId and prefs are left untouched. heroPool and buffContinued return to
            // base because OnGetInfo adds onto them.
            getFirstLevelId = 0;
            floatingTimes = 0;
            floatingInfo = null;
            getLevelList.Clear();
            buffContinued = BaseBuffContinued;
            heroPool = BaseHerpPool;
            levelId = 0;
            topLevelId = 0;
            historyTop5 = 0;
            levelIds.Clear();
            heroList.Clear();
            _buffList.Clear();
            skillList.Clear();
            randomList.Clear();
            randomBuff.Clear();
            getLevelId = 0;
            addHeroList.Clear();
            isGetInfo = false;
            opponentList.Clear();
        }

        //设置刷新
        public static Action<byte> OnSetRandom;
        /// <summary>
        /// Each dispatcher invokes its event only when it has a subscriber.
        /// </summary>
        private static void DispatchSetRandom(byte type)
        {
            if (OnSetRandom != null) OnSetRandom(type);
        }

        //上阵选定
        public static Action OnSelectHeroList;
        private static void DispatchSelectHeroList()
        {
            if (OnSelectHeroList != null) OnSelectHeroList();
        }

        //战斗结算
        public static Action OnFightOver;
        private static void DispatchFightOver()
        {
            if (OnFightOver != null) OnFightOver();
        }

        //扫荡结算
        public static Action OnSwepOver;
        private static void DispatchSwepOver()
        {
            if (OnSwepOver != null) OnSwepOver();
        }

        //刷新关卡
        public static Action OnRefrshLevel;
        private static void DispatchRefreshLevel()
        {
            if (OnRefrshLevel != null) OnRefrshLevel();
        }

        //技能升级
        public static Action<uint> OnSkillLevelUp;
        private static void DispatchSkillLevelUp(uint id)
        {
            if (OnSkillLevelUp != null) OnSkillLevelUp(id);
        }

        public static Action OnChangeSnowOrSand;
        /// <summary>
        /// The only public dispatcher; nothing in this class raises it.
        /// </summary>
        public static void DispatchChangeSnowOrSand()
        {
            OnChangeSnowOrSand?.Invoke();
        }

        //领取首通奖励
        public static Action OnGetFirstAward;
        private static void DispatchGetFirstAward()
        {
            if (OnGetFirstAward != null) OnGetFirstAward();
        }

        public static Action OnFloatingSend;
        private static void DispatchFloatingSend()
        {
            if (OnFloatingSend != null) OnFloatingSend();
        }

        public static Action OnInitBack;
        private static void DispatchInitBack()
        {
            if (OnInitBack != null) OnInitBack();
        }

        /// <summary>
        /// Set by ReqBattle and read by BattleBack to settle or store the fought level.
        /// </summary>
        private static uint _fightLevelId;


    }
}
