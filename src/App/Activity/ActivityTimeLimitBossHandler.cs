/*
 * Runs a time-limited boss activity, keeping one ActivityTimeLimitBossData per activity id in
 * datas. InitJson or Initialize must create an entry before the other per-activity queries and
 * requests use it, since most of them index datas directly. ReqFight sends a test fight (code 1)
 * or a real damage fight (code 3), and ReqGetTestAward sends code 2. The ten-argument JoinActivity
 * overload branches on the same codes to store results and build battleResultInfoTemp. For real
 * fights, SetNoGetedList records the unclaimed pile-prize tiers before the request, and
 * SetHurtAward later turns the damage into reward drops using that list.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.App.Scene;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Activity
{
    public class ActivityTimeLimitBossHandler : BaseActivityHandler
    {
        /// <summary>
        /// Per-activity state keyed by activity id; InitData adds entries and never replaces an
        /// existing one.
        /// </summary>
        private Dictionary<uint, ActivityTimeLimitBossData> datas = new Dictionary<uint, ActivityTimeLimitBossData>();
        /// <summary>
        /// Sub ids of pile-prize tiers that were unclaimed when the last real fight was requested;
        /// SetHurtAward only grants tiers found here.
        /// </summary>
        public List<uint> noGetedList = new List<uint>();
        /// <summary>
        /// Result object built by the JoinActivity overload for the fight that just ended and
        /// passed to the result panel or fight view.
        /// </summary>
        public BattleResultInfo battleResultInfoTemp;
        public uint lastFightActivityId;
        /// <summary>
        /// Read only in the code 3 branch of JoinActivity to decide whether the fight replay is
        /// skipped; when null the fight is replayed.
        /// </summary>
        public FightParam lastFightParamTemp;
        /// <summary>
        /// Raised with the activity id and the damage of a real fight, before the daily fight count
        /// and last fight time are updated.
        /// </summary>
        public Action<uint, long> OnFightEnd;
        public ActivityInfo activityInfo;
        void DispatchOnFightEnd(uint activityId, long damage)
        {
            if (OnFightEnd != null)
            {
                OnFightEnd(activityId, damage);
            }
        }

        /// <summary>
        /// Clears per-activity data and the last fight state; noGetedList and OnFightEnd
        /// subscribers are left as they are.
        /// </summary>
        public override void Reset()
        {
            datas.Clear();
            battleResultInfoTemp = null;
            lastFightActivityId = 0;
            lastFightParamTemp = null;
        }

        public ActivityTimeLimitBossData GetData(uint activityId)
        {
            if (datas.ContainsKey(activityId))
                return datas[activityId];
            return null;
        }

        /// <summary>
        /// These three queries index datas directly, so the activity must already be initialized or
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        public bool HasTestWin(uint activityId)
        {
            return datas[activityId].testWin;
        }
        public bool CanGetTestAward(uint activityId)
        {
            ActivityTimeLimitBossData data = datas[activityId];
            return data.testWin && data.testHaveGetted == false;
        }
        public bool HasGetTestAward(uint activityId)
        {
            return datas[activityId].testHaveGetted;
        }

        /// <summary>
        /// Remaining challenges today: if the last fight was today, it is challengeTimes minus
        /// alreadyFightCount, otherwise the full challengeTimes, because a stored count from an
        /// earlier day no longer applies. Example: challengeTimes 3 with 2 fights today gives 1;
        /// with a last fight yesterday it gives 3.
        /// </summary>
        public int LastFightCount(uint activityId)
        {
            ActivityTimeLimitBossData data = datas[activityId];
            int count = data.alreadyFightCount;

            ActivityTimeLimitBossDefinition definition = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(activityId);
            if (TimeManager.IsInTodayTimeLocal(data.lastFightTime))
            {
                return definition.challengeTimes - count;
            }
            return definition.challengeTimes;
        }

        public List<HeroInfo> GetHeroList(uint activityId)
        {
            PetNewInfo pet;
            return GetHeroList(activityId, out pet);
        }

        /// <summary>
        /// Builds the fixed hero list lazily on first call and caches it in data; the activity pet
        /// is created at the same time, only when the definition has a nonzero petId. Later calls
        /// return the cached list and pet. An unknown activity gives null for both.
        /// </summary>
        public List<HeroInfo> GetHeroList(uint activityId, out PetNewInfo pet)
        {
            ActivityTimeLimitBossData data;
            if (datas.TryGetValue(activityId, out data))
            {
                if (data.heroList == null)
                {
                    InitHeroList(data);
                    ActivityTimeLimitBossDefinition definition = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(activityId);
                    if (definition.petId != 0)
                    {
                        pet = new PetNewInfo();
                        data.pet = pet;
                        pet.petId = definition.petId;
                        pet.level = definition.petLevel;
                        // The pet uid is 200000000 plus the pet id, the same offset used for hero
                        // uids, e.g. pet 12 gets 200000012.
                        pet.uid = 200000000 + definition.petId;
                        pet.isActivityFixed = true;
                    }
                }
                pet = data.pet;
                return data.heroList;
            }
            else
            {
                pet = null;
                return null;
            }
        }

        /// <summary>
        /// Creates one HeroInfo per hero definition, in definition order. Every hero goes into
        /// heroList, and only heroes with a position other than -1 also go into choosList with that
        /// fixed position. Each hero's equipTotalList holds its equip ids in order, then a
        /// MagicInfo when magicWeapon is nonzero, then the god weapon when godWeapon is nonzero.
        /// </summary>
        public void InitHeroList(ActivityTimeLimitBossData data)
        {
            List<HeroInfo> allHeroList = new List<HeroInfo>();
            List<HeroInfo> choosList = new List<HeroInfo>();
            data.heroList = allHeroList;
            data.choosList = choosList;

            ActivityTimeLimitBossDefinition definition = ActivityTimeLimitBossDefined.GetInstance().GetDefByActivityId(data.activityInfo.id);
            for (int i = 0, imax = definition.heroDefs.Count; i < imax; i++)
            {
                ActivityTimeLimitBossHeroDefiniton heroDef = definition.heroDefs[i];
                HeroInfo heroInfo = new HeroInfo();
                if (heroDef.position != -1)
                {
                    choosList.Add(heroInfo);
                    HotHeroInfo.SetActivityFixPos(heroInfo, true, heroDef.position);
                }
                HotHeroInfo.SetRecommend(heroInfo, heroDef.recommend);
                allHeroList.Add(heroInfo);

                // The uid is 200000000 plus the hero id, e.g. hero 1005 gets uid 200001005.
                heroInfo.uid = 200000000 + heroDef.heroId;
                heroInfo.unitId = heroDef.heroId;
                heroInfo.level = heroDef.heroLevel;
                // Advance level is always the maximum for the hero, not a value from the hero
                // definition.
                heroInfo.advanced = HeroUpgradeDefined.GetInstance().GetMaxAdvanced(heroDef.heroId);
                heroInfo.rank = (byte)heroDef.heroRank;

                heroInfo.equipTotalList = new List<EquipInfo>();

                for (int j = 0; j < heroDef.equip.Length; j++)
                {
                    uint equipId = heroDef.equip[j];
                    EquipInfo equipInfo = new EquipInfo();
                    equipInfo.equipId = equipId;
                    heroInfo.equipTotalList.Add(equipInfo);
                }

                if (heroDef.magicWeapon != 0)
                {
                    MagicInfo magicInfo = new MagicInfo();
                    magicInfo.equipId = heroDef.magicWeapon;
                    magicInfo.magicAttrId = heroDef.magicWeaponAttr;
                    heroInfo.equipTotalList.Add(magicInfo);
                }

                if (heroDef.godWeapon != 0)
                {
                    EquipInfo godWeaponInfo = new EquipInfo();
                    godWeaponInfo.equipId = heroDef.godWeapon;
                    heroInfo.equipTotalList.Add(godWeaponInfo);
                }
                if (heroDef.awakenSkill != null)
                {
                    heroInfo.energizeSkills = new List<uint>();
                    heroInfo.energizeSkills.AddRange(heroDef.awakenSkill);
                }
            }
        }

        /// <summary>
        /// With test set, this sends code 1 together with a JSON payload of the heroes in the
        /// current fight setting and the activity pet. Otherwise it sends code 3 with no payload
        /// after checking the remaining daily count. Both paths record lastFightActivityId and call
        /// FightManager.AddLookFight before the request.
        /// </summary>
        public void ReqFight(ActivityInfo activityInfo, bool test = false)
        {
            if (test)
            {
                ActivityTimeLimitBossData data = datas[activityInfo.id];
                lastFightActivityId = activityInfo.id;
                FightManager.AddLookFight();
                Hashtable arg3Htb = new Hashtable();
                ArrayList heroList = new ArrayList();
                ArrayList petList = new ArrayList();
                arg3Htb["HeroList"] = heroList;
                arg3Htb["PetList"] = petList;
                foreach (HeroInfo heroInfo in FightManager.fightSetting.heroList)
                {
                    data.choosList.Clear();
                    data.choosList.Add(heroInfo);
                    Hashtable heroHtb = new Hashtable();
                    heroList.Add(heroHtb);
                    heroHtb["CellIndex"] = heroInfo.cellIndex;
                    heroHtb["UnitId"] = heroInfo.unitId;
                }
                if (data.pet != null)
                {
                    PetNewInfo petInfo = data.pet;
                    Hashtable petHtb = new Hashtable();
                    petList.Add(petHtb);
                    // The pet entry uses the fixed cell index 21 rather than a cell from the fight
                    // setting.
                    petHtb["CellIndex"] = (byte)21;
                    petHtb["Id"] = petInfo.petId;
                }

                HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, 1, null, JsonUtil.jsonEncode(arg3Htb));
            }
            else
            {
                // The unclaimed tiers must be recorded before the request, so that the tiers this
                // fight's damage unlocks can be picked out when the result arrives.
                SetNoGetedList(activityInfo);

                // When no challenges are left, a tip is shown and nothing is sent.
                if (HotfixActivityManager.activityTimeLimitBossHandler.LastFightCount(activityInfo.id) <= 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("今日挑战次数已用尽"));
                    return;
                }
                ActivityTimeLimitBossData data = datas[activityInfo.id];
                lastFightActivityId = activityInfo.id;
                FightManager.AddLookFight();
                HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, 3);
            }
        }

        /// <summary>
        /// Finds the first related activity of type "pilePrize" and stores the sub ids of its tiers
        /// whose award is not yet taken. Only that first matching activity is read. The list is
        /// left empty when there are no relation ids or no match.
        /// </summary>
        private void SetNoGetedList(ActivityInfo activityInfo)
        {
            noGetedList.Clear();
            if (activityInfo.definition.relationIds != null && activityInfo.definition.relationIds.Length > 0)
            {
                for (int i = 0; i < activityInfo.definition.relationIds.Length; i++)
                {
                    ActivityInfo tempActInfo = ActivityManager.GetActivityInfo(activityInfo.definition.relationIds[i]);
                    if (tempActInfo != null && tempActInfo.definition.type == "pilePrize")
                    {
                        List<PilePrizeInfo> pileList = GetPileList(tempActInfo);
                        for (int j = 0, jmax = pileList.Count; j < jmax; j++)
                        {
                            if (pileList[j].hasGetAward == false)
                            {
                                noGetedList.Add(pileList[j].subId);
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends code 2 only after a test win whose award has not been taken.
        /// </summary>
        public void ReqGetTestAward(ActivityInfo activityInfo)
        {
            if (CanGetTestAward(activityInfo.id))
            {
                HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, 2, null, null, true);
            }
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        /// <summary>
        /// Returns the same notify type, 10077, for every definition.
        /// </summary>
        public override int GetNotifyType(ActivityDefinition info)
        {
            return 10077;
        }

        /// <summary>
        /// Ignores gotJson; it only makes sure a data entry exists.
        /// </summary>
        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            InitData(info);
            return true;
        }

        private void InitData(ActivityInfo info)
        {
            if (!datas.ContainsKey(info.id))
            {
                ActivityTimeLimitBossData data = new ActivityTimeLimitBossData();
                data.activityInfo = info;
                data.id = info.id;
                datas[data.id] = data;
            }
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            InitData(activityInfo);
        }

        /// <summary>
        /// Ensures an entry exists, then copies the server fields into it. The two flags are only
        /// ever set to true here, so a 0 or a missing key keeps an earlier true value. If the JSON
        /// does not decode to a Hashtable, the data is left unchanged.
        /// </summary>
        public override void InitJson(ActivityInfo info, string json)
        {
            InitData(info);
            ActivityTimeLimitBossData data = datas[info.id];
            Hashtable hashtable = JsonUtil.jsonDecode(json) as Hashtable;
            if (hashtable != null)
            {
                //w 可挑战   int 0不可以  1可挑战
                //wr 是否可领取 int   0不可以  1可领取
                //n 已挑战次数1
                //nt 最近一次挑战时间  long
                //hp 历史最大伤害  long
                if (hashtable["w"] != null && Convert.ToInt32(hashtable["w"]) == 1)
                {
                    data.testWin = true;
                }
                if (hashtable["wr"] != null && Convert.ToInt32(hashtable["wr"]) == 1)
                {
                    data.testHaveGetted = true;
                }
                if (hashtable["n"] != null)
                {
                    int times = Convert.ToInt32(hashtable["n"]);
                    data.alreadyFightCount = times;
                }
                if (hashtable["nt"] != null)
                {
                    // nt is an epoch value converted to server local time, which LastFightCount
                    // compares against today.
                    DateTime time = TimeUtil.ToServerLocalDateTime(Convert.ToInt64(hashtable["nt"]));
                    data.lastFightTime = time;
                }
                if (hashtable["hp"] != null)
                {
                    long damage = Convert.ToInt64(hashtable["hp"]);
                    data.maxDamage = damage;
                }
            }
        }

        /// <summary>
        /// The base-class overload with an int result does nothing here; fight results go through
        /// the overload below, which takes param3 and a long result.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {

        }

        /// <summary>
        /// Returns the tiers of a pile-prize activity sorted by ascending stepMax, using insertion
        /// sort. Each item goes right after the last entry with a strictly smaller stepMax, so
        /// items with equal stepMax end up in reverse source order. Example: source stepMax 300,
        /// 100, 200 gives 100, 200, 300.
        /// </summary>
        public List<PilePrizeInfo> GetPileList(ActivityInfo activityInfo)
        {
            List<PilePrizeInfo> sourceList = ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
            List<PilePrizeInfo> pileList = new List<PilePrizeInfo>();
            for (int i = 0, imax = sourceList.Count; i < imax; i++)
            {
                PilePrizeInfo info = sourceList[i];
                int index = 0;
                for (int j = pileList.Count - 1; j >= 0; j--)
                {
                    if (pileList[j].Definition.stepMax < info.Definition.stepMax)
                    {
                        index = j + 1;
                        break;
                    }
                }
                if (index >= pileList.Count)
                {
                    pileList.Add(info);
                }
                else
                {
                    pileList.Insert(index, info);
                }
            }
            return pileList;
        }

        /// <summary>
        /// Handles the result for codes 1, 2 and 3, where paramResult1 is the win flag for code 1
        /// and the damage for code 3. The result is always read from datas by info.id, so the
        /// activity must be initialized.
        /// </summary>
        public void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, string param3, List<uint> joinResultList, long paramResult1, bool flag, object inside)
        {
            if (1.Equals(param))
            {
                // testWin stays true once any test fight is won; a later loss does not clear it.
                datas[info.id].testWin = datas[info.id].testWin || paramResult1 == 1;
                // isSkipFight is fixed to false in this branch, so the test fight is always
                // replayed with fight way 104.
                bool isSkipFight = false;
                SceneFightInfo fightInfo = new SceneFightInfo();
                fightInfo.fightWayType = 104;
                fightInfo.sceneDef = FightManager.tempFightParam.sceneDef;
                battleResultInfoTemp = new BattleResultInfo();
                battleResultInfoTemp.isWin = paramResult1 == 1;
                battleResultInfoTemp.isSkipFight = isSkipFight;
                battleResultInfoTemp.sceneType = 104;
                if (isSkipFight == false)
                {
                    FightManager.LookFight(fightInfo);
                }
                HotFightBaseDecode.fightWayType = 104;
                if (info.definition != null)
                {
                    HotFightBaseDecode.gameplayName = info.definition.name;
                }
            }
            else if (2.Equals(param))
            {
                datas[info.id].testHaveGetted = true;
            }
            else if (3.Equals(param))
            {
                //保存结果
                battleResultInfoTemp = new BattleResultInfo();
                // Compared with the old maximum before it is raised, so IsBestHurt is "1" only for
                // a strictly higher damage. Example: stored 5000 and damage 7000 give "1" and a
                // new max of 7000; damage 5000 gives "0".
                battleResultInfoTemp.passHotData["IsBestHurt"] = paramResult1 > datas[info.id].maxDamage ? "1" : "0";
                datas[info.id].maxDamage = Math.Max(paramResult1, datas[info.id].maxDamage);

                DispatchOnFightEnd(info.id, paramResult1);

                // The day check must use the previous lastFightTime, so it happens before that
                // time is overwritten below. A first fight on a new day restarts the count at 1.
                if (TimeManager.IsInTodayTimeLocal(datas[info.id].lastFightTime))
                {
                    datas[info.id].alreadyFightCount++;
                }
                else
                {
                    datas[info.id].alreadyFightCount = 1;
                }
                datas[info.id].lastFightTime = TimeManager.GetServerLocalDateTime();
                bool isSkipFight = false;
                if (lastFightParamTemp != null)
                    isSkipFight = lastFightParamTemp.isSkipFight;
                //跳过战斗时，返回结果
                battleResultInfoTemp.isWin = true;
                battleResultInfoTemp.isSkipFight = isSkipFight;
                battleResultInfoTemp.sceneType = 57;
                // The drops list must exist before SetHurtAward, which adds to it.
                battleResultInfoTemp.drops = new List<DuplicateDropBoxInfo>();
                battleResultInfoTemp.labelName = LangDefined.GetText("伤害");
                // The label clamps damage to uint.MaxValue, e.g. 5000000000 shows as 4294967295.
                // HurtNum keeps the full value as text.
                battleResultInfoTemp.labelNum = (uint)(paramResult1 > uint.MaxValue ? uint.MaxValue : paramResult1);
                battleResultInfoTemp.passHotData["HurtNum"] = paramResult1.ToString();
                SetHurtAward(info, paramResult1);
                // When skipping, the look-fight mark is removed and the result panel opens at
                // once; otherwise the fight is replayed with fight way 57.
                if (isSkipFight)
                {
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfoTemp);
                    UIManager.HideModule("FightSettingPanel2", true);
                }
                else
                {
                    SceneFightInfo scenceInfo = new SceneFightInfo();
                    scenceInfo.fightWayType = 57;
                    scenceInfo.sceneDef = FightManager.tempFightParam.sceneDef;
                    FightManager.LookFight(scenceInfo);
                }

                HotFightBaseDecode.fightWayType = 57;

                if (info.definition != null)
                {
                    HotFightBaseDecode.gameplayName = info.definition.name;
                }
            }
        }

        /// <summary>
        /// Uses the first related "pilePrize" activity. Every tier whose stepMax is at most the
        /// damage and whose sub id is in noGetedList adds its awards to drops, with counts of the
        /// same type and id summed. If no tier qualifies, the lowest-stepMax unclaimed tier is
        /// stored in emptyHotObject and its awards are listed instead. Example: unclaimed tiers
        /// 1000 and 5000 with damage 6000 grant both; damage 500 shows the 1000 tier.
        /// </summary>
        private void SetHurtAward(ActivityInfo info, long paramResult1)
        {
            if (info.definition.relationIds != null && info.definition.relationIds.Length > 0)
            {
                for (int i = 0; i < info.definition.relationIds.Length; i++)
                {
                    ActivityInfo tempActInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[i]);
                    if (tempActInfo != null && tempActInfo.definition.type == "pilePrize")
                    {
                        battleResultInfoTemp.isHandleGold = false;
                        List<PilePrizeInfo> pileList = GetPileList(tempActInfo);
                        bool hasGetAward = false;
                        for (int j = 0, jmax = pileList.Count; j < jmax; j++)
                        {
                            PilePrizeInfo temp = pileList[j];
                            if (paramResult1 >= temp.Definition.stepMax && noGetedList.Contains(temp.Definition.subId))
                            {
                                hasGetAward = true;
                                for (int k = 0; k < temp.Definition.getList.list.Count; k++)
                                {
                                    AwardInfoDefinition award = temp.Definition.getList.list[k];
                                    DuplicateDropBoxInfo dropInfo = battleResultInfoTemp.drops.Find(p => p.propertyType == award.type && p.id == award.id);
                                    if (dropInfo == null)
                                    {
                                        dropInfo = new DuplicateDropBoxInfo();
                                        dropInfo.id = award.id;
                                        dropInfo.propertyType = award.type;
                                        battleResultInfoTemp.drops.Add(dropInfo);
                                    }
                                    dropInfo.count += award.count;
                                }
                            }
                        }
                        // Once at least one tier qualified, the fallback below is skipped.
                        if (hasGetAward)
                        {
                            break;
                        }
                        for (int j = 0, jmax = pileList.Count; j < jmax; j++)
                        {
                            PilePrizeInfo temp = pileList[j];
                            if (noGetedList.Contains(temp.Definition.subId))
                            {
                                if (battleResultInfoTemp.emptyHotObject == null)
                                    battleResultInfoTemp.emptyHotObject = new Dictionary<string, object>();
                                ((Dictionary<string, object>)battleResultInfoTemp.emptyHotObject)["PilePrizeInfo"] = temp;
                                for (int k = 0; k < temp.Definition.getList.list.Count; k++)
                                {
                                    AwardInfoDefinition award = temp.Definition.getList.list[k];
                                    DuplicateDropBoxInfo dropInfo = new DuplicateDropBoxInfo();
                                    dropInfo.id = award.id;
                                    dropInfo.propertyType = award.type;
                                    dropInfo.count += award.count;
                                    battleResultInfoTemp.drops.Add(dropInfo);
                                }

                                break;
                            }
                        }
                        // Stops after the first pilePrize activity, whether or not anything was
                        // granted.
                        break;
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
    }
}
