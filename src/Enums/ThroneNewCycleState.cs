/*
 * Byte codes for cycle phases, numbered from 0 (BeforeStart) up to 5 (End).
 */
namespace Dalnoro.Enums
{
    public class ThroneNewCycleState
    {
        public const byte BeforeStart = 0;
        public const byte Draw = 1;
        public const byte DrawShow = 2;
        public const byte Fight = 3;
        public const byte Show = 4;
        public const byte End = 5;
    }
}
