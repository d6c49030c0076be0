// Stand-in for the client's FightTypeEnum: named constants.

namespace Dalnoro.Enums
{
    public static class FightTypeEnum
    {
        public const int TaixuMineSave = 1;
    }
}
