// Stand-in for the client's TreviFountainType: the kind of a fountain turntable (small or big), made from its code.
// SMALL 1 and BIG 2: src maps fountain tab 0 (small) to type 1 and tab 1 (big) to type 2
// (HotTreviFountainsPanel.OnRefreshUI).
namespace Dalnoro.Enums
{
    public readonly struct TreviFountainType
    {
        public static readonly TreviFountainType SMALL = new TreviFountainType(1);
        public static readonly TreviFountainType BIG = new TreviFountainType(2);

        public readonly byte value;

        public TreviFountainType(byte value)
        {
            this.value = value;
        }

        public static explicit operator TreviFountainType(int value)
        {
            return new TreviFountainType((byte)value);
        }

        public static explicit operator int(TreviFountainType type)
        {
            return type.value;
        }

        public static bool operator ==(TreviFountainType a, TreviFountainType b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(TreviFountainType a, TreviFountainType b)
        {
            return a.value != b.value;
        }

        public override bool Equals(object obj)
        {
            return obj is TreviFountainType other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }
    }
}
