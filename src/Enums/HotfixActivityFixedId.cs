/*
 * A single uint id, 10000; it is static rather than const, so it can be reassigned.
 */
namespace Dalnoro.Enums
{
    public static class HotfixActivityFixedId
    {
        public static uint ActivityDayPilePay = 10000;
    }
}
