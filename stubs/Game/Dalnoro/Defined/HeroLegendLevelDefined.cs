// Stand-in for the client's HeroLegendLevelDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroLegendLevelDefined
    {
        private static HeroLegendLevelDefined _instance;

        public static HeroLegendLevelDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroLegendLevelDefined();
            }
            return _instance;
        }
        public List<object> defs = new List<object>();
        public HeroLegendShopDefintion GetShopDefByAwardId(uint p0)
        { return default; }
        public List<object> storyDefs = new List<object>();
    }
}
