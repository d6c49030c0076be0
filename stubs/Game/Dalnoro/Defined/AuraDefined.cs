// Stand-in for the client's AuraDefined: the formation auras.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AuraDefined
    {
        private static AuraDefined _instance;

        public static AuraDefined GetInstance()
        {
            return _instance ?? (_instance = new AuraDefined());
        }

        public List<AuraDefinition> list = new List<AuraDefinition>();
        public int minHeroNum;
    }
}
