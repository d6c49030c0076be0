// Stand-in for the client's DeadlyTrainDefined: a definition table; holds the rows the client loads into it.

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
        public byte GetLastLevel()
        { return default; }
    }
}
