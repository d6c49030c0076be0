// Stand-in for the client's InfoType: the kinds of award entry.

namespace Dalnoro.Enums
{
    public static class InfoType
    {
        public const byte ITEM = 1;
        public const byte MONEY = 2;
    }
}
