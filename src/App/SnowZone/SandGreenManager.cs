/*
 * Holds the client-side state of a level-by-level mode in static fields that every caller shares.
 * That state covers the current, run-best and historical level, the chosen hero team with per-hero
 * health, owned skills, timed buffs, pending random events, cached opponents and a message-bottle
 * record. Initialize clears everything, builds the skill list from config and, when the feature is
 * open, sends the first request; its reply, OnGetInfo, fills the fields and registers the daily
 * reset. Each later request sends one message, updates the fields in its reply callback and then
 * raises the matching Action event. Hero uids above HelpHeroUid stand for server-supplied
 * temporary heroes, and the team layout is kept as JSON in local prefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.App.SnowZone
{
    /// <summary>
    /// 沙城类管理器
    /// </summary>
    public static class SandGreenManager
    {
        /// <summary>
        /// 是否已获取数据
        /// </summary>
        public static bool isGetInfo = false;

        /// <summary>
        /// Offset that separates owned hero uids from temporary heroes. A server config Id of 12
        /// becomes client uid 100000012 in SetHeroList, SetAddHeroList and BattleBack. ReqBattle
        /// and ReqSetRandom subtract the offset again for any uid strictly above it before sending,
        /// so the server only ever sees the bare Id.
        /// </summary>
        public const uint HelpHeroUid = 100000000;

        /// <summary>
        /// 每多少关掉一次宝箱
        /// </summary>
        public const uint SmallCycle = 5;

        /// <summary>
        /// 每多少关刷一次精英
        /// </summary>
        public const uint LargeCycle = 10;

        /// <summary>
        /// 拥有永久buff关卡
        /// </summary>
        public const int FreeLevel = 4;

        /// <summary>
        /// 永久buff数量
        /// </summary>
        public const int BaseBuffContinued = 0;

        /// <summary>
        /// 默认英雄选择数
        /// </summary>
        public const int BaseHerpPool = 7;

        /// <summary>
        /// 兑换物品Id
        /// </summary>
        public const uint ExchangeItemId = 269;

        /// <summary>
        /// 刷新英雄
        /// </summary>
        public const byte AddHero = 1;
        /// <summary>
        /// 刷新血量
        /// </summary>
        public const byte ReplyHero = 2;
        /// <summary>
        /// 爆出buff
        /// </summary>
        public const byte AddBuff = 3;

        /// <summary>
        /// 是否需要播放马太走动画，不需要将值设置为false
        /// </summary>
        public static bool NeedPlaySvAnim = false;

        /// <summary>
        /// 已领取首通奖励的关卡
        /// </summary>
        public static List<uint> bossBoxGetted = new List<uint>();

        /// <summary>
        /// 已通关关卡
        /// </summary>
        public static List<uint> getLevelList = new List<uint>();

        /// <summary>
        /// 已领取首通奖励的最高关卡Id
        /// </summary>
        public static uint getFirstLevelId = 0;

        /// <summary>
        /// 已通关（扫荡）关卡
        /// </summary>
        public static uint sandGetFirstLevelId = 0;

        /// <summary>
        /// 上一次通关关卡Id
        /// </summary>
        public static uint getLevelId = 0;

        /// <summary>
        /// 最高关卡id
        /// </summary>
        public static uint topLevelId = 0;

        /// <summary>
        /// 历史最高关卡
        /// </summary>
        public static uint historyTopLevel = 0;

        /// <summary>
        /// 当前关卡id
        /// </summary>
        public static uint levelId = 0;

        /// <summary>
        /// 当前持续的buff数量
        /// </summary>
        public static int buffContinued = 0;

        /// <summary>
        /// 英雄池子大小
        /// </summary>
        public static int heroPool = 7;

        /// <summary>
        /// 显示跳过战斗
        /// </summary>
        private static bool _skipFight;

        /// <summary>
        /// 当前战斗结果
        /// </summary>
        public static BattleResultInfo adresult;

        /// <summary>
        /// 神秘漂流瓶信息信息
        /// </summary>
        public static FloatingBottleInfo floatingInfo;

        /// <summary>
        /// 神秘漂流瓶次数
        /// </summary>
        public static int floatingTimes = 0;

        /// <summary>
        /// 上次刷出的英雄
        /// </summary>
        public static List<HeroPathHeroInfo> heroList = new List<HeroPathHeroInfo>();

        /// <summary>
        /// 随机增加的英雄
        /// </summary>
        public static List<HeroPathHeroInfo> addHeroList = new List<HeroPathHeroInfo>();

        /// <summary>
        /// 刷出的打手
        /// </summary>
        public static List<SnowZoneOpponentInfo> opponentList = new List<SnowZoneOpponentInfo>();

        /// <summary>
        /// 关卡的奖励展示信息
        /// </summary>
        public static Dictionary<uint, SandItemShowInfo> levelShowInfoDic = new Dictionary<uint, SandItemShowInfo>();


        /// <summary>
        /// 当前拥有的技能
        /// </summary>
        public static List<SnowZoneSkillInfo> skillList = new List<SnowZoneSkillInfo>();

        /// <summary>
        /// 入场随机效果
        /// </summary>
        private static List<SnowZoneBuffInfo> _buffList = new List<SnowZoneBuffInfo>();

        /// <summary>
        /// 战斗随机效果
        /// </summary>
        public static List<byte> randomList = new List<byte>();

        /// <summary>
        /// 战斗随机增加buff
        /// </summary>
        public static List<uint> randomBuff = new List<uint>();

        /// <summary>
        /// 玩家本地选择的英雄信息
        /// </summary>
        private static List<uint> _heroList = new List<uint>();

        /// <summary>
        /// 随机增加英雄事件
        /// </summary>
        public static Action<byte> OnSetRandom;

        /// <summary>
        /// 选择英雄
        /// </summary>
        public static Action OnSelectHeroList;


        /// <summary>
        /// 事件：战斗结束
        /// </summary>
        public static Action OnFightOver;

        /// <summary>
        /// 事件：扫荡结束
        /// </summary>
        public static Action OnSwepOver;


        /// <summary>
        /// 刷新关卡
        /// </summary>
        public static Action OnRefrshLevel;

        /// <summary>
        /// 学习新技能
        /// </summary>
        public static Action<uint> OnSkillLevelUp;

        /// <summary>
        /// 领取首通奖励
        /// </summary>
        public static Action OnGetFirstAward;

        /// <summary>
        /// 发送漂流瓶
        /// </summary>
        public static Action OnFloatingSend;

        /// <summary>
        /// 请求接口返回
        /// </summary>
        public static Action OnInitBack;

        /// <summary>
        /// 战斗中的战斗关卡
        /// </summary>
        private static uint _fightLevelId;

        /// <summary>
        /// 马太走动画已播放
        /// </summary>
        public static void PlayedSvAnim()
        {
            // Lowers the flag that BattleBack raises after a watched win, so later checks see no
            // pending walk animation.
            NeedPlaySvAnim = false;
        }

        /// <summary>
        /// 获取随机类型对应的文本配置
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TextDefinition GetTextDef(byte type)
        {
            // Maps the three random-event type constants to text entries. Any other byte,
            // including 0, returns null, so callers must cope with a missing definition.
            switch (type)
            {
                case AddHero:
                    return TextDefined.GetInstance().GetDefinition("SandGreenHero");
                case ReplyHero:
                    return TextDefined.GetInstance().GetDefinition("SandGreenReply");
                case AddBuff:
                    return TextDefined.GetInstance().GetDefinition("SandGreenBuff");
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取关卡的奖励展示信息，没有则随机生成
        /// </summary>
        /// <param name="levelId"></param>
        /// <returns></returns>
        public static SandItemShowInfo GetLevelItemShowInfo(uint levelId)
        {
            // Values are cached per level, so a level keeps the same vertical band and phase for
            // as long as this dictionary lives. Clear does not empty it, so entries survive a
            // relogin or a daily reset.
            SandItemShowInfo showInfo;
            if (levelShowInfoDic.TryGetValue(levelId, out showInfo))
            {
                return showInfo;
            }

            showInfo = new SandItemShowInfo();
            // The offset lies in [-20, 20] and the band is always 40 wide around it. For example,
            // offset 5 gives minY -15 and maxY 25, and offset -20 gives minY -40 and maxY 0.
            float offset = UnityEngine.Random.Range(-20f, 20f);
            showInfo.maxY = offset + 20f;
            showInfo.minY = offset - 20f;
            // A random value in [0, 5] is stored with the band, so it is rolled only on the first
            // request for this level.
            showInfo.randomPastTime = UnityEngine.Random.Range(0f, 5f);
            showInfo.levelId = levelId;
            levelShowInfoDic[levelId] = showInfo;
            return showInfo;
        }

        /// <summary>
        /// 是否可以战斗
        /// </summary>
        public static bool isCanFight
        {
            get
            {
                // True as soon as the team holds any entry, dead or alive, because isDie is not
                // checked here.
                return heroList.Count > 0;
            }

        }

        /// <summary>
        /// 已经经过的最高关卡
        /// </summary>
        public static uint top
        {
            get
            {
                // Uses the higher of this run's best level and the historical best. For example,
                // topLevelId 12 and historyTopLevel 30 give 30, so sweeping and level unlocks can
                // use progress from earlier runs.
                return Math.Max(topLevelId, historyTopLevel);
            }
        }

        /// <summary>
        /// 可以扫荡的最高关卡
        /// </summary>
        public static uint swepLevel
        {
            get
            {
                // Keeps the last elite-boss level that is not above top. The early break assumes
                // the list is in ascending levelId order. For example, with boss levels 10, 20 and
                // 30 and top at 25, the result is 20. If no boss level has been reached, the
                // result is 0.
                List<SnowZoneDefinition> levelList = SnowZoneDefined.GetInstance().GetLevelList(true);
                SnowZoneDefinition target = null;
                for (int i = 0; i < levelList.Count; i++)
                {
                    if (levelList[i].levelId > top)
                        break;

                    if (levelList[i].isEliteBoss)
                    {
                        target = levelList[i];
                    }
                }

                if (target != null) return target.levelId;

                return 0;
            }
        }


        /// <summary>
        /// Looks up a team member by uid and hides dead ones, so a dead hero and an absent hero
        /// both give null. If uids repeat, only the first match is checked.
        /// </summary>
        public static HeroPathHeroInfo GetHeroInfo(uint uid)
        {
            var info = heroList.Find(p => p.info.uid == uid);
            if (info != null && !info.isDie)
            {
                return info;
            }

            return null;
        }


        /// <summary>
        /// 入场随机效果(这个地方有特殊性，获取的时候顺手删除失效的数据)
        /// </summary>
        public static List<SnowZoneBuffInfo> buffList
        {
            get
            {
                // Prunes expired entries on every read. A buff gained at level L with lastTurn T
                // is removed once L + T + buffContinued <= levelId. For example, L 3 and T 2 with
                // buffContinued 0 is gone from level 5 onward. The loop runs backwards so RemoveAt
                // does not shift entries still to be visited. An id with no definition is logged
                // and kept.
                for (int i = _buffList.Count - 1; i >= 0; i--)
                {
                    SnowZoneBuffDefinion def = SnowZoneDefined.GetInstance().GetBuffDef(_buffList[i].id);
                    if (def != null)
                    {
                        if (_buffList[i].levelId + def.lastTurn + buffContinued <= levelId)
                        {
                            _buffList.RemoveAt(i);
                        }
                    }
                    else
                    {
                        Debug.LogError("没有找到def" + _buffList[i].id);
                    }
                }
                // Returns the backing list itself, not a copy, so a caller that changes it changes
                // the stored buffs. RefreshBack relies on this to empty them.
                return _buffList;
            }
        }

        /// <summary>
        /// 所有需要清空数据的地方使用
        /// </summary>
        public static void Clear()
        {
            // Resets run progress and empties every run list, and heroPool goes back to
            // BaseHerpPool. sandGetFirstLevelId, NeedPlaySvAnim, levelShowInfoDic, _heroList and
            // the event delegates are left untouched, so subscribers stay attached across a reset.
            getFirstLevelId = 0;
            floatingTimes = 0;
            floatingInfo = null;
            buffContinued = 0;
            heroPool = BaseHerpPool;
            levelId = 0;
            topLevelId = 0;
            historyTopLevel = 0;
            heroList.Clear();
            _buffList.Clear();
            skillList.Clear();
            randomList.Clear();
            randomBuff.Clear();
            getLevelList.Clear();
            getLevelId = 0;
            addHeroList.Clear();
            isGetInfo = false;
            opponentList.Clear();
            bossBoxGetted.Clear();
        }

        /// <summary>
        /// 获取队列fightpower
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static long GetAllFightPower(List<HeroInfo> list)
        {
            // Sums combat power for the given heroes and returns 0 for a null list. A hero with
            // server-sent attributes (a DoubleTable under "data" in emptyHotObject) is rated by
            // GetFightByData with the formation's pet folded in. Any other hero is rated by its
            // own fightPower.
            if (list == null)
                return 0;
            long hotPower = 0;
            uint petUid = 0;
            // Only the first pet slot of the saved formation counts. No formation, an empty pet
            // list or uid 0 means no pet is included.
            var info = Hotfix.HotFightSettingHandler.sandGreenInfo;
            if (info != null && info.petList.Count > 0)
            {
                petUid = info.petList[0].uid;
            }
            PetNewInfo petInfo = null;
            if (petUid != 0)
                petInfo = PetNewManager.GetPetInfoByUid(petUid);
            for (int i = 0; i < list.Count; i++)
            {
                HeroInfo heroInfo = list[i];
                // Matching is by uid against the team, so a hero that is not in heroList always
                // takes the fightPower branch.
                var pathHeroInfo = heroList.Find(p => p.info.uid == heroInfo.uid);
                object o;
                if (pathHeroInfo != null && pathHeroInfo.emptyHotObject != null && pathHeroInfo.emptyHotObject.TryGetValue("data", out o))
                {
                    DoubleTable doubleTable = o as DoubleTable;
                    if (doubleTable != null)
                    {
                        hotPower += GetFightByData(doubleTable, heroInfo.level, petInfo);
                    }
                }
                else
                {
                    //对原代码完全没有影响，只是到了沙城，所有数据都要查宠物都要加入战斗力计算。
                    heroInfo.passHotData["Pet"] = petUid.ToString();
                    // The pet uid is put in passHotData only while fightPower is read, so the pet
                    // is counted for this sum alone. If the getter throws, the exception is
                    // swallowed: that hero adds nothing and the reset below still runs.
                    try
                    {
                        hotPower += heroInfo.fightPower;
                    }
                    catch
                    {
                    }
                    // The key is written as "0" afterwards, whatever value it held before the
                    // call.
                    heroInfo.passHotData["Pet"] = "0";
                }

            }
            return hotPower;
        }

        /// <summary>
        /// 生成战斗力
        /// </summary>
        /// <param name="heroPath"></param>
        /// <returns></returns>
        public static long GetFight(HeroPathHeroInfo heroPath)
        {
            // Applies the same rule as GetAllFightPower to a single hero but never includes a pet.
            // Server attributes are used when present; otherwise the hero's own fightPower is
            // returned.
            object o = null;
            if (heroPath != null && heroPath.emptyHotObject != null && heroPath.emptyHotObject.TryGetValue("data", out o))
            {
                DoubleTable doubleTable = o as DoubleTable;
                if (doubleTable != null)
                {
                    return GetFightByData(doubleTable, heroPath.info.level);
                }
            }

            return heroPath.info.fightPower;
        }


        /// <summary>
        /// 从数据生成战力
        /// </summary>
        /// <param name="doubleTable"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static long GetFightByData(DoubleTable doubleTable, uint level, PetNewInfo pet = null)
        {
            // Splits the input into plain attributes and multipliers. An attribute whose
            // definition names a baseType is a multiplier for that base. Any other attribute is
            // stored under its definition's type. Keys with no definition are dropped.
            Dictionary<string, double> multipliers = new Dictionary<string, double>();
            DoubleTable result = new DoubleTable();
            foreach (var p in doubleTable.source)
            {
                var def = AttributeDefined.GetInstance().GetAttributeDefinition(p.Key);
                if (def != null)
                {
                    if (!string.IsNullOrEmpty(def.baseType))
                    {
                        // If several multipliers share a baseType, the last one read replaces the
                        // others; they are not combined.
                        multipliers[def.baseType] = p.Value;
                    }
                    else
                    {
                        result.SetValue(def.type, p.Value);
                    }
                }

            }
            // Pet attributes are added before scaling, so the multipliers also apply to what the
            // pet contributes.
            if (pet != null)
            {
                NewPetCalculateUtil.AddPetAttr(pet, result, true, true);
            }

            // A multiplier scales its base only when that base exists in the result. For example,
            // a base of 1000 with a multiplier of 1.2 becomes 1200. A multiplier whose base is
            // absent is ignored.
            foreach (var p in multipliers)
            {
                if (result.source.ContainsKey(p.Key))
                {
                    result.SetValue(p.Key, result.source[p.Key] * p.Value);
                }
            }

            // Both extra factors are 1.00, so the result is the plain power of this attribute set
            // at the given level.
            return UnitCalculateUtil.GetFightPower(result, level, 1.00f, 1.00f);
        }

        /// <summary>
        /// Returns the HeroInfo objects of living team members in team order. They are the same
        /// objects held in heroList, not new ones.
        /// </summary>
        public static List<HeroInfo> GetFightList()
        {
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

        /// <summary>
        /// Returns the first opponent record cached for a level, or null if that level has none.
        /// </summary>
        public static SnowZoneOpponentInfo GetOpponentInfo(uint id)
        {
            return opponentList.Find(p => p.levelId == id);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public static void Initialize()
        {
            // Clearing first means repeated calls, such as the daily reset's, rebuild the state
            // from nothing rather than appending to it.
            Clear();

            // Creates one skill entry per config key but keeps only those whose first definition
            // is in the SandPack or SandWeapon group. Each defList must therefore hold at least
            // one element.
            foreach (var x in SnowZoneDefined.GetInstance().skillDict)
            {
                SnowZoneSkillInfo info = new SnowZoneSkillInfo();
                info.id = x.Key;
                info.defList = x.Value;
                //初始化技能数量
                if (info.defList[0].group == SnowZoneSkillGroup.SandPack || info.defList[0].group == SnowZoneSkillGroup.SandWeapon)
                {
                    skillList.Add(info);
                }
            }

            // While the feature is closed nothing is requested, so isGetInfo stays false,
            // OnInitBack is never raised and no daily reset listener is added.
            if (LevelOpenVerify.IsOpen(FuncFixedId.SandGreenWord))
            {
                // The reply is handled by OnGetInfo. The saved formation below is read at once,
                // without waiting for that reply.
                SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4281, null, OnGetInfo);

                //设置英雄和神器
                ReadFightSetting();
            }
        }

        /// <summary>
        /// 退出游戏重新登录需要初始化
        /// </summary>
        public static void ReLogining()
        {
            // Removes the daily reset listener before clearing, so Initialize is no longer
            // triggered for the session that was left.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            Clear();
        }


        /// <summary>
        /// 每日零点重置
        /// </summary>
        /// <param name="type"></param>
        private static void TimeResetListener(TimeResetType type)
        {
            // Only the Zero reset type triggers a full Initialize, which clears all state and
            // requests it again.
            if (type == TimeResetType.Zero)
            {
                Initialize();
            }
        }

        /// <summary>
        /// 设置刷出的英雄
        /// </summary>
        /// <param name="jsonString"></param>
        private static void SetHeroList(string jsonString)
        {
            // Appends heroes parsed from the mirror JSON to heroList without clearing it first.
            // Whether entries build up depends on the caller having cleared the team.
            if (!String.IsNullOrEmpty(jsonString))
            {
                Hashtable temp = JsonUtil.jsonDecode(jsonString) as Hashtable;
                if (temp[jRes.HeroList] != null)
                {
                    Hashtable heroMap = temp[jRes.HeroList] as Hashtable;
                    if (heroMap != null)
                    {
                        foreach (DictionaryEntry heroKV in heroMap)
                        {
                            HeroPathHeroInfo heroInfo = new HeroPathHeroInfo();
                            Hashtable ht = heroKV.Value as Hashtable;
                            if (ht != null)
                            {
                                heroInfo.info = HeroInfo.CreateFromHashtable(ht);
                                //临时需求，偶现UID为0情况处理
                                if (heroInfo.info.uid == 0)
                                {
                                    // A hero reported with uid 0 but with a config Id gets Id +
                                    // HelpHeroUid as uid. For example, Id 12 becomes 100000012, so
                                    // it is then handled like a temporary hero.
                                    if (ht[jRes.Id] != null)
                                    {
                                        //Id是配置表Id不可能为0，为0直接就有问题
                                        heroInfo.info.uid = Convert.ToUInt32(ht[jRes.Id]) + HelpHeroUid;
                                    }
                                }

                                if (ht[jRes.HpMax] != null)
                                {
                                    //生命值做为基础数值的一部分，根据需求要从服务器取
                                    heroInfo.hpMax = Convert.ToInt64(ht[jRes.HpMax]);
                                }
                                // Each hero starts at full health and alive. A missing Hp field
                                // leaves it that way.
                                heroInfo.hpRatio = 1.0f;
                                heroInfo.isDie = false;
                                if (ht[jRes.Hp] != null)
                                {
                                    // Health is stored as damage taken plus a ratio. For example,
                                    // hpMax 2000 and hp 500 give hurtHp 1500 and ratio 0.25. An hp
                                    // of 0 or below marks the hero dead.
                                    long hp = Convert.ToInt64(ht[jRes.Hp]);
                                    heroInfo.hurtHp = heroInfo.hpMax - hp;
                                    heroInfo.hpRatio = (float)hp / (float)heroInfo.hpMax;
                                    heroInfo.isDie = hp <= 0;
                                }
                                heroInfo.cellIndex = 0;

                                //属性
                                if (ht[jRes.Attr] != null)
                                {
                                    // Attributes arrive as a nested JSON string and are decoded
                                    // into a DoubleTable. It is stored under "data", the key that
                                    // GetFight and GetAllFightPower look for.
                                    Hashtable data = JsonUtil.jsonDecode(ht[jRes.Attr].ToString()) as Hashtable;
                                    DoubleTable attrDic = new DoubleTable();
                                    foreach (DictionaryEntry attrKV in data)
                                    {
                                        double attrationNum = Convert.ToDouble(attrKV.Value);
                                        attrDic.AddValue(attrKV.Key.ToString(), attrationNum);
                                    }
                                    if (heroInfo.emptyHotObject == null)
                                        heroInfo.emptyHotObject = new Dictionary<string, object>();
                                    heroInfo.emptyHotObject["data"] = attrDic;
                                }
                                heroInfo.ParseExtendHashTable(ht, null);

                                // Owned heroes are kept even when dead. A hero at or above
                                // HelpHeroUid is kept only while alive, so dead temporary heroes
                                // never enter the team.
                                if (heroInfo.info.uid < HelpHeroUid || !heroInfo.isDie)
                                {
                                    heroList.Add(heroInfo);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置随机增加英雄
        /// </summary>
        /// <param name="jsonString"></param>
        private static void SetAddHeroList(string jsonString)
        {
            // Replaces the offer list: it is cleared first and then filled from a JSON array.
            // Entries that are not objects or carry no Id are skipped.
            addHeroList.Clear();
            if (!String.IsNullOrEmpty(jsonString))
            {
                ArrayList heroList = JsonUtil.jsonDecode(jsonString) as ArrayList;
                if (heroList != null)
                {
                    for (int i = 0; i < heroList.Count; i++)
                    {
                        HeroPathHeroInfo heroInfo = new HeroPathHeroInfo();
                        Hashtable ht = heroList[i] as Hashtable;
                        if (ht != null && ht[jRes.Id] != null)
                        {
                            heroInfo.info = HeroInfo.CreateFromHashtable(ht);
                            // An offered hero always gets Id + HelpHeroUid as uid, which is the
                            // value ReqSetRandom receives and later searches for when the hero is
                            // taken.
                            heroInfo.info.uid = Convert.ToUInt32(ht[jRes.Id]) + HelpHeroUid;

                            if (ht[jRes.HpMax] != null)
                            {
                                //生命值做为基础数值的一部分，根据需求要从服务器取
                                heroInfo.hpMax = Convert.ToInt64(ht[jRes.HpMax]);
                            }

                            //属性
                            if (ht[jRes.Attr] != null)
                            {
                                Hashtable data = JsonUtil.jsonDecode(ht[jRes.Attr].ToString()) as Hashtable;
                                DoubleTable attrDic = new DoubleTable();
                                foreach (DictionaryEntry attrKV in data)
                                {
                                    double attrationNum = Convert.ToDouble(attrKV.Value);
                                    attrDic.AddValue(attrKV.Key.ToString(), attrationNum);
                                }
                                if (heroInfo.emptyHotObject == null)
                                    heroInfo.emptyHotObject = new Dictionary<string, object>();
                                heroInfo.emptyHotObject["data"] = attrDic;
                            }
                            // Offered heroes start at full ratio and alive; hurtHp is left at its
                            // default.
                            heroInfo.hpRatio = 1.0f;
                            heroInfo.isDie = false;

                            heroInfo.ParseExtendHashTable(ht, null);

                            addHeroList.Add(heroInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 请求接口，初始化阶段
        /// </summary>
        /// <param name="result"></param>
        private static void OnGetInfo(SpRpcResult result)
        {
            // The received flag is set before parsing. Each field is read only when the reply
            // carries it, so an absent field keeps whatever Clear or an earlier reply left.
            isGetInfo = true;
            if (result.Data[jRes.CurrLevelId] != null)
            {
                levelId = result.Data[jRes.CurrLevelId].AsUint();
            }
            if (result.Data[jRes.TopLevelId] != null)
            {
                topLevelId = result.Data[jRes.TopLevelId].AsUint();
            }
            if (result.Data[jRes.HistoryTopLevel] != null)
            {
                historyTopLevel = result.Data[jRes.HistoryTopLevel].AsUint();
            }
            if (result.Data[jRes.MirrorData] != null)
            {
                // heroList is not cleared here. It starts empty only because Initialize runs Clear
                // before sending the request.
                SetHeroList(result.Data[jRes.MirrorData].AsString());
            }
            if (result.Data[jRes.GetLevelId] != null)
            {
                // getLevelId becomes the largest id in the list. For example, [3, 7, 5] gives 7,
                // and an empty list gives 0. Ids are appended to getLevelList as they come,
                // duplicates included.
                List<uint> box = result.Data[jRes.GetLevelId].ToUintList();
                uint maxId = 0;
                for (int i = 0; i < box.Count; i++)
                {
                    uint x = box[i];
                    getLevelList.Add(x);

                    if (maxId < x)
                        maxId = x;
                }
                getLevelId = maxId;
            }
            if (result.Data[jRes.GetReward] != null)
            {
                // Unlike getLevelList, this list is emptied first and filled without duplicates.
                // getFirstLevelId becomes its largest id.
                bossBoxGetted.Clear();
                List<uint> box = result.Data[jRes.GetReward].ToUintList();
                uint maxId = 0;
                for (int i = 0; i < box.Count; i++)
                {
                    uint x = box[i];
                    if (!bossBoxGetted.Contains(x))
                        bossBoxGetted.Add(x);

                    if (maxId < x)
                        maxId = x;
                }
                getFirstLevelId = maxId;
            }
            if (result.Data[jRes.BuffList] != null)
            {
                SpObject[] buffArray = result.Data[jRes.BuffList].ToSpObjectArray();
                if (buffArray != null)
                {
                    for (int i = 0; i < buffArray.Length; i++)
                    {
                        // Buffs go straight into the backing list; expiry is applied the next time
                        // buffList is read.
                        SnowZoneBuffInfo info = SnowZoneBuffInfo.CreateFromProto(buffArray[i]);
                        _buffList.Add(info);
                    }
                }
            }

            if (result.Data[jRes.BagList] != null)
            {
                SpObject[] bagArray = result.Data[jRes.BagList].ToSpObjectArray();
                if (bagArray != null)
                {
                    for (int i = 0; i < bagArray.Length; i++)
                    {
                        SpObject item = bagArray[i];

                        if (item[jRes.Id] != null)
                        {
                            uint id = item[jRes.Id].AsUint();
                            // CreateFromProto receives the matching skillList entry, or null for
                            // an unknown id. The returned object is not added to any list, and
                            // battleDef is read only to evaluate its getter.
                            SnowZoneSkillInfo skill = SnowZoneSkillInfo.CreateFromProto(skillList.Find(p => p.id == id), item, id);
                            _ = skill.battleDef;
                        }
                    }
                }
            }

            // A bottle record exists only when FloatingId is present. Otherwise any earlier record
            // is dropped.
            if (result.Data[jRes.FloatingId] != null)
            {
                floatingInfo = new FloatingBottleInfo();
                floatingInfo.userId = result.Data[jRes.FloatingId].AsUint();
                if (result.Data[jRes.Floating] != null)
                {
                    floatingInfo.text = result.Data[jRes.Floating].AsString();
                }
                if (result.Data[jRes.FloatingName] != null)
                {
                    floatingInfo.userName = result.Data[jRes.FloatingName].AsString();
                }
            }
            else
            {
                floatingInfo = null;
            }

            if (result.Data[jRes.FloatingTimes] != null)
            {
                floatingTimes = result.Data[jRes.FloatingTimes].AsInt();
            }

            // Pending random events and offered heroes are rebuilt from this same reply.
            SetRandomList(result);

            // Opponents are replaced as a whole, so a reply with no monster list leaves none
            // cached.
            opponentList.Clear();
            if (result.Data[jRes.CurrMonsterList] != null)
            {
                SpObject[] monsterArray = result.Data[jRes.CurrMonsterList].ToSpObjectArray();
                if (monsterArray != null)
                {
                    for (int i = 0; i < monsterArray.Length; i++)
                    {
                        SnowZoneOpponentInfo info = SnowZoneOpponentInfo.CreateFromProto(monsterArray[i]);
                        opponentList.Add(info);
                    }
                }
            }

            if (result.Data[jRes.GetFirstLevel] != null)
            {
                sandGetFirstLevelId = result.Data[jRes.GetFirstLevel].AsUint();
            }

            // Removing before adding means repeated replies, one after each daily reset, do not
            // stack extra listeners.
            TimeManager.RemoveTimeResetListener(TimeResetListener);

            TimeManager.AddTimeResetListener(TimeResetListener);

            // Listeners are notified only after every field above has been set.
            DispatchInitBack();
        }

        /// <summary>
        /// 设置战斗随机类型
        /// </summary>
        private static void SetRandomList(SpRpcResult result)
        {
            // randomList and randomBuff are always emptied first, even for a null reply. Each
            // entry that has a Type then adds that type to randomList in reply order.
            randomList.Clear();
            randomBuff.Clear();
            if (result != null && result.Data != null)
            {
                if (result.Data[jRes.RandomList] != null)
                {
                    SpObject[] randomArray = result.Data[jRes.RandomList].ToSpObjectArray();
                    if (randomArray != null)
                    {
                        for (int i = 0; i < randomArray.Length; i++)
                        {
                            SpObject item = randomArray[i];
                            if (item[jRes.Type] != null)
                            {
                                // AddBuff entries append their candidate buff ids to randomBuff.
                                // AddHero entries replace addHeroList with the heroes in their
                                // JSON string. An AddHero entry without a Hero field leaves
                                // addHeroList as it was, and any other type carries no extra data.
                                byte type = item[jRes.Type].AsByte();
                                //刷buff
                                if (type == AddBuff)
                                {
                                    if (item[jRes.BuffRandom] != null)
                                    {
                                        randomBuff.AddRange(item[jRes.BuffRandom].ToUintList());
                                    }
                                }
                                //临时英雄
                                else if (type == AddHero)
                                {
                                    if (item[jRes.Hero] != null)
                                    {
                                        SetAddHeroList(item[jRes.Hero].AsString());
                                    }
                                }
                                randomList.Add(type);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选择英雄
        /// </summary>
        /// <param name="heroList"></param>
        public static void ReqSelectHero(List<uint> heroList)
        {
            // The chosen uids are copied into _heroList before sending, because SelectHeroBack
            // builds the team from this copy rather than from the reply.
            _heroList.Clear();
            _heroList.AddRange(heroList);
            SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4282,
                new SpTable(jRes.Uid, new SpList<uint>(heroList)), SelectHeroBack);
        }

        private static void SelectHeroBack(SpRpcResult result)
        {
            // Starts a fresh team: heroList is emptied, heroPool goes back to 7 and buffContinued
            // goes back to 0.
            heroList.Clear();

            heroPool = 7;
            buffContinued = 0;
            for (int i = 0; i < skillList.Count; i++)
            {
                // Each skill's current level becomes its battle level for this run, and battleDef
                // is read only after battleLevel has been set.
                skillList[i].battleLevel = skillList[i].level;
                _ = skillList[i].battleDef;
            }

            for (int i = 0; i < _heroList.Count; i++)
            {
                // Uids that no longer resolve to an owned hero are skipped without notice, so the
                // team can end up smaller than the selection.
                HeroInfo info = HeroManager.GetInfoByUid(_heroList[i]);
                if (info != null)
                {
                    // The team holds a clone rather than the owned HeroInfo. uid, unitId, rank,
                    // shown clothes and a new equipment list holding the same items are set on the
                    // clone explicitly.
                    HeroInfo clone = HeroInfo.CopyValueOnly(info);
                    clone.unitId = info.unitId;
                    clone.rank = info.rank;
                    clone.uid = info.uid;
                    HotHeroInfo.SetHeroShowClothes(clone, HotHeroInfo.GetHeroShowClothes(info));
                    HeroPathHeroInfo pInfo = new HeroPathHeroInfo();
                    clone.equipTotalList = new List<EquipInfo>();
                    clone.equipTotalList.AddRange(info.equipTotalList);
                    pInfo.info = clone;
                    // New members start at full ratio; isDie and hurtHp keep their defaults.
                    pInfo.hpRatio = 1;
                    heroList.Add(pInfo);
                }
            }
            //设置本地数据
            SaveFightSetting();

            // Listeners run after the formation has been saved locally.
            DispatchSelectHeroList();
        }

        /// <summary>
        /// 战斗
        /// </summary>
        /// <param name="snowZoneInfo"></param>
        public static void ReqBattle(FightSettingInfo snowZoneInfo, bool skipFight, uint levelId)
        {
            // The level and skip choice are stored for BattleBack, which has only the reply to
            // work from. A second ReqBattle before the first reply overwrites both values.
            _fightLevelId = levelId;
            _skipFight = skipFight;
            List<SpObject> heroObjs = new List<SpObject>();
            for (int i = 0; i < snowZoneInfo.list.Count; i++)
            {
                FightPositionInfo info = snowZoneInfo.list[i];
                SpObject pObject = new SpObject();
                //以前1亿之内为内置，现在给改了。
                if (info.uid > HelpHeroUid)
                {
                    // A uid above HelpHeroUid is sent under Id as uid minus the offset; for
                    // example, 100000012 becomes 12. Any other uid is sent unchanged under Uid.
                    // The cell index goes with either.
                    pObject.Insert(jRes.Id, info.uid - HelpHeroUid);
                }
                else
                {
                    pObject.Insert(jRes.Uid, info.uid);
                }
                pObject.Insert(jRes.CellIndex, info.cellIndex);
                heroObjs.Add(pObject);
            }
            uint petUid = 0;
            // Only the first pet slot is examined. A null slot, uid 0 or a pet that no longer
            // exists leaves petUid at 0, and an empty list skips the loop entirely.
            for (int i = 0; i < snowZoneInfo.petList.Count;)
            {
                FightPositionInfo pInfo = snowZoneInfo.petList[i];
                if (pInfo == null || pInfo.uid == 0 || PetNewManager.GetPetInfoByUid(pInfo.uid) == null)
                    break;
                petUid = pInfo.uid;
                break;
            }

            // The watched-fight mark is added before sending. On the skip path BattleBack removes
            // it again.
            FightManager.AddLookFight();
            // The pet field is included in the request only when a usable pet was found.
            if (petUid == 0)
            {
                SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4283,
               new SpTable(jRes.LevelId, levelId, jRes.HeroList, new SpList<SpObject>(heroObjs)), BattleBack);
            }
            else
            {
                SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4283,
                  new SpTable(jRes.LevelId, levelId, jRes.HeroList, new SpList<SpObject>(heroObjs), jRes.PetId, petUid), BattleBack);
            }

            // The formation is saved on every battle request, before the reply arrives.
            SaveFightSetting();
        }

        private static void BattleBack(SpRpcResult result)
        {
            // adresult is replaced on every reply, and isWin is copied from the reply only when
            // that field is present.
            adresult = new BattleResultInfo();

            if (result.Data[jRes.IsWin] != null)
            {
                adresult.isWin = result.Data[jRes.IsWin].AsBoolean();
            }

            if (adresult.isWin)
            {
                // A win drops the cached opponents of that level, makes it the current level and
                // may raise topLevelId. For example, winning level 8 with topLevelId 6 sets both
                // values to 8.
                opponentList.RemoveAll(p => p.levelId == _fightLevelId);

                levelId = _fightLevelId;
                if (levelId > topLevelId)
                {
                    topLevelId = levelId;
                }
            }
            else
            {
                //更新刷出的打手
                SnowZoneOpponentInfo opponent = GetOpponentInfo(_fightLevelId);
                // On a loss, the level's opponent record is created if needed and its monsters are
                // replaced with the server's list. If no list is sent, an existing record is
                // emptied instead.
                if (result.Data[jRes.MonsterList] != null)
                {
                    SpObject[] monsterArray = result.Data[jRes.MonsterList].ToSpObjectArray();
                    if (monsterArray != null)
                    {
                        if (opponent == null)
                        {
                            opponent = new SnowZoneOpponentInfo();
                            opponent.levelId = _fightLevelId;
                            opponentList.Add(opponent);
                        }
                        opponent.list.Clear();
                        for (int i = 0; i < monsterArray.Length; i++)
                        {
                            SpObject item = monsterArray[i];
                            SnowZoneMonsterInfo monsterInfo = new SnowZoneMonsterInfo();
                            // Each monster field is copied only when present; absent fields keep
                            // the new object's defaults.
                            if (item[jRes.Pos] != null)
                            {
                                monsterInfo.index = item[jRes.Pos].AsInt();
                            }
                            if (item[jRes.Id] != null)
                            {
                                monsterInfo.id = item[jRes.Id].AsUint();
                            }
                            if (item[jRes.Hp] != null)
                            {
                                monsterInfo.hp = item[jRes.Hp].AsLong();
                            }
                            if (item[jRes.HpMax] != null)
                            {
                                monsterInfo.hpMax = item[jRes.HpMax].AsLong();
                            }
                            opponent.list.Add(monsterInfo);
                        }
                    }
                }
                else if (opponent != null)
                {
                    opponent.list.Clear();
                }
            }

            // Random events are rebuilt whether the battle was won or lost.
            SetRandomList(result);

            if (result.Data[jRes.HeroList] != null)
            {
                SpObject[] heroArray = result.Data[jRes.HeroList].ToSpObjectArray();
                if (heroArray != null)
                {
                    for (int i = 0; i < heroArray.Length; i++)
                    {
                        SpObject item = heroArray[i];
                        // Entries are matched to the team by Uid for owned heroes and by Id +
                        // HelpHeroUid for temporary ones. Entries that match no team member are
                        // ignored.
                        if (item[jRes.Uid] != null)
                        {
                            uint uid = item[jRes.Uid].AsUint();
                            HeroPathHeroInfo info = heroList.Find(p => p.info.uid == uid);
                            if (info != null)
                            {
                                if (item[jRes.HpMax] != null)
                                {
                                    info.hpMax = item[jRes.HpMax].AsLong();
                                }

                                // Health is recomputed the same way as in SetHeroList. For
                                // example, hpMax 4000 and hp 1000 give hurtHp 3000 and ratio 0.25.
                                info.hpRatio = 1f;
                                info.isDie = false;
                                if (item[jRes.Hp] != null)
                                {
                                    long hp = item[jRes.Hp].AsLong();
                                    info.hurtHp = info.hpMax - hp;
                                    info.hpRatio = (float)hp / (float)info.hpMax;
                                    info.isDie = hp <= 0;
                                }
                            }
                        }
                        else if (item[jRes.Id] != null)
                        {
                            uint uid = item[jRes.Id].AsUint() + HelpHeroUid;
                            HeroPathHeroInfo info = heroList.Find(p => p.info.uid == uid);
                            if (info != null)
                            {
                                if (item[jRes.HpMax] != null)
                                {
                                    info.hpMax = item[jRes.HpMax].AsLong();
                                }

                                info.hpRatio = 1f;
                                info.isDie = false;
                                if (item[jRes.Hp] != null)
                                {
                                    long hp = item[jRes.Hp].AsLong();
                                    info.hurtHp = info.hpMax - hp;
                                    info.hpRatio = (float)hp / (float)info.hpMax;
                                    info.isDie = hp <= 0;
                                }

                                // A temporary hero that dies is removed from the team. Owned
                                // heroes stay in it marked dead, and GetFightList and GetHeroInfo
                                // skip them.
                                if (info.isDie)
                                {
                                    heroList.Remove(info);
                                }
                            }
                        }
                    }
                }
            }

            // On the skip path, the watched-fight mark is removed at once and the result panel
            // opens with adresult. Otherwise the fight is played and, after a win, the
            // walk-animation flag is raised.
            if (_skipFight)
            {
                FightManager.RemoveLookFight();
                adresult.isSkipFight = true;
                UIManager.ShowModule("AdventureResultPanel", adresult);
            }
            else
            {
                if (adresult.isWin)
                {
                    NeedPlaySvAnim = true;
                }

                adresult.isSkipFight = false;
                //战斗顺序
                SceneFightInfo info1 = new SceneFightInfo
                {
                    fightWayType = (int)FightWayType.PillarCup
                };
                // The scene comes from the preview background of section 10008 when that section
                // definition exists, and from a random fight scene otherwise.
                SectionDefinition ssd = DuplicateDefined.GetInstance().GetSectionDefinition(10008);
                if (ssd != null)
                {
                    info1.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(ssd.bgPreview);
                }
                else
                {
                    info1.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                }
                FightManager.LookFight(info1);
            }

            // Set on both paths before listeners are told the fight is over. On the watched path
            // this happens right after LookFight is called.
            HotFightBaseDecode.fightWayType = (int)FightWayType.PillarCup;
            DispatchFightOver();
        }
        /// <summary>
        /// 请求触发随机
        /// </summary>
        public static void ReqSetRandom(byte type, uint id, uint deletlevelId = 0)
        {
            // An AddHero request is refused locally once the team has heroPool members, for
            // example 7 with the default pool. Other types are always sent.
            if (heroList.Count >= heroPool && type == AddHero)
                return;

            // The handler captures type, id and deletlevelId and applies the change only after the
            // server answers.
            Action<SpRpcResult> OnBack = delegate (SpRpcResult result)
             {
                 if (type == AddHero)
                 {
                     // For AddHero, id is the offered hero's client uid (Id + HelpHeroUid). The
                     // offered object itself joins the team, and addHeroList is cleared below.
                     HeroPathHeroInfo info = addHeroList.Find(p => p.info.uid == id);
                     if (info != null)
                     {
                         heroList.Add(info);
                     }
                 }
                 else if (type == ReplyHero)
                 {
                     //全体随机
                     if (id == 0)
                     {
                         // Id 0 heals every living hero with a known hpMax by treat × hpMax,
                         // capped at full health. treat comes from the current level's definition,
                         // or 0.5 when it is missing or 0. For example, hpMax 1000, hurtHp 800 and
                         // treat 0.5 give hp 700, ratio 0.7 and hurtHp 300.
                         SnowZoneDefinition def = SnowZoneDefined.GetInstance().GetDef(levelId, true);
                         float treat = 0.5f;
                         if (def != null && def.treat != 0)
                         {
                             treat = def.treat;
                         }

                         for (int i = 0; i < heroList.Count; i++)
                         {
                             HeroPathHeroInfo tempHeroInfo = heroList[i];
                             if (!tempHeroInfo.isDie && tempHeroInfo.hpMax != 0)
                             {
                                 long hp = tempHeroInfo.hpMax - tempHeroInfo.hurtHp;
                                 // Remaining hp is clamped at 0 before healing, so a hurtHp above
                                 // hpMax cannot give a negative base.
                                 if (hp < 0)
                                     hp = 0;
                                 hp = (long)(hp + tempHeroInfo.hpMax * treat);

                                 if (hp > tempHeroInfo.hpMax)
                                     hp = tempHeroInfo.hpMax;
                                 tempHeroInfo.hpRatio = (float)hp / (float)tempHeroInfo.hpMax;
                                 tempHeroInfo.hurtHp = tempHeroInfo.hpMax - hp;
                             }
                         }
                     }
                     else
                     {
                         // A specific id restores that hero to full health and clears isDie, even
                         // if the hero was dead.
                         HeroPathHeroInfo info = heroList.Find(p => p.info.uid == id);
                         if (info != null)
                         {
                             info.hpRatio = 1.0f;
                             info.hurtHp = 0;
                             info.isDie = false;
                         }
                     }
                 }
                 else if (type == AddBuff)
                 {
                     // A non-zero id records the buff at the current level, then removes every
                     // buff recorded at deletlevelId. The RemoveAll also matches the new entry
                     // when deletlevelId equals levelId.
                     if (id != 0)
                     {
                         SnowZoneBuffInfo info = new SnowZoneBuffInfo();
                         info.id = id;
                         info.levelId = levelId;
                         _buffList.Add(info);
                         _buffList.RemoveAll(p => p.levelId == deletlevelId);
                     }
                 }

                 // Every reply, whatever its type, discards all pending offers and random events
                 // before listeners run.
                 addHeroList.Clear();
                 randomBuff.Clear();
                 randomList.Clear();
                 DispatchSetRandom(type);
             };

            if (type == AddHero)
            {//开局增英雄
                // The offset is removed before sending, so uid 100000012 goes out as Id 12.
                SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4284,
                    new SpTable(jRes.Type, type, jRes.Id, id - HelpHeroUid), OnBack);
            }
            else if (type == ReplyHero)
            {
                //增加血量
                if (id == 0)
                {//全体随机
                    // Id 0 asks the server for the whole-team heal.
                    SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4284,
                        new SpTable(jRes.Type, type, jRes.Id, 0), OnBack);
                }
                else if (id > HelpHeroUid)
                {//临时英雄，之前临时英雄是负数，现在改成了正数，在正数上加了1亿
                    // A uid above the offset is sent as its config Id; a smaller one is sent
                    // unchanged under Uid.
                    SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4284,
                        new SpTable(jRes.Type, type, jRes.Id, id - HelpHeroUid), OnBack);
                }
                else
                {
                    SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4284,
                             new SpTable(jRes.Type, type, jRes.Uid, id), OnBack);
                }
            }
            else if (type == AddBuff)
            {
                //获取增益
                if (id == 0)
                    SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4284,
                new SpTable(jRes.Type, type), OnBack);

                else if (deletlevelId != 0)
                {
                    // With both an id and a level to drop, the request carries both. Id 0 sends
                    // only the type, and an id alone sends type and id.
                    SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4284,
                     new SpTable(jRes.Type, type, jRes.Id, id, jRes.LevelId, deletlevelId), OnBack);
                }
                else
                {
                    SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4284,
                  new SpTable(jRes.Type, type, jRes.Id, id), OnBack);

                }
            }

        }

        /// <summary>
        /// 请求领取首通奖励
        /// </summary>
        /// <param name="levelId">关卡号</param>
        public static void ReqGetFirst(uint levelId)
        {
            // In the reply, getFirstLevelId only moves up and the level is added to bossBoxGetted
            // once. For example, claiming level 10 after level 20 keeps getFirstLevelId at 20.
            Action<SpRpcResult> OnBack = delegate (SpRpcResult result)
            {
                if (levelId > getFirstLevelId)
                {
                    getFirstLevelId = levelId;
                }
                if (!bossBoxGetted.Contains(levelId))
                    bossBoxGetted.Add(levelId);
                PropertyManager.ShowItemList("", PropertyChangeType.get);

                DispatchGetFirstAward();
            };
            // OpenGet is called before sending and ShowItemList in the reply, the same pairing
            // that the other reward requests here use.
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4288,
                new SpTable(jRes.LevelId, levelId), OnBack);
        }

        /// <summary>
        /// 兑换
        /// </summary>
        public static void ReqExchange(uint Id)
        {
            // Changes no local state; the reply only shows the items gained.
            Action<SpRpcResult> OnBack = delegate (SpRpcResult result)
            {
                PropertyManager.ShowItemList("", PropertyChangeType.get);
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4289,
                new SpTable(jRes.Id, Id), OnBack);
        }

        /// <summary>
        /// 刷新关卡
        /// </summary>
        public static void ReqRefrsh()
        {
            PropertyManager.OpenGet();
            // The reply goes through RefreshBack with the item display turned on.
            SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4285, null, RefrshBack);
        }

        /// <summary>
        /// 刷新关卡返回数据
        /// </summary>
        /// <param name="result"></param>
        private static void RefrshBack(SpRpcResult result)
        {
            RefreshBack(result, true);
        }

        /// <summary>
        /// Ends the current run. The team is emptied and progress is folded into getLevelId,
        /// getLevelList and sandGetFirstLevelId. levelId then returns to 0, and buffs and opponents
        /// are cleared. isShow lets callers apply the same reset without the item display.
        /// </summary>
        public static void RefreshBack(SpRpcResult result, bool isShow)
        {
            heroList.Clear();
            if (isShow)
            {
                PropertyManager.ShowItemList("", PropertyChangeType.get);
            }

            if (levelId > getLevelId)
            {
                getLevelId = levelId;
            }

            // Marks every level below the current one as passed. For example, levelId 4 adds 1, 2
            // and 3 if they are missing; the current level itself is not added.
            for (int i = 1; i < levelId; i++)
            {
                if (!getLevelList.Contains((uint)i))
                    getLevelList.Add((uint)i);
            }

            if (levelId > sandGetFirstLevelId)
            {
                sandGetFirstLevelId = levelId;
            }

            levelId = 0;
            // Clears through the property, which returns the backing _buffList, so the stored
            // buffs are emptied after the property's expiry pass.
            buffList.Clear();
            opponentList.Clear();

            // Random events are taken from the refresh reply, or simply emptied when the result is
            // null.
            SetRandomList(result);

            DispatchRefreshLevel();
        }

        /// <summary>
        /// 扫荡
        /// </summary>
        public static void ReqSwep()
        {
            PropertyManager.OpenGet();
            // The reply goes through SwepBack with the item display turned on.
            SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4286, null, SwepBack);
        }

        /// <summary>
        /// 扫荡请求返回值
        /// </summary>
        /// <param name="result"></param>
        private static void SwepBack(SpRpcResult result)
        {
            SwepBack(result, true);
        }

        /// <summary>
        /// 扫荡请求返回值
        /// </summary>
        /// <param name="result"></param>
        public static void SwepBack(SpRpcResult result, bool isShow)
        {
            // Jumps the current level to swepLevel, the highest elite-boss level reached. Every
            // level up to it that has first-clear items is marked as claimed.
            uint swepLevel = SandGreenManager.swepLevel;
            levelId = swepLevel;
            bool isCanShowIconItemUI = false;
            List<SnowZoneDefinition> levelList = SnowZoneDefined.GetInstance().GetLevelList(true);
            if (levelList != null)
            {
                for (int i = 0; i < levelList.Count; i++)
                {
                    if (levelList[i].levelId > swepLevel)
                        break;

                    // Only levels with a non-empty firstList count, and the display flag is raised
                    // only when at least one level was newly added.
                    if (levelList[i].firstList.list != null && levelList[i].firstList.list.Count > 0)
                    {
                        if (!bossBoxGetted.Contains(levelList[i].levelId))
                        {
                            isCanShowIconItemUI = true;
                            bossBoxGetted.Add(levelList[i].levelId);
                        }
                    }
                }
            }

            // getFirstLevelId is overwritten with swepLevel here, unlike ReqGetFirst, which only
            // ever raises it.
            getFirstLevelId = swepLevel;

            if (isShow)
            {
                //提示领取物品
                if (isCanShowIconItemUI)
                {
                    // With isShow, newly claimed rewards are shown under the first-clear title. If
                    // nothing new was claimed, the pending item display is cleared instead.
                    PropertyManager.ShowItemList(LangDefined.GetText("首通奖励"), PropertyChangeType.get);
                }
                else
                {
                    PropertyManager.Clear();
                }
            }

            // Random events are rebuilt only when the reply has data. A null result leaves them as
            // they were.
            if (result != null && result.Data != null)
            {
                SetRandomList(result);
            }

            DispatchSwepOver();
        }

        /// <summary>
        /// 技能升级
        /// </summary>
        public static void ReqSkillUp(uint id)
        {
            // In the reply, the skill's level goes up by one. An entry is first created in
            // skillList if the id is missing, so the increment always has a target.
            Action<SpRpcResult> OnBack = delegate (SpRpcResult result)
              {
                  SnowZoneSkillInfo info = skillList.Find(p => p.id == id);
                  if (info == null)
                  {
                      info = new SnowZoneSkillInfo();
                      info.id = id;
                      skillList.Add(info);
                  }
                  info.level += 1;
                  // battleLevel is not touched, so the higher level reaches battle only at the
                  // next SelectHeroBack.
                  DispatchSkillLevelUp(id);
              };
            SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4287,
              new SpTable(jRes.Id, id), OnBack);
        }


        /// <summary>
        /// 发送漂流瓶
        /// </summary>
        /// <param name="value"></param>
        public static void ReqFloatingSend(string value)
        {
            Action<SpRpcResult> OnBack = delegate (SpRpcResult result)
            {
                // The send count rises by one for each reply, independently of the count OnGetInfo
                // last loaded.
                floatingTimes += 1;
                PropertyManager.ShowItemList("", PropertyChangeType.get);
                DispatchFloatingSend();
            };
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry(Dalnoro.Net.NetProtocolNames_ID.c4290,
              new SpTable(jRes.Floating, value), OnBack);
        }

        /// <summary>
        /// 保存阵容
        /// </summary>
        public static void SaveFightSetting()
        {
            // Saves the formation as {"h": {cellIndex: {"i": heroUid}}}, with pets written as
            // {"p": petUid}. Slots with uid 0 are skipped. Heroes and pets share the cellIndex
            // keys, and pets are written second, so a pet at a cell a hero uses takes that key.
            Hashtable result = new Hashtable();
            Hashtable temp = new Hashtable();
            result["h"] = temp;
            // With no formation, an empty "h" table is still written, which overwrites any earlier
            // save.
            if (Hotfix.HotFightSettingHandler.sandGreenInfo != null)
            {
                for (int i = 0; i < Hotfix.HotFightSettingHandler.sandGreenInfo.list.Count; i++)
                {
                    FightPositionInfo tempInfo = Hotfix.HotFightSettingHandler.sandGreenInfo.list[i];
                    if (tempInfo.uid != 0)
                    {
                        Hashtable pHash = new Hashtable();
                        pHash["i"] = tempInfo.uid;
                        temp[tempInfo.cellIndex] = pHash;
                    }
                }
                for (int i = 0; i < Hotfix.HotFightSettingHandler.sandGreenInfo.petList.Count; i++)
                {
                    FightPositionInfo tempInfo = Hotfix.HotFightSettingHandler.sandGreenInfo.petList[i];
                    if (tempInfo.uid != 0)
                    {
                        Hashtable pHash = new Hashtable();
                        pHash["p"] = tempInfo.uid;
                        temp[tempInfo.cellIndex] = pHash;
                    }
                }
            }
            HotfixPlayerPrefsUtil.SetSandGreenFightJson(JsonUtil.jsonEncode(result));
        }

        public static void ReadFightSetting()
        {
            // Rebuilds a FightSettingInfo from the saved JSON and passes it to SetSandGreenInfo.
            // An empty string leaves the current formation alone. Any parse error is swallowed
            // before SetSandGreenInfo is reached, so a partly read save is not applied.
            string info = HotfixPlayerPrefsUtil.GetSandGreenFightJson();
            if (!String.IsNullOrEmpty(info))
            {
                FightSettingInfo result = new FightSettingInfo();
                result.list = new List<FightPositionInfo>();
                try
                {
                    Hashtable temp = JsonUtil.jsonDecode(info) as Hashtable;
                    if (temp.ContainsKey("h"))
                    {
                        Hashtable pHash = temp["h"] as Hashtable;
                        foreach (DictionaryEntry item in pHash)
                        {
                            int cellIndex = Convert.ToInt32(item.Key);
                            Hashtable pTemp = item.Value as Hashtable;
                            // An entry with "i" becomes a hero slot, and only entries without "i"
                            // are checked for "p". Uid 0 is dropped in both cases. The cell index
                            // comes from the JSON key, parsed with Convert.ToInt32.
                            if (pTemp.ContainsKey("i"))
                            {
                                uint uid = Convert.ToUInt32(pTemp["i"]);

                                if (uid != 0)
                                {
                                    FightPositionInfo pInfo = new FightPositionInfo();
                                    pInfo.uid = uid;
                                    pInfo.cellIndex = cellIndex;
                                    result.list.Add(pInfo);
                                }
                            }
                            else if (pTemp.ContainsKey("p"))
                            {
                                uint uid = Convert.ToUInt32(pTemp["p"]);

                                if (uid != 0)
                                {
                                    FightPositionInfo pInfo = new FightPositionInfo();
                                    pInfo.uid = uid;
                                    pInfo.cellIndex = cellIndex;
                                    result.petList.Add(pInfo);
                                }
                            }
                        }
                    }
                    Hotfix.HotFightSettingHandler.SetSandGreenInfo(result);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Each Dispatch helper invokes its event only when a listener is attached, so raising an
        /// event with no subscribers does nothing.
        /// </summary>
        private static void DispatchSetRandom(byte type)
        {
            if (OnSetRandom != null)
                OnSetRandom(type);
        }

        private static void DispatchSelectHeroList()
        {
            if (OnSelectHeroList != null)
                OnSelectHeroList.Invoke();
        }

        private static void DispatchFightOver()
        {
            if (OnFightOver != null)
                OnFightOver.Invoke();
        }

        private static void DispatchSwepOver()
        {
            if (OnSwepOver != null)
                OnSwepOver.Invoke();
        }


        private static void DispatchRefreshLevel()
        {
            if (OnRefrshLevel != null)
                OnRefrshLevel.Invoke();
        }

        private static void DispatchSkillLevelUp(uint id)
        {
            if (OnSkillLevelUp != null)
                OnSkillLevelUp.Invoke(id);
        }

        private static void DispatchGetFirstAward()
        {
            if (OnGetFirstAward != null)
                OnGetFirstAward.Invoke();
        }

        private static void DispatchFloatingSend()
        {
            if (OnFloatingSend != null)
                OnFloatingSend.Invoke();
        }

        private static void DispatchInitBack()
        {
            if (OnInitBack != null)
                OnInitBack.Invoke();
        }
    }
}
