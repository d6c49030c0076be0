// Stand-in for the client's ArenaRobotDefined: the arena robots by id.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ArenaRobotDefined
    {
        public const string Table = "arenaRobot";

        private static ArenaRobotDefined _instance;

        public static ArenaRobotDefined GetInstance()
        {
            return _instance ?? (_instance = new ArenaRobotDefined());
        }

        public Dictionary<uint, ArenaRobotDefinition> dict = new Dictionary<uint, ArenaRobotDefinition>();

        public ArenaRobotDefinition GetInfo(uint id)
        {
            return dict.TryGetValue(id, out var def) ? def : null;
        }
    }
}
