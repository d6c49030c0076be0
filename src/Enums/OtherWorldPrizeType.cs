/*
 * Byte codes for prize kinds 1 to 6. They are shifted by one from OtherWorldPosType, because this
 * list has no Start.
 */
namespace Dalnoro.Enums
{
    public class OtherWorldPrizeType
    {
        public const byte Ordinary = 1;
        public const byte Elite = 2;
        public const byte Box = 3;
        public const byte Pagoda = 4;
        public const byte Boss = 5;
        public const byte BossRank = 6;
    }
}
