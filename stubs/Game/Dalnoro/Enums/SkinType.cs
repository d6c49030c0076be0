// Stand-in for the client's SkinType: named constants.

namespace Dalnoro.Enums
{
    public static class SkinType
    {
        public const int Costume = 1;
        public const int NewSkinMatchSkin = 2;
        public const int RankBaseSkin = 3;
        public const int Unit = 4;
        public const int Rank = 100;
    }
}
