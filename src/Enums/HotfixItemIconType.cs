/*
 * Holds the item icon type byte for ornaments, value 3.
 */
namespace Dalnoro.Enums
{
    public class HotfixItemIconType
    {
        public const byte Ornament = 3;
    }
}
