// Stand-in for the client's CustomizeShowType: the kinds of customisable looks, used as a byte (the client's aliases share a value).

namespace Dalnoro.Enums
{
    public struct CustomizeShowType
    {
        public const byte Head = 1;
        public const byte HeadInfo = Head;
        public const byte icon = Head;
        public const byte Avatar = Head;
        public const byte Title = 2;
        public const byte TITLE = Title;
        public const byte 称号3 = Title;
        public const byte Honor = 3;
        public const byte HONOR = Honor;
        public const byte Medal = Honor;
        public const byte Model = 4;
        public const byte Hero = Model;
        public const byte Costume = Model;
        public const byte Faeries = 5;
        public const byte HeadBorder = 6;
        public const byte TopArena = 7;
        public const byte shop_limit = 8;

        private readonly byte _value;

        private CustomizeShowType(byte value)
        {
            _value = value;
        }

        public static implicit operator byte(CustomizeShowType type)
        {
            return type._value;
        }

        public static implicit operator CustomizeShowType(byte value)
        {
            return new CustomizeShowType(value);
        }
    }
}
