/*
 * Byte codes for position kinds, running from 1 (Start) to 6 (Boss).
 */
namespace Dalnoro.Enums
{
    public class OtherWorldPosType
    {
        public const byte Start = 1;
        public const byte Ordinary = 2;
        public const byte Elite = 3;
        public const byte Box = 4;
        public const byte Pagoda = 5;
        public const byte Boss = 6;
    }
}
