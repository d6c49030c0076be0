/*
 * Client-side records for the mine feature: who owns the player, which players the player holds,
 * fight targets, rescue targets, history entries and rank rows. Records are filled from server ids
 * and then completed by AddUserInfo (player lookups) or AddRobotInfo (robot definitions keyed by
 * the same id). Output lists are built lazily through TaiXuMirageMineManager from the base output
 * config plus a fight-power bonus. A fight target becomes a held slave through ToSlaveInfo, which
 * stamps the current server time.
 */
using System;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.Rank;
using Dalnoro.App.Utils;
using Dalnoro.App.Util;
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.TaixuMirage
{
    /// <summary>
    /// The owner holding this player; a userId of 0 means no owner, which is the state Clear
    /// restores.
    /// </summary>
    public class TaixuMirageMineSlaveOwnerInfo
    {
        public uint userId;
        public string nickname;
        public uint headImgId;
        public uint headBorder;
        public double reduceIncomePct;
        public int sendHelpTimes;
        public DateTime slaveTime;

        public bool IsSlave
        {
            get { return userId != 0; }
        }

        //是否能逃脱
        public bool IsFreedom
        {
            // True once the configured seconds have passed since slaveTime; for slaveTime 10:00
            // and a duration of 3600 it turns true at 11:00 server time. After Clear, slaveTime is
            // DateTime.MinValue, so with a non-negative duration this reads true.
            get { return slaveTime.AddSeconds(Dalnoro.Hotfix.HotProjectDefined.taixuMineSlaveTime) <= TimeManager.GetServerLocalDateTime(); }
        }

        public void Clear()
        {
            userId = 0;
            nickname = string.Empty;
            headImgId = 0;
            headBorder = 0;
            reduceIncomePct = 0;
            sendHelpTimes = 0;
            slaveTime = DateTime.MinValue;
        }

        /// <summary>
        /// Only id, name, head and border are written; any other fields on a passed-in info keep
        /// their values.
        /// </summary>
        public UserInfo ToUserInfo(UserInfo info = null)
        {
            if(info == null)
            {
                info = new UserInfo();
            }
            info.userId = userId;
            info.nickName = nickname;
            info.headBorderId = headBorder;
            info.headId = headImgId;
            return info;
        }

        /// <summary>
        /// Ignores a user whose id differs, so one lookup result can be offered to several records
        /// without cross-filling.
        /// </summary>
        public void AddUserInfo(UserInfo user)
        {
            if (user != null && user.userId == userId)
            {
                headImgId = user.headId;
                headBorder = user.headBorderId;
                nickname = user.nickName;
            }
        }
    }


    //Slave入侵者，冒险者，矿石这边
    public class TaiXuMirageMineSlaveInfo
    {
        public uint userId;
        public uint modelId;
        public string nickname;
        public int pos;
        public double getPct;
        public int fightPower;
        public DateTime slaveTime;
        public DateTime lastOutputTime;
        public bool isNew;

        /// <summary>
        /// Filled on first read of OutputList and never reset afterwards.
        /// </summary>
        private List<TaixuMineOutputInfo> outputList;

        public bool IsFreedom
        {
            get { return slaveTime.AddSeconds(Dalnoro.Hotfix.HotProjectDefined.taixuMineSlaveTime) <= TimeManager.GetServerLocalDateTime(); }
        }

        /// <summary>
        /// Built once from fightPower and getPct; changes to either after the first read do not
        /// change the list.
        /// </summary>
        public List<TaixuMineOutputInfo> OutputList
        {
            get
            {
                if(outputList == null)
                {
                    outputList = new List<TaixuMineOutputInfo>();
                    double addPct = TaiXuMirageMineManager.CalculateAddPct(fightPower);
                    TaiXuMirageMineManager.CalculateOutputListSpeed(TaiXuMirageMineManager.BaseOutputInfosCfg, outputList, addPct, 0, 0, getPct);
                }
                return outputList;
            }
        }

        /// <summary>
        /// A missing or non-numeric ShowSkinId leaves str null or invalid, and TryParse then sets
        /// modelId to 0.
        /// </summary>
        public void AddUserInfo(UserInfo user)
        {
            if(user != null && user.userId == userId)
            {
                string str;
                user.passHotData.TryGetValue("ShowSkinId", out str);
                uint.TryParse(str, out modelId);
                nickname = user.nickName;
            }
        }

        /// <summary>
        /// Treats userId as a robot definition id; fields stay unchanged when no definition exists.
        /// </summary>
        public void AddRobotInfo()
        {
            if (userId != 0)
            {
                MineRobotDefinition robot = MineRobotDefined.GetInstance().GetDef(userId);
                if (robot != null)
                {
                    modelId = robot.skinId;
                    nickname = robot.name;
                    fightPower = (int)robot.fight;
                }
            }
        }
    }

    public class TaixuMineOutputInfo
    {
        public uint id;
        public string itemName;
        public double count;

        public int storagMax;
        public string StorageStr
        {
            // Truncates toward zero and clamps negatives, so a count of 12.7 shows 12 and -3 shows
            // 0.
            get { return TextUtil.ShowGetNum( System.Math.Max(0, (long)count) ); }
        }

        public string CountPerHour
        {
            // Multiplies by 60 and floors, so a count of 0.5 shows 30 and 0.0166 shows 0.
            get { return TextUtil.ShowGetNum((long)Math.Max(0, Math.Floor(count * 60))); }
        }

    }

    public class TaiXuMirageMineSlaveFightInfo
    {
        public uint userId;
        public uint modelId;
        public string nickname;
        public uint headImgId;
        public uint headBorder;
        public int fightPower;
        public List<TaixuMineOutputInfo> outputList;

        /// <summary>
        /// Recomputed on each read from the default fight power against this record's fightPower,
        /// not stored.
        /// </summary>
        public double getPct{
            get{
                return TaiXuMirageMineManager.CalculateReducePct(TaiXuMirageMineManager.GetDefFightPower(), fightPower);
            }
        }
            
        /// <summary>
        /// Passes 1 as the share where the held-slave list passes its stored getPct.
        /// </summary>
        public List<TaixuMineOutputInfo> OutputList
        {
            get
            {
                if (outputList == null)
                {
                    outputList = new List<TaixuMineOutputInfo>();
                    double addPct = TaiXuMirageMineManager.CalculateAddPct(fightPower);
                    TaiXuMirageMineManager.CalculateOutputListSpeed(TaiXuMirageMineManager.BaseOutputInfosCfg, outputList, addPct, 0, 0, 1);
                }
                return outputList;
            }
        }

        public UserInfo ToUserInfo(UserInfo info)
        {
            if (info == null)
            {
                info = new UserInfo();
            }
            info.userId = userId;
            info.nickName = nickname;
            info.headBorderId = headBorder;
            info.headId = headImgId;
            return info;
        }

        public void AddUserInfo(UserInfo user)
        {
            if (user != null && user.userId == userId)
            {
                string str;
                user.passHotData.TryGetValue("ShowSkinId", out str);
                uint.TryParse(str, out modelId);

                headImgId = user.headId;
                headBorder = user.headBorderId;
                nickname = user.nickName;
            }
        }

        /// <summary>
        /// getPct is evaluated once here and frozen into the new record; slaveTime and
        /// lastOutputTime are both set to now, so IsFreedom on the result starts false for a
        /// positive duration.
        /// </summary>
        public TaiXuMirageMineSlaveInfo ToSlaveInfo(int pos)
        {
            return new TaiXuMirageMineSlaveInfo
            {
                isNew = true,
                userId = userId,
                modelId = modelId,
                nickname = nickname,
                fightPower = fightPower,
                getPct = getPct,
                pos = pos,
                slaveTime = TimeManager.GetServerLocalDateTime(),
                lastOutputTime= TimeManager.GetServerLocalDateTime(),
            };
        }

        /// <summary>
        /// Unlike the held-slave version, this also fills head image and border from the robot
        /// definition.
        /// </summary>
        public void AddRobotInfo()
        {
            if (userId != 0)
            {
                MineRobotDefinition robot = MineRobotDefined.GetInstance().GetDef(userId);
                if (robot != null)
                {
                    modelId = robot.skinId;
                    headImgId = robot.headImg;
                    headBorder = robot.headBorder;
                    nickname = robot.name;
                    fightPower = (int)robot.fight;
                }
            }
        }
    }

    //SaveFight救人的.取他的主人
    public class TaiXuMirageMineSaveFightInfo
    {
        public uint userId;
        public uint modelId;
        public string nickname;

        public uint slaveOwnerUserId;
        public uint slaveOwnerHeadImgId;
        public uint slaveOwnerHeadBorder;
        public string slaveOwnerNickname;

        /// <summary>
        /// Builds the info from the owner fields only; the rescued player's own id is not used.
        /// </summary>
        public UserInfo ToSlaveOwnerUserInfo(UserInfo info)
        {
            if (info == null)
            {
                info = new UserInfo();
            }
            info.userId = slaveOwnerUserId;
            info.nickName = slaveOwnerNickname;
            info.headBorderId = slaveOwnerHeadBorder;
            info.headId = slaveOwnerHeadImgId;
            return info;
        }

        public void AddUserInfo(UserInfo user)
        {
            if (user != null && user.userId == userId)
            {
                string str;
                user.passHotData.TryGetValue("ShowSkinId", out str);
                uint.TryParse(str, out modelId);
                nickname = user.nickName;
            }
        }

        public void AddSlaveOwnerUserInfo(UserInfo user)
        {
            if (user != null && user.userId == slaveOwnerUserId)
            {
                slaveOwnerHeadImgId = user.headId;
                slaveOwnerHeadBorder = user.headBorderId;
                slaveOwnerNickname = user.nickName;
            }
        }

        public void AddRobotInfo()
        {
            if (userId != 0)
            {
                MineRobotDefinition robot = MineRobotDefined.GetInstance().GetDef(userId);
                if (robot != null)
                {
                    modelId = robot.skinId;
                    nickname = robot.name;
                }
            }
        }

        /// <summary>
        /// Looks the owner id up as a robot definition, mirroring AddSlaveOwnerUserInfo for
        /// non-player owners.
        /// </summary>
        public void AddSlaveOwnerRobotInfo()
        {
            if (slaveOwnerUserId != 0)
            {
                MineRobotDefinition robot = MineRobotDefined.GetInstance().GetDef(slaveOwnerUserId);
                if (robot != null)
                {
                    slaveOwnerHeadImgId = robot.headImg;
                    slaveOwnerHeadBorder = robot.headBorder;
                    slaveOwnerNickname = robot.name;
                }
            }
        }
    }

    public class TaiXuMirageMineRecordInfo
    {
        public uint vcrId;
        public uint userid;
        public TaiXuMirageMineRecordType type;
        public string nickname;
        public DateTime time;
    }

    public class TaixuMineRankInfo
    {
        public RankInfo rankInfo;
        public List<TaixuMirageMineHeadImgInfo> slaveLst;
        public int totalSlave;
        public int totalSave;
        public int totalEscape;
        /// <summary>
        /// A null rankInfo returns null. Totals come from score, param1 and param2 cast to int, and
        /// str1 is decoded as a JSON array of objects; if it is not an array, slaveLst stays null
        /// rather than empty.
        /// </summary>
        public static TaixuMineRankInfo ParseRankInfo(RankInfo rankInfo)
        {
            TaixuMineRankInfo taixuMineRankInfo = null;
            if (rankInfo != null)
            {
                taixuMineRankInfo = new TaixuMineRankInfo();
                taixuMineRankInfo.rankInfo = rankInfo;

                taixuMineRankInfo.totalSlave = (int)rankInfo.score;
                taixuMineRankInfo.totalSave = (int)rankInfo.param1;
                taixuMineRankInfo.totalEscape = (int)rankInfo.param2;

                var lst = JsonUtil.jsonDecode(rankInfo.str1) as System.Collections.ArrayList;
                if (lst != null)
                {
                    taixuMineRankInfo.slaveLst = new List<TaixuMirageMineHeadImgInfo>();
                    for (int i = 0; i < lst.Count; i++)
                    {
                        // A missing UserId becomes 0 and a missing Name becomes an empty string.
                        var item = lst[i] as System.Collections.Hashtable;
                        taixuMineRankInfo.slaveLst.Add(new TaixuMirageMineHeadImgInfo()
                        {
                            userId = item["UserId"] == null ? 0 : Convert.ToUInt32(item["UserId"]),
                            headBorder = UserUtil.GetHeadBorder(item, "HeadBorder", true),
                            headImgId = UserUtil.GetHeadImgId(item, "HeadImgId", true),
                            nickname = item["Name"] == null ? string.Empty : item["Name"].ToString(),
                        });
                    }
                }
            }
            return taixuMineRankInfo;
        }
    }

    //用于排行的头像
    public class TaixuMirageMineHeadImgInfo
    {
        public uint userId;
        public uint headImgId;
        public uint headBorder;
        public string nickname;
    }
}
