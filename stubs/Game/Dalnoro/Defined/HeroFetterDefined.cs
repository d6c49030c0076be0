// Stand-in for the client's HeroFetterDefined: a definition table; holds the rows the client loads into it.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroFetterDefined
    {
        public const string Table = "heroFetter";

        public List<HeroFetterDefiniton> heroFetterDefinitonList = new List<HeroFetterDefiniton>();
        private static HeroFetterDefined _instance;

        public static HeroFetterDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new HeroFetterDefined();
            }
            return _instance;
        }
        public List<HeroFetterDefiniton> GetAllDefs()
        { return heroFetterDefinitonList; }
        public HeroFetterDefiniton GetDefById(uint p0)
        {
            return heroFetterDefinitonList.Find(d => d.id == p0);
        }
    }
}
