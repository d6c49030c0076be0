// Stand-in for the client's ArenaRobotDefined: the arena robots by id.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ArenaRobotDefined
    {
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
