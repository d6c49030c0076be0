// Stand-in for the client's ClothesDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ClothesDefined
    {
        private static ClothesDefined _instance;

        public static ClothesDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ClothesDefined();
            }
            return _instance;
        }
        public ClothesDefinition GetDefinition(uint id)
        {
            return newSkinList.Find(d => d.id == id);
        }
        public List<ClothesDefinition> newSkinList = new List<ClothesDefinition>();
    }
}
