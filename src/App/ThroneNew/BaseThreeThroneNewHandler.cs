/*
 * Implements a three-position throne mode. It gates each position by team power against a
 * configured limit and builds the matching challenge text. It projects a ranking score that grows
 * with elapsed minutes, and it resolves robot opponents from the shared definition tables.
 * Formations are staged in dataTemp: CheckEmptyRow validates them, and ParseFormationToServer
 * copies each one into its formation setting and writes it into sendData, so dataTemp needs at
 * least as many entries as the fightWayTypes passed in. The score comes from the init reply
 * through ThreePaseInitProto, and Clear resets it along with dataTemp.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.App.ThroneNew
{
    /// <summary>
    /// 争分夺秒 
    /// </summary>
    public class BaseThreeThroneNewHandler : BaseThroneNewHandler{


		//分数计算用
        public uint Throne_yuqingLimit;//玉清限制战力
        public uint Throne_shangqingLimit;//上清限制战力
        public uint Throne_taiqingLimit;//太清限制战力



        //当前阵型类型 播放战报会使用
        public int[] FightWayType_A_YuQin;//玉清阵型切换机制
        public int[] FightWayType_B_ShangQin;//上清阵型切换机制
        public int FightWayType_C_TaiQin;
        //分数 从服务器那里下发
        public long score = 0;


        //争分夺秒使用！
        public List<FightSettingInfo> dataTemp = new List<FightSettingInfo>();

	    /// <summary>
        /// 保存阵型请求
        /// </summary>
        /// <param name="fightWayTypes"></param>
        /// <param name="callBack"></param>
        public virtual void ReqSave3Formation(int[] fightWayTypes, Action callBack = null) {
            // This base version only logs an error and never invokes callBack, so a subclass must
            // override it for saving to do anything.
            Debug.LogError("需要重写ReqSave3Formation");
        }
        /// <summary>
        /// 战力限制
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override bool GetPowerLimit(int pos)
        {
            // The effective power is the larger of this formation's power and
            // HotFormationHandler.strongestPower, so a stronger saved team still counts.
            int power = FightManager.formationHandler.GetFightPower(54);
            if (power <= HotFormationHandler.strongestPower)
            {
                power = HotFormationHandler.strongestPower;
            }
            // A true result means the position is locked because power is below its limit; for
            // example, power 9000 against a limit of 10000 returns true. Any position other than
            // the three known ones returns false.
            if (pos == ThroneNewManager.YuQing)
            {
                if (power < Throne_yuqingLimit)
                    return true;
            }
            else if (pos == ThroneNewManager.ShangQing)
            {
                if (power < Throne_shangqingLimit)
                    return true;
            }
            else if (pos == ThroneNewManager.TaiQing)
            {
                if (power < Throne_taiqingLimit)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// The text embeds the same per-position limit that GetPowerLimit checks, and an unknown
        /// position yields an empty string.
        /// </summary>
        public override string GetFightDes(int pos) {
            if (pos == ThroneNewManager.YuQing)
            {
                return string.Format(LangDefined.GetText("最强队伍战力{0}可挑战"), Throne_yuqingLimit);
            }
            else if (pos == ThroneNewManager.ShangQing)
            {
                return string.Format(LangDefined.GetText("最强队伍战力{0}可挑战"), Throne_shangqingLimit);
            }
            else if (pos == ThroneNewManager.TaiQing)
            {
                return string.Format(LangDefined.GetText("最强队伍战力{0}可挑战"), Throne_taiqingLimit);
            }
            return "";
        }
        /// <summary>
        /// 标记清理除了必须的数据
        /// </summary>
        public override void Clear()
        {
            // The base state is cleared first, then this mode's staged formations and cached
            // score.
            base.Clear();
            dataTemp.Clear();
            score = 0;
        }
        /// <summary>
        /// 获取排位积分
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override long GetScore(int pos)
        {
            //默认从服务器那里下发
            //获取当前服务器时间距离初始化查询分数的时间差分钟
            double timeDiffMin = Math.Floor((TimeManager.GetServerLocalDateTime() - _initTime).TotalMinutes);
            //获取服务器时间距离开启时间过去天数 1开始 服务端减去1
            int diffDays = (int)Math.Floor((_initTime - _fightStartTime).TotalDays) + 1 - 1;
            
            // The projection needs a match position, no rest time, state 3 and a non-zero rank;
            // otherwise the server score is returned unchanged. timeDiffMin is the whole minutes
            // since _initTime. diffDays is the whole days from _fightStartTime to _initTime,
            // because the +1 and -1 cancel. Example: score 1000, 30 minutes, scoreSpeed 2 and rate
            // 1.5 give 1000 + floor(90) = 1090.
            if (_matchPos != 0 && !IsRestTime() && GetState() == 3 && _rank != 0)
            {
                //筛选出积分增加速度
                List<ThroneScoreSpeedDefintion> defs = GetScoreSpeedDefine(_matchPos);
                // The first band whose minRank..maxRank contains _rank is used, and a null list
                // from GetScoreSpeedDefine means no projection.
                ThroneScoreSpeedDefintion def = defs != null ? defs.Find(p => p.minRank <= _rank && p.maxRank >= _rank) : null;
                if (def != null)
                {
                    float rate = 1f;
                    // Once the day index runs past the table, the last rate is reused; for
                    // example, with 3 rates on day 5, index 2 is used.
                    if (def.scoreDayRate.Length > diffDays)
                    {
                        rate = def.scoreDayRate[diffDays];
                    }
                    else
                    {
                        rate = def.scoreDayRate[def.scoreDayRate.Length - 1];
                    }
                    return score + (long)System.Math.Floor(timeDiffMin * def.scoreSpeed * rate);
                }
            }
            return score;
        }
        /// <summary>
        /// 通过位置获取对应的定义
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override List<ThroneScoreSpeedDefintion> GetScoreSpeedDefine(uint pos)
        {
            // The main definition is matched on its type field against the position, and its
            // sub-definitions are the rank bands.
            ThroneScoreDefintion def = ThreeThroneDefined.GetInstance().scoreSpeedMainDefList.Find(p => p.type == pos);
            if (def != null)
            {
                return def.subDefs;
            }
            Debug.LogError("没有找到定义Score" + pos);
            return null;
        }
        public override string GetThroneName(uint pos) {
            // Positions 1 to 3 map to their names, and any other value falls back to the first
            // name.
            switch (pos)
            {
                case 1:
                    return LangDefined.GetText("玉清");
                case 2:
                    return LangDefined.GetText("上清");
                case 3:
                    return LangDefined.GetText("太清");
                default:
                    return LangDefined.GetText("玉清");
            }
        }
        public override ThroneRobotDefintion GetRobotInfo(uint throneType, uint roleId)
        {
            // TaiQing looks up single robots with type 0 by id, while the other positions look up
            // team robots by id. A miss falls back to the rank-1 robot.
            if (throneType == ThroneNewManager.TaiQing)
            {
                ThroneRobotDefintion robotInfo = ThreeThroneDefined.GetInstance().throneRobots.Find(p => p.id == roleId && p.type == 0); //查找机器人数据
                if (robotInfo == null)
                {
                    Debug.Log("没有找到机器人 throneType:" + throneType + " id:" + roleId);
                    return GetRobotByRank(throneType, 1);
                }
                return robotInfo;
            }
            else
            {
                ThroneRobotDefintion robotInfo = ThreeThroneDefined.GetInstance().throneTeamsRobots.Find(p => p.id == roleId); //查找机器人数据
                if (robotInfo == null)
                {
                    Debug.Log("没有找到机器人2 throneType:" + throneType + " id:" + roleId);
                    return GetRobotByRank(throneType, 1);
                }
                return robotInfo;
            }
        }
        public override ThroneRobotDefintion GetRobotByRank(uint throneType, uint rank)
        {
            // For TaiQing the rank is matched against robotRank, but for the other positions it is
            // compared with the robot id. On a miss, the first entry of the list is returned, so
            // that list must not be empty.
            if (throneType == ThroneNewManager.TaiQing)
            {
                ThroneRobotDefintion robotInfo = ThreeThroneDefined.GetInstance().throneRobots.Find(p => p.robotRank == rank && p.type == 0); //查找机器人数据
                if (robotInfo == null)
                {
                    Debug.LogWarning("没有找到机器人 throneType:" + throneType + " rank:" + rank);
                    robotInfo = ThreeThroneDefined.GetInstance().throneRobots[0];
                }
                return robotInfo;
            }
            else
            {
                ThroneRobotDefintion robotInfo = ThreeThroneDefined.GetInstance().throneTeamsRobots.Find(p => p.id == rank); //查找机器人数据
                if (robotInfo == null)
                {
                    robotInfo = ThreeThroneDefined.GetInstance().throneTeamsRobots[0];
                    Debug.LogWarning("没有找到机器人2 throneType:" + throneType + " rank:" + rank);
                }
                return robotInfo;
            }
        }
        /// <summary>
        /// 界面显示几个阵型
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public override int ShowFormationCount(uint pos) {
            // TaiQing shows one formation and every other position shows three, which matches the
            // single TaiQing fight-way value.
            if (pos == ThroneNewManager.TaiQing)
            {
                return 1;
            }
            return 3;
        }
        /// <summary>
        /// 获取当前战斗默认阵型的切换方式
        /// </summary>
        /// <returns></returns>
        public override int GetVcrFightWay() {
            return FightWayType_A_YuQin[0];
        }
        /// <summary>
        /// 检测是否空行
        /// </summary>
        /// <returns>true 不存在空行 false 存在空行</returns>
        protected bool CheckEmptyRow() {
            //三人战斗必须都要3个阵型
            if (dataTemp.Count < 3)
            {
                return false;
            }
            // Each staged formation must contain at least one uid that resolves to a known hero.
            // For example, if the second of three formations holds only unknown uids, the result
            // is false.
            for (int n = 0; n < dataTemp.Count; n++)
            {
                var formation = dataTemp[n];
                bool isHave = false;
                foreach (FightPositionInfo info in formation.list)
                {
                    HeroInfo hero = HeroManager.GetInfoByUid(info.uid);
                    if (hero != null)
                    {
                        isHave = true;
                        break;
                    }
                }
                if (!isHave)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 部分玩法如 三人战分夺秒的结果存在的阵型数量和实际播放战斗 可能存在差异 需要通过Pos判断重写
        /// </summary>
        /// <param name="Pos"></param>
        /// <param name="info"></param>
        protected void SetFightWayType(uint Pos, SceneFightInfo info)
        {
            // YuQing and ShangQing also set annulus, while TaiQing leaves the existing annulus
            // untouched.
            if (Pos == ThroneNewManager.YuQing)
            {
                info.annulus = 5;
                info.fightWayType = FightWayType_A_YuQin[0];
            }
            else if (Pos == ThroneNewManager.ShangQing)
            {
                info.annulus = 3;
                info.fightWayType = FightWayType_B_ShangQin[0];
            }
            else if (Pos == ThroneNewManager.TaiQing)
            {
                info.fightWayType = FightWayType_C_TaiQin;
            }
            // For an unknown position, info.fightWayType keeps its previous value and is still
            // copied into resultTemp as a byte.
            resultTemp.sceneType = (byte)info.fightWayType;
        }
        
        /// <summary>
        /// 解析初始化消息
        /// </summary>
        /// <param name="result"></param>
        protected void ThreePaseInitProto(SpRpcResult result) { 
            // If the reply has no Score, the previously held score is kept.
            if (result.Data["Score"] != null)
            {
                score = result.Data["Score"].AsLong();
            }
        }
        //争分夺秒使用！
        protected void ParseFormationToServer(int[] fightWayTypes, List<FightSettingInfo> _formations, SpObject sendData)
        {
            // Index n pairs fightWayTypes[n] with dataTemp[n] and with slot n of sendData.
            for (int n = 0; n < fightWayTypes.Length; n++)
            {
                int type = fightWayTypes[n];
                FightSettingInfo setting = FightManager.formationHandler.GetFormation(type);
                // When no formation exists for the type, a new setting is created and appended to
                // _formations, so the caller's list grows.
                if (setting == null)
                {
                    setting = new FightSettingInfo();
                    setting.fightWayType = type;
                    _formations.Add(setting);
                }
                //先要保存远征部队职业和职业人数
                ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "SetHeroRemoveTrem", new object[] { setting.list, fightWayTypes[n] });

                // The list is cleared only after SetHeroRemoveTrem has received the old members
                // and before SetHeroAddTeam sees the new ones. Clearing earlier would hand the
                // remove pass an empty list.
                setting.list.Clear();
                setting.petList.Clear();

                // The entries are the same FightPositionInfo objects held by dataTemp, added into
                // the cleared lists.
                setting.list.AddRange(dataTemp[n].list);
                setting.petList.AddRange(dataTemp[n].petList);
                //添加远征军职业人数
                ClassPrivateTool.CallPrivateMethod(FightManager.formationHandler, "SetHeroAddTeam", new object[] { setting.list, fightWayTypes[n] });

                SpObject heroArray = new SpObject();
                for (int i = 0; i < setting.list.Count; i++)
                {
                    FightPositionInfo item = setting.list[i];
                    //要先过滤一下存在的uid
                    if (item != null && HeroManager.GetInfoByUid(item.uid) != null)
                    {
                        // Entries whose uid does not resolve to a hero are skipped, and the insert
                        // position is the index in setting.list rather than a running count of
                        // written heroes.
                        heroArray.Insert(i, (SpObject)new SpTable(new object[6]
                        {
                    "CellIndex"                         ,item.cellIndex,
                    "UnitId"                            ,item.unitId,
                    "Uid"                               ,item.uid
                        }));
                    }
                }
                //添加宠物判断
                SpObject petArray = new SpObject();
                for (int i = 0; i < setting.petList.Count; i++)
                {
                    FightPositionInfo infoPet = setting.petList[i];
                    if (infoPet != null)
                    {
                        PetNewInfo infoSmall = PetNewManager.GetPetInfoByUid(infoPet.uid);
                        // The loop stops at the first pet that is unknown or has a non-zero
                        // mainPetId, so no pets after it are written.
                        if (infoSmall == null || infoSmall.mainPetId != 0) break;
                        // Every pet is written with the same CellIndex, Pet_Range_1, instead of
                        // its own cell.
                        petArray.Insert(i, new SpTable(new object[6]
                        {
                        "CellIndex", (byte)SsteamID.ItemType.Pet_Range_1,
                        "Id", infoPet.unitId,
                        "Uid", infoPet.uid
                        }));
                    }
                }

                // Each entry sent to the server bundles the hero array, the pet array and the
                // formation type.
                var data = new SpTable(
                    "HeroList",heroArray,
                    "PetList",petArray,
                    "Type", setting.fightWayType
                );

                sendData.Insert(n, data);
            }
        }
    }
    /// <summary>
    /// These are plain int constants, so they compare directly with int refresh-type values.
    /// </summary>
    public class ThroneMatchRefreshType
    {
        public const int Fisrt = 0;
        public const int Hand = 1;
        public const int Auto = 2;

    }
}
