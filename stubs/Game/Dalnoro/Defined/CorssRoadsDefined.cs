// Stand-in for the client's CorssRoadsDefined: the monopoly crossroads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class CorssRoadsDefined
    {
        private static CorssRoadsDefined _instance;

        public static CorssRoadsDefined GetInstance()
        {
            return _instance ?? (_instance = new CorssRoadsDefined());
        }

        public Dictionary<uint, CorssRoadsDefinition> dict = new Dictionary<uint, CorssRoadsDefinition>();

        public CorssRoadsDefinition GetCorssRoadDefById(uint id)
        {
            return dict.TryGetValue(id, out var def) ? def : null;
        }
    }
}
