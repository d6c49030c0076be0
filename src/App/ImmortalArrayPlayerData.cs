/*
 * Holds one player entry in an area: camp, type, display info, fight power, mirrors and earned
 * score. AreaScore derives the points this player is worth from config values and the camp totals.
 */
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
using Dalnoro.App.TimeDate;

namespace Dalnoro.App
{
    /// <summary>
    /// 玩家,ROU数据
    /// </summary>
    public class ImmortalArrayPlayerData
    {
        public int camp;
        public int type;
        public uint areaId;
        public uint roleId;
        public ImmortalPlayerInfo showPlayer;
        public DateTime cacheTime;
        /// <summary>
        /// 已获得的积分
        /// </summary>
        public long GetScore;
        /// <summary>
        /// Computed on every read as basePoints * fightPower / allPower * allCount * ratio *
        /// correction, evaluated left to right in float and then rounded. Example: basePoints 100,
        /// fightPower 2000, allPower 10000, allCount 50, ratio 1 and correction 1 give
        /// 100*2000/10000*50 = 1000. The result is then clamped to the normal or higher limits for
        /// those two types, when the limit array has at least two values.
        /// </summary>
        public int AreaScore
        {
            get
            {
                // The normal type uses ratio index 0, and every other type uses index 1.
                float ratio = type == (int)ImmortalArrayCampType.Normal ? HotProjectDefined.immortalArray_arrayRatio[0] : HotProjectDefined.immortalArray_arrayRatio[1];
                float correction = HotProjectDefined.immortalArray_arrayPointsCorrection;
                float basePoints = HotProjectDefined.immortalArray_arrayBasePoints;
                ImmortalArrayCampAllMemberData campAllMemberData = ImmortalArrayManager.GetCampAllMemberData(camp, type);

                // A zero power total returns 0 before any clamping, so the configured minimum does
                // not apply and no division by zero happens.
                if (campAllMemberData.allPower == 0)
                {
                    return 0;
                }

                int score = Mathf.RoundToInt(basePoints * fightPower / campAllMemberData.allPower * campAllMemberData.allCount * ratio * correction);
                if (type == (int)ImmortalArrayCampType.Normal)
                {
                    //积分下限
                    var minMax = HotProjectDefined.immortalArray_normalArrayPointsLimit;
                    if (minMax != null && minMax.Length >= 2)
                    {
                        score = Mathf.Clamp(score, (int)minMax[0], (int)minMax[1]);
                    }
                }
                if (type == (int)ImmortalArrayCampType.Hight)
                {
                    //积分下限
                    var minMax = HotProjectDefined.immortalArray_higherArrayPointsLimit;
                    if (minMax != null && minMax.Length >= 2)
                    {
                        score = Mathf.Clamp(score, (int)minMax[0], (int)minMax[1]);
                    }
                }

                return score;
            }
        }
        public long fightPower;

        /// <summary>
        /// 是否被讨伐
        /// </summary>
        public bool IsDie
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public uint[] mirrorId;

        /// <summary>
        /// Linear scan that returns the first mirror entry with this id, or null.
        /// </summary>
        public FightMirrorInfo GetMirrorData(uint mirrorId)
        {
            for (int i = 0; i < mirrorData.Count; i++)
            {
                var data = mirrorData[i];
                if (data.mirrorId == mirrorId)
                {
                    return data;
                }
            }
            return null;
        }
        public List<FightMirrorInfo> mirrorData = new List<FightMirrorInfo>();
    }
}
