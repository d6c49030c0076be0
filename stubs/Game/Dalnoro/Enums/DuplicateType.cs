// Stand-in for the client's DuplicateType: the copy types, and the type a section belongs to.

namespace Dalnoro.Enums
{
    public static class DuplicateType
    {
        public const byte Act = 0;
        public const byte NORMAL_MATERIAL = 1;
        public const byte NORMAL_DIAMOND = 2;
        public const byte NORMAL_BEAST = 3;
        public const byte ILLUSORY_PRACTICE = 4;
        public const byte DreamLand = 5;
        public const byte kHeroPathMode = 6;
        public const byte SnowZone = 7;

        public static byte GetType(uint sectionId)
        {
            return Act;
        }
    }
}
