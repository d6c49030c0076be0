/*
 * Models a single guild red packet and the user records built from server data. CreateFromProto
 * reads optional fields, decodes the JSON list of claimers and works out whether the current role
 * has already claimed. The definition is looked up lazily by id and drives whether the packet is
 * used up and what text it shows. SetGot applies claim pushes without counting the same user
 * twice.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Qingame.Sproto;
using Dalnoro.App.User;

namespace Dalnoro.App.Guild
{
    public class GuildRedPackeInfo
    {
        /// <summary>
        /// Ids of users who claimed, decoded from the JSON "GotUsers" array; isGotOver compares its
        /// count with the definition's number.
        /// </summary>
        private List<uint> _gotIds = new List<uint>();
        public List<GuildRedPackeUserInfo> userInfos = new List<GuildRedPackeUserInfo>();
        public uint uid;
        public uint id;
        public bool isGot;
        public int getNum;
        public GuildRedPackeUserInfo userInfo;
        public DateTime endTime;
        private GuildRedPackeDefinition _def;

        /// <summary>
        /// 0 until TimeoutInvoke in the handler first sees this packet expired, which sets 1.
        /// </summary>
        public int state;
        /// <summary>
        /// A packet with no definition counts as used up.
        /// </summary>
        public bool isGotOver => def == null || _gotIds.Count >= def.number;

        /// <summary>
        /// A missing "Time" leaves endTime at DateTime's default value, so such a packet counts as
        /// expired at once.
        /// </summary>
        public bool isExpire => endTime <= TimeManager.GetServerLocalDateTime();
        private string _param;
        /// <summary>
        /// With a definition, a HeroRankUp packet formats def.des with the unit name parsed from
        /// the param, while a Buy packet shows the param as is. In other cases, or with an empty
        /// param or unit id 0, it falls back to def.des; with no definition it returns null.
        /// </summary>
        public string des
        {
            get
            {
                if (def != null)
                {
                    if (!string.IsNullOrEmpty(_param))
                    {
                        if (def.type == GuildRedPackeType.HeroRankUp)
                        {
                            uint unitId = _param.ToUInt32();
                            if (unitId != 0)
                            {
                                return string.Format(def.des, UnitDefined.GetInstance().GetUnitName(unitId));
                            }
                        }
                        else if (def.type == GuildRedPackeType.Buy)
                        {
                            return _param;
                        }
                    }
                    return def.des;
                }

                return null;
            }
        }

        /// <summary>
        /// Cached after the first successful lookup; when GetDef returns null, the lookup repeats
        /// on each access.
        /// </summary>
        public GuildRedPackeDefinition def
        {
            get
            {
                if (_def == null)
                {
                    _def = GuildRedPackeDefined.GetInstance().GetDef(id);
                }

                return _def;
            }
        }

        public static GuildRedPackeInfo CreateFromProto(Qingame.Sproto.SpObject spObject)
        {
            GuildRedPackeInfo info = new GuildRedPackeInfo();
            if (spObject["Uid"] != null)
            {
                info.uid = spObject["Uid"].AsUint();
            }

            if (spObject["Id"] != null)
            {
                info.id = spObject["Id"].AsUint();
            }

            if (spObject["GotNum"] != null)
            {
                info.getNum = spObject["GotNum"].AsInt();
            }

            if (spObject["Time"] != null)
            {
                info.endTime = TimeUtil.ToServerLocalDateTime(spObject["Time"].AsLong());
            }

            if (spObject["Param"] != null)
            {
                info._param = spObject["Param"].AsString();
            }

            if (spObject["GotUsers"] != null)
            {
                var gotUsers = JsonUtil.jsonDecode(spObject["GotUsers"].AsString()) as ArrayList;
                if (gotUsers != null)
                {
                    for (int i = 0; i < gotUsers.Count; i++)
                    {
                        info._gotIds.Add(Convert.ToUInt32(gotUsers[i]));
                    }
                }
            }

            // isGot depends on the current roleId at parse time, so a role switch needs a new
            // parse.
            info.isGot = info._gotIds.Contains(UserManager.roleId);
            // The sender's name and head fields come from the same object as the packet fields.
            info.userInfo = GuildRedPackeUserInfo.CreateFromProto(spObject);
            return info;
        }

        /// <summary>
        /// A repeated id neither grows _gotIds nor raises getNum, but isGot is still set whenever
        /// the id is the current role's.
        /// </summary>
        public void SetGot(uint id)
        {
            if (!_gotIds.Contains(id))
            {
                _gotIds.Add(id);
                getNum++;
            }

            if (id == UserManager.roleId)
            {
                isGot = true;
            }
        }
    }

    /// <summary>
    /// One user row, either a claimer from the info reply or a packet's sender. A head or border id
    /// of 0 falls back to the project default, and a missing head path becomes an empty string.
    /// </summary>
    public class GuildRedPackeUserInfo
    {
        public string name;
        public uint userId;
        public uint headId;
        public uint headBorderId;
        public string headPath;
        public uint num;

        public static GuildRedPackeUserInfo CreateFromProto(Qingame.Sproto.SpObject spObject)
        {
            GuildRedPackeUserInfo info = new GuildRedPackeUserInfo();
            if (spObject["UserId"] != null)
            {
                info.userId = spObject["UserId"].AsUint();
            }

            if (spObject["Nickname"] != null)
            {
                info.name = spObject["Nickname"].AsString();
            }

            if (spObject["HeadImgId"] != null)
            {
                info.headId = spObject["HeadImgId"].AsUint();
            }

            if (info.headId == 0)
            {
                info.headId = ProjectDefined.GetInstance().headImgId;
            }

            if (spObject["HeadBorder"] != null)
            {
                info.headBorderId = spObject["HeadBorder"].AsUint();
            }

            if (info.headBorderId == 0)
            {
                info.headBorderId = ProjectDefined.GetInstance().headBorderId;
            }

            info.headPath = spObject["HeadPath"] != null ? spObject["HeadPath"].AsString() : string.Empty;
            if (spObject["Num"] != null)
            {
                info.num = spObject["Num"].AsUint();
            }

            return info;
        }
    }
}
