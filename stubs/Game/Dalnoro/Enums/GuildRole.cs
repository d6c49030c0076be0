// Stand-in for the client's GuildRole: a guild member's role (a byte from the server), and the table of role names.
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public readonly struct GuildRole
    {
        public static readonly GuildRole Leader = new GuildRole(1);
        public static readonly GuildRole ViceLeader = new GuildRole(2);
        public static readonly GuildRole Member = new GuildRole(3);

        private static Dictionary<GuildRole, string> _dict = new Dictionary<GuildRole, string>();

        public readonly byte value;

        private GuildRole(byte value)
        {
            this.value = value;
        }

        public static explicit operator GuildRole(byte value)
        {
            return new GuildRole(value);
        }

        public static bool operator ==(GuildRole a, GuildRole b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(GuildRole a, GuildRole b)
        {
            return a.value != b.value;
        }

        public override bool Equals(object obj)
        {
            return obj is GuildRole other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }
    }
}
