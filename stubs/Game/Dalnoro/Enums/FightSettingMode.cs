// Stand-in for the client's FightSettingMode: named constants.

namespace Dalnoro.Enums
{
    public static class FightSettingMode
    {
        public const int FAIR_DEFENSE = 1;
        public const int FAIR_MONSTER = 2;
        public const int MAIN_DEFENSE = 3;
        public const int MAIN_MONSTER = 4;
    }
}
