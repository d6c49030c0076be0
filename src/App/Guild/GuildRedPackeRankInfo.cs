/*
 * Holds one row of the red-packet sender ranking and the per-group counters for a packet type. The
 * ranking row is parsed from server data, with project defaults filling in a zero head image or
 * border. The counter class keeps integers per group byte, which can either be overwritten or
 * added to.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Qingame.Sproto;
using Dalnoro.App.User;

namespace Dalnoro.App.Guild
{
    //"UserId" : C Int 发红包玩家ID
    //"Level" : C Int 发红包玩家等级
    //"HeadImgId" : C Int 玩家头像
    //"HeadBorder" : C Int 玩家头像挂件
    //"ServerId" : C Int 所在公会玩家所在区服
    //"RedNum" : C Int 抢的红包数量
    public class GuildRedPackeRankInfo
    {
        public uint rank;
        public uint userId;
        public uint level;
        public string name;
        public uint headImgId;
        public uint headBorder;
        public string headPath;
        public uint serverId;
        public uint redNum;

        /// <summary>
        /// Every field is optional; the rank field is not read here and stays 0.
        /// </summary>
        public static GuildRedPackeRankInfo CreateFromProto(Qingame.Sproto.SpObject spObject)
        {
            GuildRedPackeRankInfo info = new GuildRedPackeRankInfo();
            if (spObject["UserId"] != null)
            {
                info.userId = spObject["UserId"].AsUint();
            }

            if (spObject["Level"] != null)
            {
                info.level = spObject["Level"].AsUint();
            }

            if (spObject["HeadImgId"] != null)
            {
                info.headImgId = spObject["HeadImgId"].AsUint();
            }

            // A zero or missing head image or border is replaced by the project-wide default
            // before the row is shown.
            if (info.headImgId == 0)
            {
                info.headImgId = ProjectDefined.GetInstance().headImgId;
            }

            if (spObject["HeadBorder"] != null)
            {
                info.headBorder = spObject["HeadBorder"].AsUint();
            }

            if (info.headBorder == 0)
            {
                info.headBorder = ProjectDefined.GetInstance().headBorderId;
            }

            if (spObject["ServerId"] != null)
            {
                info.serverId = spObject["ServerId"].AsUint();
            }

            if (spObject["RedNum"] != null)
            {
                info.redNum = spObject["RedNum"].AsUint();
            }

            if (spObject["Nickname"] != null)
            {
                info.name = spObject["Nickname"].AsString();
            }

            info.headPath = spObject["HeadPath"] != null ? spObject["HeadPath"].AsString() : string.Empty;
            return info;
        }
    }

    /// <summary>
    /// One instance per packet type inside the handler's typeDict, mapping a group byte to a count.
    /// </summary>
    public class GuildRedPackeTimesInfo
    {
        public Dictionary<byte, int> timesDict = new Dictionary<byte, int>();

        /// <summary>
        /// Overwrites the count; the handler uses it when loading the full list reply.
        /// </summary>
        public void SetTimes(byte group, int times)
        {
            timesDict[group] = times;
        }

        /// <summary>
        /// Adds to an existing count or starts the group at the given value; for example,
        /// AddTimes(3, 1) on an empty dictionary stores 1, and a second call makes it 2.
        /// </summary>
        public void AddTimes(byte group, int times)
        {
            if (timesDict.ContainsKey(group))
            {
                timesDict[group] += times;
            }
            else
            {
                timesDict[group] = times;
            }
        }
    }
}
