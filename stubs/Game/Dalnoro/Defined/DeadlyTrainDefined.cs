// Stand-in for the client's DeadlyTrainDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DeadlyTrainDefined
    {
        private static DeadlyTrainDefined _instance;

        public static DeadlyTrainDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new DeadlyTrainDefined();
            }
            return _instance;
        }
        // The train's levels in order, as loaded.
        public List<DeadlyTrainDefinition> levelList = new List<DeadlyTrainDefinition>();

        public byte GetLastLevel()
        {
            return (byte)levelList.Count;
        }
    }
}
