/*
 * Parses one claim-log entry from server data and builds its display text. The text is chosen the
 * same way as a red packet's description, but falls back to an empty string instead of null when
 * the id has no definition.
 */
using System;
using System.Security.Cryptography;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Sproto;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Guild
{
    public class GuildRedPackeLog
    {
        public string name;
        public uint id;
        public uint num;
        public DateTime time;
        private string _param;

        private GuildRedPackeDefinition _def;
        /// <summary>
        /// HeroRankUp formats def.des with the unit name parsed from the param, and Buy returns the
        /// param. Other types, or an empty param or unit id 0, fall back to def.des.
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

                return string.Empty;
            }
        }

        /// <summary>
        /// Lazily resolved from id; a null lookup is retried on every access.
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

        /// <summary>
        /// Missing fields keep their defaults; a missing "Time" leaves time at DateTime's default
        /// value.
        /// </summary>
        public static GuildRedPackeLog CreateFromProto(Qingame.Sproto.SpObject spObject)
        {
            GuildRedPackeLog info = new GuildRedPackeLog();
            if (spObject["Id"] != null)
            {
                info.id = spObject["Id"].AsUint();
            }

            if (spObject["Nickname"] != null)
            {
                info.name = spObject["Nickname"].AsString();
            }

            if (spObject["Num"] != null)
            {
                info.num = spObject["Num"].AsUint();
            }

            if (spObject["Time"] != null)
            {
                info.time = TimeUtil.ToServerLocalDateTime(spObject["Time"].AsLong());
            }

            if (spObject["Param"] != null)
            {
                info._param = spObject["Param"].AsString();
            }

            return info;
        }
    }
}
