// Stand-in for the client's FightDefineType: named constants.

namespace Dalnoro.Enums
{
    public static class FightDefineType
    {
        // The team lineup: VirtualDreamlandTeamManager falls back to fight way 59 when no
        // dreamland lineup (64) is saved.
        public static class FightWayType
        {
            public const int Team = 59;
        }

        public static class FormationType
        {
            public const int Team = FightWayType.Team;
        }

        public static class LoadSourceFightType
        {
            public const int team = FightWayType.Team;
        }
    }
}
