/*
 * Holds the local player's state in the immortal array event: entry status, personal and camp
 * scores, own camp and area, usable mirrors and support data. Area maps and camp totals are kept
 * in two sets, one for the normal array type and one for the other type.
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
    public class ImmortalArrayData
    {
        public DateTime endTime;//进入的活动的结束时间
        public int joinState;//FightArrayActivityEnterStatus 结束状态
        public int joinStateTemp;//结束的临时状态
        public int AreasNum;
        public int AreasNum2;
        public int bossId;
        public int bossId2;
        public long score;//个人积分
        public long dayScore;//日积分
        public int camp;//自己所在阵营
        public uint areaId;


        public long score1; //正义阵营总积分
        public long score2; //暗黑阵营总积分

        public bool close;

        /// <summary>
        /// 可用镜像
        /// </summary>
        public uint[] mirror;
        public List<FightMirrorInfo> mirrorData = new List<FightMirrorInfo>();
        public ImmortalArraySupportInfo supportInfo;
        public List<ImmortalArraySupportLog> supportLogs;
        /// <summary>
        /// Linear scan that returns the first mirror entry with this id, or null when none matches.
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

        /// <summary>
        /// 区域数据
        /// </summary>
        public Dictionary<uint, ImmortalArrayAreaData> areas = new Dictionary<uint, ImmortalArrayAreaData>();
        /// <summary>
        /// 区域数据2
        /// </summary>
        public Dictionary<uint, ImmortalArrayAreaData> areas2 = new Dictionary<uint, ImmortalArrayAreaData>();
        /// <summary>
        /// The normal type returns areas, and any other type value, including an unknown one,
        /// returns areas2; the live dictionary is returned, not a copy.
        /// </summary>
        public Dictionary<uint, ImmortalArrayAreaData> GetAreas(int type)
        {
            Dictionary<uint, ImmortalArrayAreaData> result;
            if (type == (int)ImmortalArrayCampType.Normal)
            {
                result = areas;
            }
            else
            {
                result = areas2;
            }
            return result;
        }
        /// <summary>
        /// Four totals, one for each combination of array type and camp, are created up front so
        /// they are not null unless reassigned.
        /// </summary>
        public ImmortalArrayCampAllMemberData type1Camp1MemberData = new ImmortalArrayCampAllMemberData();
        public ImmortalArrayCampAllMemberData type1Camp2MemberData = new ImmortalArrayCampAllMemberData();
        public ImmortalArrayCampAllMemberData type2Camp1MemberData = new ImmortalArrayCampAllMemberData();
        public ImmortalArrayCampAllMemberData type2Camp2MemberData = new ImmortalArrayCampAllMemberData();
    }
}
