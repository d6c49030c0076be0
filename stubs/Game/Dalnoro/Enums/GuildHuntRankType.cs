// Stand-in for the client's GuildHuntRankType: the guild hunt damage ranks, used as a byte.

namespace Dalnoro.Enums
{
    public struct GuildHuntRankType
    {
        public const byte Hurt = 1;
        public const byte LastHit = 2;

        private readonly byte _value;

        private GuildHuntRankType(byte value)
        {
            _value = value;
        }

        public static implicit operator byte(GuildHuntRankType type)
        {
            return type._value;
        }

        public static implicit operator GuildHuntRankType(byte value)
        {
            return new GuildHuntRankType(value);
        }
    }
}
