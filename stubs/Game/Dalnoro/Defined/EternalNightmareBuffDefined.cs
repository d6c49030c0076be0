// Stand-in for the client's EternalNightmareBuffDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class EternalNightmareBuffDefined
    {
        private static EternalNightmareBuffDefined _instance;

        public static EternalNightmareBuffDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new EternalNightmareBuffDefined();
            }
            return _instance;
        }
        public List<EternalNightmareBuffDefinition> list = new List<EternalNightmareBuffDefinition>();
    }
}
