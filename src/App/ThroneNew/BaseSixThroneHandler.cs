/*
 * Supplies position-specific throne data on top of BaseThroneNewHandler: names, a fight-power
 * gate, live scores, score-rate tables, robot lookups and challenge text. Positions are 1-based,
 * so score and fightPowerLimit are read at pos-1. SixPaseInitProto loads score from a server
 * reply. GetScore then adds time-based growth for the matched position, using rate tables that
 * GetScoreSpeedDefine finds in ThreeThroneDefined. Robot lookups fall back to the rank-1 robot of
 * the same type, then to the first configured robot.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Fight;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.ThroneNew
{
    public class BaseSixThroneHandler : BaseThroneNewHandler
    {

        public int[] fightWayTypes;

        public UInt32[] score; //卅界分数
        public UInt32[] fightPowerLimit;//挑战战力限制

        /// <summary>
        /// Static, so callers without a handler instance can build the name; the type is cast to
        /// byte for UnitCamp.GetName.
        /// </summary>
        public static string GetThroneNameStatic(int type)
        {
            return string.Format(LangDefined.GetText("{0}界王座"), UnitCamp.GetName((byte)type));
        }
        //获取王座名称
        public override string GetThroneName(uint pos)
        {
            return string.Format(LangDefined.GetText("{0}界"), UnitCamp.GetName((byte)pos));
        }

        /// <summary>
        /// Returns true when the player's power is below the position's limit. Power is the higher
        /// of formation 54's power and HotFormationHandler.strongestPower; e.g. 8000 and 10000
        /// against a limit of 9000 gives 10000, so the result is false.
        /// </summary>
        public override bool GetPowerLimit(int pos)
        {
            int fightPower = FightManager.formationHandler.GetFightPower(54);
            if (fightPower <= HotFormationHandler.strongestPower)
                fightPower = HotFormationHandler.strongestPower;
            if(fightPower < fightPowerLimit[pos-1])
                return true;

            return false;
        }

        /// <summary>
        /// Reads only the first entry, so fightWayTypes must be non-empty.
        /// </summary>
        public override int GetVcrFightWay()
        {
            return fightWayTypes[0];
        }

        //获取分数
        public override Int64 GetScore(int pos)
        {
            // Whole minutes elapsed since _initTime; growth is linear in this count.
            double _sceondSecond = Math.Floor((TimeManager.GetServerLocalDateTime() - _initTime).TotalMinutes);
            // Day index into scoreDayRate, counted as whole days from _fightStartTime to
            // _initTime, so the first day is index 0.
            int _totalDay = (int)Math.Floor(((_initTime - _fightStartTime).TotalDays)) + 1 - 1;
            // Growth applies only to the position the player is matched to, outside rest time, in
            // state 3 and with a nonzero rank; every other case returns the stored score. The rate
            // row is the one whose minRank..maxRank range contains _rank.
            if (_matchPos != 0 && pos == _matchPos && !IsRestTime() && GetState() == 3 && _rank != 0)
            {
                ThroneScoreSpeedDefintion _scoreSpeedDefintion = GetScoreSpeedDefine(_matchPos)?.Find((p) => { return p.minRank <= _rank && p.maxRank >= _rank; });

                if (_scoreSpeedDefintion == null)
                    return score[pos-1];

                float _scoreScale = 1.0f;

                // Past the end of scoreDayRate the last rate keeps applying; e.g. with three
                // rates, day 5 uses the third.
                if (_scoreSpeedDefintion.scoreDayRate.Length > _totalDay)
                {
                    _scoreScale = _scoreSpeedDefintion.scoreDayRate[_totalDay];
                }
                else
                {
                    _scoreScale = _scoreSpeedDefintion.scoreDayRate[_scoreSpeedDefintion.scoreDayRate.Length - 1];
                }


                // Example: stored 1000, 90 minutes, scoreSpeed 2 and scale 1.5 give 1000 +
                // floor(270) = 1270.
                return score[pos-1] + (Int64)Math.Floor(_sceondSecond * _scoreSpeedDefintion.scoreSpeed * _scoreScale);
            }
            return score[pos-1];
        }

        /// <summary>
        /// 获取积分设置定义
        /// </summary>
        /// <returns></returns>
        public override List<ThroneScoreSpeedDefintion> GetScoreSpeedDefine(uint pos)
        {
            // Score tables are keyed by type = pos + 3, so position 1 reads type 4. Returns null
            // after logging when none matches; GetScore then keeps the stored score.
            ThroneScoreDefintion _main =  ThreeThroneDefined.GetInstance().scoreSpeedMainDefList.Find((p) => { return p.type == pos + 3; });
            if (_main != null)
            {
                return _main.subDefs;
            }

            UnityEngine.Debug.LogError("没有找到定义Score" + pos);

            return null;
        }

        /// <summary>
        /// A missing Score field yields six zeros, one per position, so GetScore can index pos-1
        /// for positions 1 to 6.
        /// </summary>
        protected void SixPaseInitProto(SpRpcResult result)
        {
            //分数
            if (result.Data["Score"] != null)
            {
                score = result.Data["Score"].ToUintArray();
            }
            else
            {
                score = new uint[6];
                for (int i = 0; i < score.Length; i++)
                {
                    score[i] = 0;
                }
            }
        }
        //获取robot信息
        public override ThroneRobotDefintion GetRobotInfo(uint throneType, uint roleId)
        {
            // An unknown robot id falls back to the rank-1 robot of the same throne type rather
            // than returning null.
            ThroneRobotDefintion robotDefintion = ThreeThroneDefined.GetInstance().throneRobots.Find((p) => { return p.id == roleId && p.type == throneType; });
            if (robotDefintion == null)
            {
                UnityEngine.Debug.Log("没有找到机器人 throneType:" + throneType + " id:" + roleId);
                return GetRobotByRank(throneType, 1);
            }
            return robotDefintion;

        }
        //根据排名获取机器人角色信息
        public override ThroneRobotDefintion GetRobotByRank(uint throneType, uint rank)
        {
            // If no robot has this rank and type, the first entry of the whole robot list is used,
            // whatever its type.
            ThroneRobotDefintion robot = ThreeThroneDefined.GetInstance().throneRobots.Find((p) => { return p.robotRank == rank && p.type == throneType; });
            if (robot == null)
            {
                UnityEngine.Debug.LogWarning("没有找到机器人 throneType:" + throneType + " rank:" + rank);

                robot = ThreeThroneDefined.GetInstance().throneRobots[0];
            }
            return robot;
        }
        //返回称举战报描述
        public override string GetFightDes(int pos)
        {
            // Uses the same 1-based position as GetPowerLimit, so the text shows the limit that
            // check compares against.
            return string.Format(LangDefined.GetText("最强队伍战力{0}可挑战"), fightPowerLimit[pos-1]);
        }
        //3v3 返回报评分奖励信息
        public virtual List<ThreeThroneRankAwardDefintion> GetRankAward(int pos)
        {
            return null;
        }
    }
}
