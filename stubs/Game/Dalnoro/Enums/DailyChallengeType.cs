// Stand-in for the client's DailyChallengeType: the daily challenge copies.

namespace Dalnoro.Enums
{
    public enum DailyChallengeType
    {
        MATERIAL_COPY = 1,
        DIAMOND_COPY = 2,
        BEAST_COPY = 3,
        EMULATE_FIGHT = 4,
        DRAGON_TREASURES = 5,
    }
}
