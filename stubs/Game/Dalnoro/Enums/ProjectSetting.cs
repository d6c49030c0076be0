// Stand-in for the client's project settings: which user ids are robots (the host registers them).
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public static class ProjectSetting
    {
        public static readonly HashSet<uint> robotIds = new HashSet<uint>();

        public static bool IsRobot(uint userId)
        {
            return robotIds.Contains(userId);
        }

        public static bool IsRobot(int userId)
        {
            return IsRobot((uint)userId);
        }
    }
}
