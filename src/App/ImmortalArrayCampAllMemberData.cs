/*
 * Aggregate figures for one camp of one array type: member count, eliminated count, summed power
 * and a fight log. ImmortalArrayPlayerData.AreaScore divides by allPower and multiplies by
 * allCount.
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
using Dalnoro.App.TimeDate;

namespace Dalnoro.App
{
    public class ImmortalArrayCampAllMemberData
    {
        public DateTime _cacheTime;
        /// <summary>
        /// 区内该阵营总人数
        /// </summary>
        public int allCount;
        /// <summary>
        /// 区内该阵营积分已被消灭的人数
        /// </summary>
        public int dieCount;
        /// <summary>
        /// 战力加和
        /// </summary>
        public int allPower;
        public List<ImmortalArrayFightLog> fightLog = new List<ImmortalArrayFightLog>();
    }
}
