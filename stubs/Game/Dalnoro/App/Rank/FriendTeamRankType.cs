// Stand-in for the client's FriendTeamRankType: named constants.

namespace Dalnoro.App.Rank
{
    public static class FriendTeamRankType
    {
        public const int NewTeamArena = 1;
        public const int TeamStage = 2;
        public const int TopArena = 3;
    }
}
