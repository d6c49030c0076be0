// Stand-in for the client's GameRankType: rank list ids.

namespace Dalnoro.Enums
{
    public enum GameRankType : uint
    {
        TopArena = 1,
        NewTeamArena = 2,
        SnowZoneTop = 3,
        MilitaryRankPlayer = 4,
    }
}
