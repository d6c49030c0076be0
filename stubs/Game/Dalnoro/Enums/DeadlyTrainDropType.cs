// Stand-in for the client's DeadlyTrainDropType: the kind of a deadly-train drop (space, item, hero).

namespace Dalnoro.Enums
{
    public readonly struct DeadlyTrainDropType
    {
        public static readonly DeadlyTrainDropType Space = new DeadlyTrainDropType(0);
        public static readonly DeadlyTrainDropType Item = new DeadlyTrainDropType(1);
        public static readonly DeadlyTrainDropType Hero = new DeadlyTrainDropType(2);

        public readonly int value;

        public DeadlyTrainDropType(int value)
        {
            this.value = value;
        }

        public static explicit operator DeadlyTrainDropType(int value)
        {
            return new DeadlyTrainDropType(value);
        }

        public static explicit operator int(DeadlyTrainDropType type)
        {
            return type.value;
        }

        public static bool operator ==(DeadlyTrainDropType a, DeadlyTrainDropType b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(DeadlyTrainDropType a, DeadlyTrainDropType b)
        {
            return a.value != b.value;
        }

        public override bool Equals(object obj)
        {
            return obj is DeadlyTrainDropType other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value;
        }
    }
}
