/*
 * Replaces or extends five FightManager methods. Skip permission is decided from scene type,
 * level, VIP and fight time. Enemy previews for some fight way types are built from level
 * definitions held elsewhere. Extra log codes are formatted, a nameplate is refreshed after a
 * max-hp-only change, and the first fight log is kept out of RemoveLookFight's reach.
 */
using Dalnoro.App.Fight;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using System;
using System.Collections.Generic;
using System.Text;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    using Qingame.Sproto;

    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightManager))]
    class HotFightManager
    {
        static wxb.Hotfix __Hotfix_get_isTimeSkip;
        static wxb.Hotfix __Hotfix_GetEnemyListByFightWayType;
        static wxb.Hotfix __Hotfix_DebugLog;
        static wxb.Hotfix __Hotfix_FightHandle;
        static wxb.Hotfix __Hotfix_RemoveLookFight;

        [wxb.ReplaceFunction]
        static bool get_isTimeSkip()
        {
            // Scene type 8 always allows skipping. Otherwise the skip is blocked only when the
            // player is below both the level threshold and the VIP threshold. For example, level
            // 10 against a required 20 still reaches the time check if VIP meets fightSkipVip.
            if (SceneManager.currentType == 8)
            {
                return true;
            }
            if (ProjectDefined.GetInstance().fightSkipLevel > UserManager.level && HotProjectDefined.fightSkipVip > UserManager.vipLevel)
            {
                return false;
            }
            // A fightSkipTime of 0 never allows a skip by time; otherwise the elapsed fightTime
            // must reach it.
            if (ProjectDefined.GetInstance().fightSkipTime != 0 && FightManager.fightTime >= ProjectDefined.GetInstance().fightSkipTime)
            {
                return true;
            }
            return false;
        }

        [wxb.ReplaceFunction]
        public static List<ShowHeroInfo> GetEnemyListByFightWayType(int fightWayType)
        {
            // Type 7 only copies the dreamland level definition into fightLevelDefinition, then
            // still falls through to the original lookup.
            if (fightWayType == 7 && VirtualDreamlandManager.info != null)
            {
                VirtualDreamlandManager.fightLevelDefinition = VirtualDreamlandManager.info.levelDefinition;
            }
            // For these types and type 63, the private static _list is swapped for a fresh list.
            // AddFirstWaveToList fills it from the given level definition, and it is read back, so
            // earlier contents are never returned.
            if (fightWayType >= 26 && fightWayType <= 31)
            {
                (typeof(FightManager)).SetStaticNoPublicField("_list", new List<ShowHeroInfo>());
                FightManager.AddFirstWaveToList(voidChallengeDef);
                return (typeof(FightManager)).GetStaticNoPublicField("_list") as List<ShowHeroInfo>;
            }
            if (fightWayType == 63)
            {
                (typeof(FightManager)).SetStaticNoPublicField("_list", new List<ShowHeroInfo>());
                FightManager.AddFirstWaveToList(DailyChallengesManager.fightLevelDefinition);
                return (typeof(FightManager)).GetStaticNoPublicField("_list") as List<ShowHeroInfo>;
            }
            return __Hotfix_GetEnemyListByFightWayType.Invoke(null, fightWayType) as List<ShowHeroInfo>;
        }

        /// <summary>
        /// Not assigned in this file; it must hold a definition before enemy lists for fight way
        /// types 26 to 31 are requested.
        /// </summary>
        public static LevelDefinition voidChallengeDef;

        [wxb.ReplaceFunction]
        public static void DebugLog(StringBuilder sb, SpObject data)
        {
            // Codes 30, 31, 32, 7 and 23 get labelled formatting here, and every other code goes
            // to the original DebugLog. Data without an "a" field appends nothing.
            if (data["a"] != null)
            {
                byte code = data["a"].AsByte();
                switch (code)
                {
                    case 30:
                        sb.Append("a_" + code.ToString() + ":");
                        sb.Append("[空触发-passive触发开始,b.位置,c.skillid,d.passiveId]");
                        HotfixAddFightLog(sb, data);
                        break;
                    case 0x1f:
                        sb.Append("a_" + code.ToString() + ":");
                        sb.Append("[空触发-buff激活开始，b.位置，c.buffid,d.Uid]");
                        HotfixAddFightLog(sb, data);
                        break;
                    case 32:
                        sb.Append("a_" + code.ToString() + ":");
                        sb.Append("[空触发-buff开始,b.buffId,c.skillid]");
                        HotfixAddFightLog(sb, data);
                        break;
                    case 7:
                        sb.Append("a_" + code.ToString() + ":");
                        sb.Append("[血量变化,b.位置, c.变化值,d.来源位置，e.原始伤害值,f.血量上限变成该值,k.护盾减少值]");
                        HotfixAddFightLog(sb, data);
                        break;
                    case 0x17:
                        sb.Append("a_" + code.ToString() + ":");
                        sb.Append("[添加BUFF,b.Uid,c.位置,d.coef*100,e.frompos,f.buffId,k.duration]");
                        HotfixAddFightLog(sb, data);
                        break;
                    default:
                        __Hotfix_DebugLog.Invoke(null, sb, data);
                        break;
                }
                return;
            }
        }

        /// <summary>
        /// Appends each present field as " key:value" in a fixed order, reading b to f and k as
        /// integers and g, h, j as strings, then ends with a newline. For example, b=2 and c=1001
        /// give " b:2 c:1001".
        /// </summary>
        static void HotfixAddFightLog(StringBuilder sb, SpObject data)
        {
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
            if (data["h"] != null)
            {
                sb.Append(" h:" + data["h"].AsString());
            }
            if (data["j"] != null)
            {
                sb.Append(" j:" + data["j"].AsString());
            }
            if (data["k"] != null)
            {
                sb.Append(" k:" + data["k"].AsLong().ToString());
            }
            sb.Append("\n");
        }

        [wxb.ReplaceFunction]
        public static void FightHandle(BaseFightInfo baseInfo, Action<BaseFightInfo> callBack)
        {
            __Hotfix_FightHandle.Invoke(null, baseInfo, callBack);
            // Exceptions from the reflected field read or SetHp are swallowed, so they never reach
            // the caller after the original has already run.
            try
            {
                if (baseInfo != null && baseInfo.infoType == 7)
                {
                    var hp = baseInfo as FightHpChangeInfo;
                    // Only an info of type 7 with zero hpChange and a non-zero maxHpChange updates
                    // the nameplate, setting it from the unit's current hp and maxHp.
                    if (hp != null && hp.hpChange == 0 && hp.maxHpChange != 0 && hp.unit != null)
                    {
                        var np = ClassPrivateTool.GetPrivateField(hp.unit, "_nameplate") as FightNameplate;
                        if (np != null)
                        {
                            np.SetHp(hp.unit.hp, hp.unit.maxHp);
                        }
                    }
                }
            } catch { }
        }

        [wxb.ReplaceFunction]
        public static void RemoveLookFight()
        {
            List<FightLogInfo> removeList = null;
            // With more than one log, every log after the first is taken out before the original
            // runs and appended back afterwards in order. With one log or none, the original sees
            // the list unchanged.
            if (FightManager.fightLogHandler.logList.Count > 1)
            {
                removeList = new List<FightLogInfo>();
                removeList.AddRange(FightManager.fightLogHandler.logList);
                FightManager.fightLogHandler.logList.Clear();
                FightManager.fightLogHandler.logList.Add(removeList[0]);
                removeList.RemoveAt(0);
            }

            __Hotfix_RemoveLookFight.Invoke(null);

            if (removeList != null)
            {
                FightManager.fightLogHandler.logList.AddRange(removeList);
            }
        }

    }
}
