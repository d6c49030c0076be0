// Stand-in for the client's AuraDefined: the formation auras.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class AuraDefined
    {
        public const string Table = "aura";

        private static AuraDefined _instance;

        public static AuraDefined GetInstance()
        {
            return _instance ?? (_instance = new AuraDefined());
        }

        public List<AuraDefinition> list = new List<AuraDefinition>();
        public int minHeroNum;
    }
}
