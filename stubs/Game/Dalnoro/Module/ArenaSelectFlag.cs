// Stand-in for the client's ArenaSelectFlag: the entries of the arena select list and their backgrounds.

namespace Dalnoro.Module
{
    public static class ArenaSelectFlag
    {
        public const byte Arena = 1;
        public const byte Arena3v3 = 2;
        public const byte TeamArena = 3;

        public static uint GetItemBgId(byte type)
        {
            return type;
        }
    }
}
