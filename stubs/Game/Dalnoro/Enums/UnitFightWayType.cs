// Stand-in for the client's UnitFightWayType: holds the fields the hot-fix reads.

namespace Dalnoro.Enums
{
    public class UnitFightWayType
    {
        public const int ARENA = 1000;
        public const int TEAM_ARENA = 1001;
    }
}
