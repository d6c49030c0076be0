// Stand-in for the client's robot definitions: the ones it was given, by id.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class RobotDefined
    {
        private static RobotDefined _instance;

        public readonly List<RobotDefinition> list = new List<RobotDefinition>();

        public static RobotDefined GetInstance()
        {
            return _instance ?? (_instance = new RobotDefined());
        }

        public RobotDefinition GetDefinition(uint id)
        {
            return list.Find(d => d.id == id);
        }
    }
}
