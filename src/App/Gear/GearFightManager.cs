/*
 * Fetches a fight replay log from the server in chunks, turns each entry into a typed event
 * object, and keeps the results in shared static state. ReqGetLog sends a request, adding a Round
 * field once logRound is nonzero. Its handler passes the reply to ProtocolAnalysis only while
 * isGetLog is set; ToOver clears that flag. When logRound is 0, a reply first wipes the previous
 * fight. Round entries then advance logRound, so the next request resumes from there, and an Over
 * entry or a reply without ProcessList sets logOver and totals scores. Separate helpers fill
 * GearFightUnit hero lists from the player's formation, arena defence data or level definitions,
 * and SetHp applies hp values carried as JSON in HpChange entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Qingame.Sproto;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.Gear
{
    /// <summary>
    /// Every field is static, so one process holds exactly one fight log and one set of units, and
    /// every method reads and writes that shared state directly.
    /// </summary>
    public static class GearFightManager
    {
        /// <summary>
        /// Set from the reply's IsWin field and reset to false when a reply arrives with logRound
        /// 0. Calculate only totals scores when this is true.
        /// </summary>
        public static bool isWin;
        /// <summary>
        /// Copied from the reply's Score field. Like isWin, it keeps its previous value when the
        /// field is absent.
        /// </summary>
        public static long score; 
        /// <summary>
        /// Total round count from the reply's top-level Round field. This is separate from
        /// logRound, which is advanced by Round entries inside ProcessList.
        /// </summary>
        public static int allRound;
        /// <summary>
        /// Units found by uid. AddUint never adds a second unit with the same uid, and Clear
        /// empties the list.
        /// </summary>
        public static List<GearFightUnit> unitList = new List<GearFightUnit>();
        /// <summary>
        /// Parsed entries in arrival order, accumulated across every reply of one fight. Over
        /// entries are never added.
        /// </summary>
        public static List<GearFightBase> logList = new List<GearFightBase>();
        /// <summary>
        /// AddScore entries waiting for Calculate. They are also present in logList.
        /// </summary>
        public static List<GearFightAddScore> scoreList = new List<GearFightAddScore>();
        /// <summary>
        /// Emptied by Clear together with the other per-fight lists.
        /// </summary>
        public static List<GearFightAddKits> kitsList = new List<GearFightAddKits>();

        /// <summary>
        /// Count of AddTreasure calls for each param value. Clear empties it.
        /// </summary>
        private static Dictionary<int, int> _treasureDict = new Dictionary<int, int>();
        /// <summary>
        /// Score totals per score type, rebuilt by Calculate. Clear does not touch it, so the last
        /// totals stay readable after ToOver.
        /// </summary>
        public static Dictionary<int, uint> scoreDict = new Dictionary<int, uint>();
        /// <summary>
        /// Reset to 0 by Clear. ProcessList handling uses a local variable of the same name, not
        /// this field.
        /// </summary>
        public static uint round;
        public static int index;
        public static GearFightBase info;
        public static uint vcrId;
        /// <summary>
        /// Round to resume the log from. At 0, ReqGetLog sends no payload and the reply resets all
        /// fight state. Each Round entry overwrites it, and neither Clear nor ToOver sets it back.
        /// </summary>
        public static uint logRound;
        /// <summary>
        /// Set true when a reply has no ProcessList or contains an Over entry. Clear resets it to
        /// false.
        /// </summary>
        public static bool logOver;
        public static bool suspend = false;
        /// <summary>
        /// Taken from the latest Difficulty entry and reset only by a reply that arrives while
        /// logRound is 0.
        /// </summary>
        public static uint difficultyId;
        /// <summary>
        /// Counts occurrences per param. For example, AddTreasure(5) twice makes GetTreasure(5)
        /// return 2.
        /// </summary>
        public static void AddTreasure(int param)
        {
            if (_treasureDict.ContainsKey(param))
            {
                _treasureDict[param] += 1;
            }
            else
            {
                _treasureDict[param] = 1;
            }
        }

        /// <summary>
        /// TryGetValue leaves value at 0 for a missing key, so a param never added reads as 0.
        /// </summary>
        public static int GetTreasure(int v)
        {
            int value;
            _treasureDict.TryGetValue(v, out value);
            return value;
        }

        /// <summary>
        /// Expects str to be a JSON object whose HeroList member is an object of hero objects, each
        /// with CellIndex, hpMax and lasthp. Each hero is matched to a GearFightHero of the unit
        /// with this entry's uid by cell index. Any missing piece (empty str, unknown unit, absent
        /// key, no hero at that cell) skips that part quietly.
        /// </summary>
        public static void SetHp(GearFightHpChange hpChange)
        {
            if (!string.IsNullOrEmpty(hpChange.str))
            {
                GearFightUnit unit = GetUnit(hpChange.uid);
                if (unit != null)
                {
                    // A decode result that is not a Hashtable becomes null through the as cast,
                    // and the whole update is skipped.
                    Hashtable ht = JsonUtil.jsonDecode(hpChange.str) as Hashtable;
                    if (ht != null && ht["HeroList"] != null)
                    {
                        Hashtable heroList = ht["HeroList"] as Hashtable;
                        if (heroList != null)
                        {
                            // Only the values of HeroList are used. Its keys play no part, and
                            // heroes are found by their CellIndex field.
                            IEnumerator em = heroList.GetEnumerator();
                            while (em.MoveNext())
                            {
                                if (em.Current is DictionaryEntry)
                                {
                                    DictionaryEntry de = (DictionaryEntry)em.Current;
                                    Hashtable hero = de.Value as Hashtable;
                                    if (hero != null && hero["CellIndex"] != null)
                                    {
                                        // Convert accepts any numeric value the decoder produced.
                                        // A non-numeric string here would throw rather than be
                                        // skipped.
                                        int key = System.Convert.ToInt32(hero["CellIndex"]);
                                        if (hero["hpMax"] != null && hero["lasthp"] != null)
                                        {
                                            long hpMax = System.Convert.ToInt64(hero["hpMax"]);
                                            long lasthp = System.Convert.ToInt64(hero["lasthp"]);
                                            GearFightHero gearHero = unit.GetHero(key);
                                            if (gearHero != null)
                                            {
                                                gearHero.hpMax = hpMax;
                                                gearHero.hp = lasthp;
                                                // Example: hpMax 200 and lasthp 50 give a ratio of
                                                // 0.25. Float division does not throw, so hpMax 0
                                                // yields Infinity, or NaN when lasthp is also 0.
                                                gearHero.ratio = ((float)lasthp) / ((float)hpMax);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the uint total boxed as object, 0 for an unknown type. Callers must unbox it as
        /// uint.
        /// </summary>
        public static object GetScoreByType(int key)
        {
            uint value;
            scoreDict.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Only after a win, rebuilds scoreDict by summing scoreList per scoreType. For example,
        /// entries (type 1, 10), (type 2, 5), (type 1, 3) give {1: 13, 2: 5}. After a loss,
        /// scoreList and scoreDict are left as they were.
        /// </summary>
        public static void Calculate()
        {
            if (isWin == true)
            {
                // Clearing first, and emptying scoreList afterwards, means scoreDict holds only
                // entries gathered since the previous won call.
                scoreDict.Clear();
                for (int i = 0; i < scoreList.Count; i++)
                {
                    GearFightAddScore item = scoreList[i];
                    if (scoreDict.ContainsKey(item.scoreType))
                    {
                        // The uint addition runs unchecked by default, so a sum past uint.MaxValue
                        // wraps around.
                        scoreDict[item.scoreType] += item.score;
                    }
                    else
                    {
                        scoreDict[item.scoreType] = item.score;
                    }
                }
                scoreList.Clear();
            }
        }
        /// <summary>
        /// Dropping isGetLog before clearing makes any reply still in flight do nothing when it
        /// lands, so it cannot refill the emptied lists.
        /// </summary>
        public static void ToOver()
        {
            isGetLog = false;
            Clear();
        }

        /// <summary>
        /// Resets the per-fight collections and counters. It leaves logRound, scoreDict, isWin,
        /// score, allRound and difficultyId untouched.
        /// </summary>
        private static void Clear()
        {
            vcrId = 0;
            unitList.Clear();
            kitsList.Clear();
            logList.Clear();
            _treasureDict.Clear();
            kitsList.Clear();
            scoreList.Clear();
            logOver = false;
            index = 0;
            round = 0;
        }

        /// <summary>
        /// Find-or-create by uid. Repeated calls with one uid return the same instance, with its
        /// heroes and buffs intact.
        /// </summary>
        public static GearFightUnit AddUint(uint uid)
        {
            GearFightUnit info =  unitList.Find(p=>p.uid == uid);
            if (info == null)
            {
                info = new GearFightUnit();
                info.uid = uid;
                unitList.Add(info);
            }
            return info;
        }
        
        /// <summary>
        /// Returns null when no unit has this uid.
        /// </summary>
        public static GearFightUnit GetUnit(uint uid)
        {
           return unitList.Find(p => p.uid == uid);
        }

        /// <summary>
        /// Fills the unit with defender heroes built from the first wave of its level definition.
        /// unitDef is non-null only when the unit's type is GearFightPointType.Unit, and sectionId
        /// and levelId must both be nonzero.
        /// </summary>
        public static void AddDefHero(GearFightUnit fight)
        {
            GearUnitDefinition unitDef = fight.unitDef;
            if (unitDef != null && unitDef.sectionId != 0 && unitDef.levelId != 0)
            {
                LevelDefinition levelDef = Dalnoro.Defined.DuplicateDefined.GetInstance().GetLevelDefinition(unitDef.sectionId, unitDef.levelId);
                if (levelDef != null && levelDef.waveList != null && levelDef.waveList.Length > 0)
                {
                    //目前守将只有一波怪
                    WaveDefinition waveDef = levelDef.waveList[0];
                    if (waveDef.spawnerList != null)
                    {
                        for (int i = 0; i < waveDef.spawnerList.Length; i++)
                        {
                            // Spawners without a monster definition are skipped. Each remaining
                            // one becomes a hero at the spawner's cell, with the monster's unit
                            // id, rank and level.
                            UnitSpawnerDefinition spawner = waveDef.spawnerList[i];
                            if (spawner.monsterDef != null)
                            {
                                HeroInfo heroInfo = new HeroInfo();
                                heroInfo.unitId = spawner.monsterDef.unitId;
                                heroInfo.rank = spawner.monsterDef.rank;
                                heroInfo.level = spawner.monsterDef.level;
                                heroInfo.cellIndex = spawner.cellIndex;
                                GearFightHero f = new GearFightHero();
                                f.heroInfo = heroInfo;
                                fight.AddHero(f);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds every non-null hero of the arena defence info in list order, then the pet that
        /// PetUtil derives from the same info. With no pet, petId and skinId keep their earlier
        /// values.
        /// </summary>
        public static  void AddOtherHero(GearFightUnit fight, ArenaDefenceInfo info)
        {
            for (int i = 0; i < info.heros.Count; i++)
            {
                HeroInfo heroInfo = info.heros[i];
                if (heroInfo != null)
                {
                    GearFightHero f = new GearFightHero();
                    f.heroInfo = heroInfo;
                    fight.AddHero(f);
                }
            }
            PetNewInfo petInfo = Dalnoro.App.Util.PetUtil.GetPetFromArenaDefenceInfo(info);
            if (petInfo != null)
            {
                fight.petId = petInfo.petId;
                // A pet without skin info is recorded with skinId 0.
                if (petInfo.petSkinInfo != null)
                {
                    fight.skinId = petInfo.petSkinInfo.id;
                }
                else
                {
                    fight.skinId = 0;
                }
            }
        }
        /// <summary>
        /// Builds the player's own team from the formation stored for the unit's fightType. Each
        /// occupied slot (uid nonzero) is looked up in HeroManager, and slots whose hero cannot be
        /// found are skipped.
        /// </summary>
        public static void AddMyHero(GearFightUnit fight)
        {
            FightSettingInfo settingInfo = FightManager.formationHandler.GetFormation(fight.fightType);
            if (settingInfo != null)
            {
                for (int i = 0; i < settingInfo.list.Count; i++)
                {
                    FightPositionInfo pos = settingInfo.list[i];
                    if (pos.uid != 0)
                    {
                        HeroInfo heroInfo = HeroManager.GetInfoByUid(pos.uid);
                        if (heroInfo != null)
                        {
                            // unitId and cellIndex are set on the returned HeroInfo after the
                            // call, and cellIndex comes from the formation slot.
                            HeroInfo hero = HeroInfo.CopyValueOnly(heroInfo);
                            hero.unitId = heroInfo.unitId;
                            hero.cellIndex = pos.cellIndex;
                            uint showClothesId = Hotfix.HotHeroInfo.GetHeroShowClothes(heroInfo);
                            // When the displayed clothes differ from the copy's skinId, they are
                            // applied to the copy first, and then its skinId is set back to the
                            // source hero's skinId.
                            if (showClothesId != hero.skinId)
                            {
                                Hotfix.HotHeroInfo.SetHeroShowClothes(hero, showClothesId);

                                hero.skinId = heroInfo.skinId;  //怪异逻辑
                            }
                            GearFightHero f = new GearFightHero();
                            f.heroInfo = hero;
                            fight.AddHero(f);
                        }
                    }
                }
                // Only the first pet in the formation is used.
                if (settingInfo.petList != null && settingInfo.petList.Count > 0)
                {
                    PetNewInfo info =  PetNewManager.GetPetInfoByUid(settingInfo.petList[0].uid);
                    if (info != null)
                    {
                        fight.petId = info.petId;
                        if (info.petSkinInfo != null)
                        {
                            fight.skinId = info.petSkinInfo.id;
                        }
                        else
                        {
                            fight.skinId = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The handler checks isGetLog when the reply arrives, not when the request is sent, so a
        /// ToOver in between makes it ignore the reply.
        /// </summary>
        public static void ReqGetLog()
        {
            isGetLog = true;
            System.Action<SpRpcResult> handler = delegate(SpRpcResult result)
            {
                if (isGetLog)
                {
                    ProtocolAnalysis(result);
                }
            };
            // At logRound 0 the request carries no payload. Later requests go through a different
            // send method with the current round attached.
            if (logRound == 0)
            {
                SocketConnection.SendAsyncDiscRetry("c4384", null, handler);
            }
            else
            {
                // The payload carries logRound under the name Round, so the reply continues after
                // the last round already received.
                Qingame.Sproto.SpObject cdata = new Qingame.Sproto.SpTable(new object[]
                {
                    "Round", logRound
                });
                SocketConnection.ImplSendAsyncDiscRetry("c4384", cdata, handler);
            }
        }
        /// <summary>
        /// True from ReqGetLog until ToOver. It gates every reply handler.
        /// </summary>
        private static bool isGetLog  = false;

        /// <summary>
        /// Handles one reply. It may reset state, copies the top-level result fields, parses
        /// ProcessList entries into logList, and finally calls OnLogBack.
        /// </summary>
        private static void ProtocolAnalysis(SpRpcResult objects)
        {
            // logRound 0 marks the first chunk of a fight. Everything from a previous fight is
            // dropped before new entries are appended.
            if (logRound == 0)
            {
                difficultyId = 0;
                isWin = false;
                score = 0;
                allRound = 0;
                Clear();
            }
            // Each top-level field is optional, and an absent one keeps its previous value.
            if (objects.Data != null)
            {
                if (objects.Data["Score"] != null)
                {
                    score = objects.Data["Score"].AsLong();
                }
                if (objects.Data["IsWin"] != null)
                {
                    isWin = objects.Data["IsWin"].AsBoolean();
                }
                if (objects.Data["Round"] != null)
                {
                    allRound = objects.Data["Round"].AsInt();
                }
            }
            // A reply with no data or no ProcessList ends the log: it sets logOver, totals scores,
            // notifies listeners and logs a warning.
            if (objects.Data == null || objects.Data["ProcessList"] == null)
            {
                logOver = true;
                Calculate();
                DispatchLogBack();
                // Only Windows editor or player debug builds also append the note to gearLog.txt
                // under persistentDataPath.
                if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && UnityEngine.Debug.isDebugBuild)
                {
                    string str = "logRound:" + logRound.ToString() + " null";
                    UnityEngine.Debug.Log(str);
                    System.IO.File.AppendAllText(Application.persistentDataPath + "/gearLog.txt", "\n" + str);
                }
                UnityEngine.Debug.LogWarning("logRound:" + logRound.ToString() + " null");
                return;
            }
            // Captures logRound before Round entries change it. The file dump below uses it to
            // choose between overwriting and appending.
            uint round = logRound;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (objects.Data["ProcessList"] != null)
            {
                SpObject[] dataList = SpUtil.ToSpObjectArray(objects.Data["ProcessList"]);
                if (dataList != null)
                {
                    // Entries are handled in order. One without an "a" field is skipped, and Win
                    // (13) or any unknown code falls to default and is dropped.
                    for (int i = 0; i < dataList.Length; i++)
                    {
                        SpObject data = dataList[i];
                        if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && UnityEngine.Debug.isDebugBuild)
                        {
                            DebugLog(sb, data);
                        }
                        if (data["a"] != null)
                        {
                            byte type = data["a"].AsByte();
                            switch (type)
                            {
                                case GearFightType.Round:
                                    {
                                        GearFightRound info = GearFightRound.CreateFromProto(data);
                                        // Advancing logRound sets where the next request resumes.
                                        // Later AddBuff entries are also stamped with this round.
                                        logRound = info.round;
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.AddEnemy:
                                    {
                                        GearFightAddEnemy info = GearFightAddEnemy.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.AddTeam:
                                    {
                                        GearFightAddTeam info = GearFightAddTeam.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.AddKits:
                                    {
                                        GearFightAddKits info = GearFightAddKits.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.Move:
                                    {
                                        GearFightMove info = GearFightMove.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.Death:
                                    {
                                        GearFightDeath info = GearFightDeath.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.HpChange:
                                    {
                                        GearFightHpChange info = GearFightHpChange.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.AddBuff:
                                    {
                                        GearFightAddBuff info = GearFightAddBuff.CreateFromProto(data);
                                        // The round is the most recent one seen, which may have
                                        // come from an earlier reply, because logRound persists
                                        // between replies.
                                        info.round = logRound;
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.RemoveBuff:
                                    {
                                        GearFightRemoveBuff info = GearFightRemoveBuff.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.KitsStart:
                                    {
                                        GearFightKitsStart info = GearFightKitsStart.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.KitsEnd:
                                    {
                                        GearFightKitsEnd info = GearFightKitsEnd.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.Direction:
                                    {
                                        GearFightDirection info = GearFightDirection.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.SkillStart:
                                    {
                                        GearFightSkillStart info = GearFightSkillStart.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.SkillEnd:
                                    {
                                        GearFightSkillEnd info = GearFightSkillEnd.CreateFromProto(data);
                                        logList.Add(info);
                                    }
                                    break;
                                case GearFightType.AddScore:
                                    {
                                        GearFightAddScore info = GearFightAddScore.CreateFromProto(data);
                                        logList.Add(info);
                                        // AddScore entries go into both lists: logList for replay,
                                        // and scoreList for Calculate.
                                        scoreList.Add(info);
                                    }
                                    break;
                                case GearFightType.Difficulty:
                                    {
                                        GearFightDifficulty info = GearFightDifficulty.CreateFromProto(data);
                                        difficultyId = info.difficulty;
                                        logList.Add(info);
                                    }
                                    break;
                                // IsWin is read above the loop, so Calculate here sees this
                                // reply's win flag. If the fight was won, AddScore entries later
                                // in the same chunk stay in scoreList until Calculate runs again.
                                case GearFightType.Over:
                                    {
                                        logOver = true;
                                        Calculate();
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            // A chunk that started at round 0 replaces gearLog.txt, and later chunks are appended
            // to it.
            if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.Log(sb);
                string path = Application.persistentDataPath + "/gearLog.txt";
                if (round == 0)
                {
                    System.IO.File.WriteAllText(path, sb.ToString());
                }
                else
                {
                    System.IO.File.AppendAllText(path, "\n" + sb.ToString());
                }
            }
            // Listeners are called after every chunk, whether or not the log ended, and can check
            // logOver to tell.
            DispatchLogBack();
        }

        /// <summary>
        /// Writes one entry as its code, a label, then the b to f fields as numbers and g as text,
        /// followed by a newline. Outside Windows debug builds it writes nothing.
        /// </summary>
        private static void DebugLog(System.Text.StringBuilder sb, SpObject data)
        {
            if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) && UnityEngine.Debug.isDebugBuild)
            {
                if (data["a"] != null)
                {
                    sb.Append("a_" + data["a"].AsByte().ToString() + ":");
                    switch (data["a"].AsByte())
                    {
                        case 0:
                            sb.Append("[测试输出]");
                            break;
                        case GearFightType.Round:
                            sb.Append("[回合变化,b.回合数]");
                            break;
                        case GearFightType.AddEnemy:
                            sb.Append("[添加敌人,b.唯一id,c.boxid,d.unitid]");
                            break;
                        case GearFightType.AddTeam:
                            sb.Append("[添加小队,b.唯一ID,c.boxid,d.FightType,e.UserId,f.skillid]");
                            break;
                        case GearFightType.AddKits:
                            sb.Append("[添加锦囊,b.唯一ID,c.boxid,d.kitsid,e.param]");
                            break;
                        case GearFightType.Move:
                            sb.Append("[移动,b.唯一ID,c.原位置,d.位置]");
                            break;
                        case GearFightType.Death:
                            sb.Append("[死亡,b.唯一ID,c.boxid,d.vcrid]");
                            break;
                        case GearFightType.HpChange:
                            sb.Append("[血量,b.唯一ID,c.boxid,d.vcrid]");
                            break;
                        case GearFightType.AddBuff:
                            sb.Append("[添加buff,b.单位唯一id,c.buff唯一id,d.buffid]");
                            break;
                        case GearFightType.RemoveBuff:
                            sb.Append("[移除buff,b.单位唯一id,c.buff唯一id,d.buffid]");
                            break;
                        case GearFightType.KitsStart:
                            sb.Append("[触发锦囊开始,b.唯一ID,c.boxid,d.param]");
                            break;
                        case GearFightType.KitsEnd:
                            sb.Append("[触发锦囊结束,b.唯一ID,c.boxid,d.param]");
                            break;
                        case GearFightType.Direction:
                            sb.Append("[前进方向改变,b.唯一ID,c.方向]");
                            break;
                        case GearFightType.Win:
                            sb.Append("[胜利]");
                            break;
                        case GearFightType.SkillStart:
                            sb.Append("[触发技能开始, b.单位唯一ID,c.skillid]");
                            break;
                        case GearFightType.SkillEnd:
                            sb.Append("[触发技能结束, b.单位唯一ID,c.skillid]");
                            break;
                        case GearFightType.AddScore:
                            sb.Append("[添加积分，b.积分类型,c.积分]");
                            break;
                        case GearFightType.Difficulty:
                            sb.Append("[难度，b.难度id]");
                            break;
                        case GearFightType.Over:
                            sb.Append("[结束]");
                            break;
                        default:
                            sb.Append(data["a"].AsByte().ToString());
                            break;
                    }
                    // Every numeric field is printed with AsLong whatever type the entry stores it
                    // as. g is the JSON string of HpChange entries.
                    if (data["b"] != null)
                    {
                        sb.Append(" b:" + data["b"].AsLong().ToString());
                    }
                    if (data["c"] != null)
                    {
                        sb.Append(" c:" + data["c"].AsLong().ToString());
                    }
                    if (data["d"] != null)
                    {
                        sb.Append(" d:" + data["d"].AsLong().ToString());
                    }
                    if (data["e"] != null)
                    {
                        sb.Append(" e:" + data["e"].AsLong().ToString());
                    }
                    if (data["f"] != null)
                    {
                        sb.Append(" f:" + data["f"].AsLong().ToString());
                    }
                    if (data["g"] != null)
                    {
                        sb.Append(" g:" + data["g"].AsString());
                    }
                    sb.Append("\n");
                }
            }
        }
        /// <summary>
        /// Called by DispatchLogBack after each handled reply. Nothing happens when no listener is
        /// attached.
        /// </summary>
        public static System.Action OnLogBack;
        public static void DispatchLogBack()
        {
            if (OnLogBack!=null)
            {
                OnLogBack();
            }
        }
    }
    /// <summary>
    /// One unit on the board, found by uid, holding its heroes, active buffs and pet.
    /// </summary>
    public class GearFightUnit
    {
        public int pos;
        public uint uid;
        public uint boxId;
        public byte type;
        public uint unitId;
        public int fightType;
        public int direction;
        public uint skillId;
        public bool isRemove;
        public List<GearFightHero> heroList;
        public List<GearFightAddBuff> buffList;
        private GearUnitDefinition _unitDef;
        public uint petId;
        public uint skinId;
        internal uint patrolId;

        /// <summary>
        /// True while any current buff's definition has the Invisible type. Looking this up may
        /// load buff definitions.
        /// </summary>
        public bool isInvisible
        {
            get{
                return buffList != null && buffList.Find(p => (p.buffDef != null && p.buffDef.type == GearBuffDefinition.Invisible)) != null;
            }
        }

        /// <summary>
        /// Looks up the definition only for units of type Unit and caches it. A null result is
        /// looked up again on the next read, and other types get whatever is cached, null if
        /// nothing was.
        /// </summary>
        public GearUnitDefinition unitDef
        {
            get
            {
                if (type == GearFightPointType.Unit)
                {
                    if (_unitDef == null)
                    {
                        _unitDef = GearDefined.GetInstance().GetUnitDef(unitId);
                    }
                }
                return _unitDef;
            }
        }


        /// <summary>
        /// The list is created on first use. Duplicates are not checked.
        /// </summary>
        public void AddBuff(GearFightAddBuff addBuff)
        {
            if (buffList == null)
            {
                buffList = new List<GearFightAddBuff>();
            }
            buffList.Add(addBuff);
        }

        /// <summary>
        /// Removes the first buff whose own uid matches, meaning the buff instance id rather than
        /// the unit's. An unknown uid does nothing.
        /// </summary>
        public void RemoveBuff(uint uid)
        {
            if (buffList != null)
            {
                GearFightAddBuff info = buffList.Find(p => p.uid == uid);
                if (info != null)
                {
                    buffList.Remove(info);
                }
            }
        }

        /// <summary>
        /// The list is created on first use. Two heroes at one cell are both kept, and GetHero
        /// returns the earlier one.
        /// </summary>
        public void AddHero(GearFightHero info)
        {
            if (heroList == null)
            {
                heroList = new List<GearFightHero>();
            }
            heroList.Add(info);
        }

        /// <summary>
        /// Returns the first hero whose heroInfo sits at the given cell, or null when none does or
        /// the list was never created.
        /// </summary>
        public GearFightHero GetHero(int cllIndex)
        {
            if (heroList != null)
            {
                return heroList.Find(p => p.heroInfo.cellIndex == cllIndex);
            }
            return null;
        }
    }
    /// <summary>
    /// Hp state of one hero. ratio starts at 1, so a hero that SetHp never touched reads as full
    /// health.
    /// </summary>
    public class GearFightHero
    {
        public HeroInfo heroInfo;
        public long hpMax;
        public long hp;
        private float _ratio = 1.0f;
        public float ratio
        {
            get
            {
                return _ratio;
            }
            set
            {
                _ratio = value;
            }
        }
    }
    /// <summary>
    /// Byte codes for board point kinds. Unit is the only one that makes GearFightUnit.unitDef look
    /// up a definition.
    /// </summary>
    public class GearFightPointType
    {
        public const byte Prohibit = 0;
        public const byte Ordinary = 1;
        public const byte Start = 2;
        public const byte Unit = 3;
    }
    /// <summary>
    /// Values of an entry's "a" field, which ProtocolAnalysis switches on.
    /// </summary>
    public class GearFightType
    {
        public const byte Round = 1;//回合数        b.回合数 
        public const byte AddEnemy = 2;//添加敌人（添加敌将，敌兵）    b.唯一id    c.BoxID    d.UnitID
        public const byte AddTeam = 3;//添加小队（添加我方） b.唯一ID  c.BoxID   d.FightType  e.userid f.skillid
        public const byte AddKits = 4;//添加锦囊（添加锦囊） b.唯一ID  c.BoxID d.kitsId  e.param
        public const byte Move = 5;//移动（我方）    b.唯一ID    c.原位置BoxID   d.第BoxID
        public const byte Death = 6;//死亡b.uid d.游戏表现ID    
        public const byte HpChange = 7;//血量变化    b.uid   用游戏表现ID 客户端自行去匹配怎么做
        public const byte AddBuff = 8;//添加Buff b.uid(单位类型唯一id)  c.唯一ID d.BuffID
        public const byte RemoveBuff = 9;//移除Buff b.uid(单位类型唯一id)  c.唯一ID d.BuffID
        public const byte KitsStart = 10;//锦囊开始b.唯一ID c.BoxID d.参数
        public const byte KitsEnd = 11;//锦囊结束b.唯一ID c.BoxID d.参数
        public const byte Direction = 12;//前行方向 b.唯一ID c.方向 跳过后采用头的方向进行计算
        public const byte Win = 13;//胜利
        public const byte SkillStart = 14;//技能开始
        public const byte SkillEnd = 15;//技能结束
        public const byte AddScore = 16;//添加积分项目
        public const byte Difficulty = 17;//难度
        public const byte Over = 18;//结束
    }
    /// <summary>
    /// Common base of parsed entries. type is 0 here and each subclass returns its own code. For
    /// buff entries, uid holds the buff instance id, while the unit's id is kept in unitUid.
    /// </summary>
    public class GearFightBase
    {
        public uint uid;

        public virtual byte type
        {
            get
            {
                return 0;
            }
        }
    }
    public class GearFightRound : GearFightBase
    {
        public uint round;//回合数

        public override byte type
        {
            get
            {
                return GearFightType.Round;
            }
        }

        /// <summary>
        /// As in every CreateFromProto here, a missing field leaves its member at the default 0.
        /// </summary>
        public static GearFightRound CreateFromProto(SpObject data)
        {
            GearFightRound info = new GearFightRound();
            if (data["b"] != null)
            {
                info.round = data["b"].AsUint();
            }
            return info;
        }
    }
    public class GearFightAddEnemy : GearFightBase
    {
        public uint boxId;
        public uint unitId;
        public override byte type
        {
            get
            {
                return GearFightType.AddEnemy;
            }
        }

        /// <summary>
        /// b is the enemy's uid, c its box and d its unit id.
        /// </summary>
        public static GearFightAddEnemy CreateFromProto(SpObject data)
        {
            GearFightAddEnemy info = new GearFightAddEnemy();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.boxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.unitId = data["d"].AsUint();
            }
            return info;
        }
    }
    public class GearFightAddTeam : GearFightBase
    {
        public uint boxId;
        public int fightType;
        public uint userId;
        public uint skillId;
        public override byte type
        {
            get
            {
                return GearFightType.AddTeam;
            }
        }

        /// <summary>
        /// b becomes uid, c boxId, d fightType, e userId and f skillId.
        /// </summary>
        public static GearFightAddTeam CreateFromProto(SpObject data)
        {
            GearFightAddTeam info = new GearFightAddTeam();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.boxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.fightType = data["d"].AsInt();
            }
            if (data["e"] != null)
            {
                info.userId = data["e"].AsUint();
            }
            if (data["f"] != null)
            {
                info.skillId = data["f"].AsUint();
            }
            return info;
        }
    }
    public class GearFightAddKits : GearFightBase
    {
        public uint boxId;
        public uint param;
        public uint kitsId;
        private GearKitsDefinition _kitsDef;
        public override byte type
        {
            get
            {
                return GearFightType.AddKits;
            }
        }

        /// <summary>
        /// Looked up on first read and cached. A null result is looked up again each time.
        /// </summary>
        public GearKitsDefinition kitsDef
        {
            get
            {
                if (_kitsDef == null)
                {
                    _kitsDef = GearDefined.GetInstance().GetKitsDef(kitsId);
                }
                return _kitsDef;
            }
        }

        /// <summary>
        /// b becomes uid, c boxId, d kitsId and e param. Note that d goes to kitsId, not param.
        /// </summary>
        public static GearFightAddKits CreateFromProto(SpObject data)
        {
            GearFightAddKits info = new GearFightAddKits();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.boxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.kitsId = data["d"].AsUint();
            }
            if (data["e"] != null)
            {
                info.param = data["e"].AsUint();
            }
            return info;
        }
    }
    public class GearFightMove : GearFightBase
    {
        public uint boxId;
        public uint oldBoxId;
        public override byte type
        {
            get
            {
                return GearFightType.Move;
            }
        }

        /// <summary>
        /// Here c is the previous box and d the destination.
        /// </summary>
        public static GearFightMove CreateFromProto(SpObject data)
        {
            GearFightMove info = new GearFightMove();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.oldBoxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.boxId = data["d"].AsUint();
            }
            return info;
        }
    }
    public class GearFightDeath : GearFightBase
    {
        public uint boxId;
        public uint vcrId;
        public override byte type
        {
            get
            {
                return GearFightType.Death;
            }
        }

        /// <summary>
        /// The unit's uid comes from b, its box from c and the vcr id from d.
        /// </summary>
        public static GearFightDeath CreateFromProto(SpObject data)
        {
            GearFightDeath info = new GearFightDeath();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.boxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.vcrId = data["d"].AsUint();
            }
            return info;
        }
    }
    public class GearFightHpChange : GearFightBase
    {
        public uint boxId;
        public uint vcrId;
        /// <summary>
        /// JSON text from field g, parsed by GearFightManager.SetHp.
        /// </summary>
        public string str;
        public override byte type
        {
            get
            {
                return GearFightType.HpChange;
            }
        }

        /// <summary>
        /// Besides b, c and d, this reads field g as a string.
        /// </summary>
        public static GearFightHpChange CreateFromProto(SpObject data)
        {
            GearFightHpChange info = new GearFightHpChange();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.boxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.vcrId = data["d"].AsUint();
            }
            if (data["g"] != null)
            {
                info.str = data["g"].AsString();
            }
            return info;
        }
    }
    public class GearFightAddBuff : GearFightBase
    {
        public uint buffId;
        public uint unitUid;
        /// <summary>
        /// Not sent by the server. ProcessList handling fills it from the latest Round entry.
        /// </summary>
        public uint round;

        private GearBuffDefinition _buffDef;
        public override byte type
        {
            get
            {
                return GearFightType.AddBuff;
            }
        }

        /// <summary>
        /// Cached after the first non-null lookup. The cache does not follow later changes to
        /// buffId.
        /// </summary>
        public GearBuffDefinition buffDef
        {
            get
            {
                if (_buffDef == null)
                {
                    _buffDef = GearDefined.GetInstance().GetBuffDef(buffId);
                }
                return _buffDef;
            }
        }
        /// <summary>
        /// b is the target unit, and c is the buff's own uid, stored in the base uid so RemoveBuff
        /// can match it.
        /// </summary>
        public static GearFightAddBuff CreateFromProto(SpObject data)
        {
            GearFightAddBuff info = new GearFightAddBuff();
            if (data["b"] != null)
            {
                info.unitUid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.uid = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.buffId = data["d"].AsUint();
            }
            return info;
        }
    }
    public class GearFightRemoveBuff : GearFightBase
    {
        public uint buffId;
        public uint unitUid;
        private GearBuffDefinition _buffDef;
        public override byte type
        {
            get
            {
                return GearFightType.RemoveBuff;
            }
        }

        public GearBuffDefinition buffDef
        {
            get
            {
                if (_buffDef == null)
                {
                    _buffDef = GearDefined.GetInstance().GetBuffDef(buffId);
                }
                return _buffDef;
            }
        }

        /// <summary>
        /// Same layout as AddBuff: b unit, c buff uid, d buff id.
        /// </summary>
        public static GearFightRemoveBuff CreateFromProto(SpObject data)
        {
            GearFightRemoveBuff info = new GearFightRemoveBuff();
            if (data["b"] != null)
            {
                info.unitUid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.uid = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.buffId = data["d"].AsUint();
            }
            return info;
        }
    }
    public class GearFightKitsStart : GearFightBase
    {
        public uint boxId;
        /// <summary>
        /// Read as a signed int, whereas AddKits stores its param as a uint.
        /// </summary>
        public int param;

        public override byte type
        {
            get
            {
                return GearFightType.KitsStart;
            }
        }

        public static GearFightKitsStart CreateFromProto(SpObject data)
        {
            GearFightKitsStart info = new GearFightKitsStart();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.boxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.param = data["d"].AsInt();
            }
            return info;
        }
    }
    public class GearFightKitsEnd : GearFightBase
    {
        public uint boxId;
        public int param;

        public override byte type
        {
            get
            {
                return GearFightType.KitsEnd;
            }
        }

        /// <summary>
        /// Mirrors KitsStart: b uid, c box, d signed param.
        /// </summary>
        public static GearFightKitsEnd CreateFromProto(SpObject data)
        {
            GearFightKitsEnd info = new GearFightKitsEnd();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.boxId = data["c"].AsUint();
            }
            if (data["d"] != null)
            {
                info.param = data["d"].AsInt();
            }
            return info;
        }
    }
    public class GearFightDirection : GearFightBase
    {
        public int param;

        public override byte type
        {
            get
            {
                return GearFightType.Direction;
            }
        }

        /// <summary>
        /// Field c, the new direction, is stored in param.
        /// </summary>
        public static GearFightDirection CreateFromProto(SpObject data)
        {
            GearFightDirection info = new GearFightDirection();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.param = data["c"].AsInt();
            }
            return info;
        }
    }
    public class GearFightSkillStart : GearFightBase
    {
        public uint skillId;
        private GearSkillDefinition _def;
        public override byte type
        {
            get
            {
                return GearFightType.SkillStart;
            }
        }
        /// <summary>
        /// Looked up from skillId on first read and cached once non-null.
        /// </summary>
        public GearSkillDefinition skillDef
        {
            get
            {
                if (_def == null)
                {
                    _def = GearDefined.GetInstance().GetSkillDef(skillId);
                }
                return _def;
            }
        }

        public static GearFightSkillStart CreateFromProto(SpObject data)
        {
            GearFightSkillStart info = new GearFightSkillStart();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.skillId = data["c"].AsUint();
            }
            return info;
        }
    }
    public class GearFightSkillEnd : GearFightBase
    {
        public uint skillId;
        public override byte type
        {
            get
            {
                return GearFightType.SkillEnd;
            }
        }

        /// <summary>
        /// Carries only the unit uid from b and the skill id from c, with no definition lookup.
        /// </summary>
        public static GearFightSkillEnd CreateFromProto(SpObject data)
        {
            GearFightSkillEnd info = new GearFightSkillEnd();
            if (data["b"] != null)
            {
                info.uid = data["b"].AsUint();
            }
            if (data["c"] != null)
            {
                info.skillId = data["c"].AsUint();
            }
            return info;
        }
    }
}
