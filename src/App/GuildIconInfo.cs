/*
 * Holds one guild icon parsed from a proto object, keeps its definition matched to its id, and
 * decides from the icon's type and expiry whether it is locked.
 */
using Qingame.Sproto;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.App
{
    public class GuildIconInfo
    {
        private uint _id;
        public uint id
        {
            get { return _id; }
            set
            {
                // Assigning id re-runs the definition lookup, so writing _id directly would leave
                // definition stale.
                _id = value;
                _definition = GuildIconDefined.GetInstance().GetDefinition(value);
            }
        }
        public long validTime;
        public bool used;

        private GuildIconDefinition _definition;
        public GuildIconDefinition definition { get { return _definition; } }

        public static GuildIconInfo CreateFromProto(SpObject obj)
        {
            GuildIconInfo icon = new GuildIconInfo();
            icon.id = obj["Id"].AsUint();
            if (obj["ValidTime"] != null) icon.validTime = obj["ValidTime"].AsLong();
            if (obj["Used"] != null) icon.used = obj["Used"].AsInt() == 1;
            return icon;
        }


        /// <summary>
        /// Returns false only when a definition exists, its type is not SYSTEM, and validTime is 0
        /// or later than the current server local time; every other case returns true.
        /// </summary>
        public bool IsLocked()
        {
            if (definition != null)
            {
                if (definition.type != GuildMedalConstType.SYSTEM)
                {
                    if (validTime == 0) return false;
                    if (validTime != 0 && validTime.ToServerLocalDateTime() > TimeDate.TimeManager.GetServerLocalDateTime()) return false;
                }
            }
            return true;
        }




    }


}
