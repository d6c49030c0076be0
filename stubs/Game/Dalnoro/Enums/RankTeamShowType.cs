// Stand-in for the client's RankTeamShowType: named constants.

namespace Dalnoro.Enums
{
    public static class RankTeamShowType
    {
        public const int TYPE_NOTSHOW_TEAM = 1;
    }
}
