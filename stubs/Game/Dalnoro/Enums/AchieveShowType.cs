// Stand-in for the client's AchieveShowType: the quest tabs, used as a byte (the hot-fix adds its own from 11).

namespace Dalnoro.Enums
{
    public struct AchieveShowType
    {
        public const byte Task = 1;

        private readonly byte _value;

        private AchieveShowType(byte value)
        {
            _value = value;
        }

        public static implicit operator byte(AchieveShowType type)
        {
            return type._value;
        }

        public static implicit operator AchieveShowType(byte value)
        {
            return new AchieveShowType(value);
        }
    }
}
