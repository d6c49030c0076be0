// Stand-in for the client's TreviFountainType: the kind of a fountain turntable (small or big), made from its code.
// SMALL 0 and BIG 1 are the stand-in's own numbers (src reads a type only from the table's "type" column and the server's
// "Type"): the first stand-in's, in the order of src's fountain tabs (tab 0 small, tab 1 big).
namespace Dalnoro.Enums
{
    public readonly struct TreviFountainType
    {
        public static readonly TreviFountainType SMALL = new TreviFountainType(0);
        public static readonly TreviFountainType BIG = new TreviFountainType(1);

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
