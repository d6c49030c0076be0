// Stand-in for the client's ClothesAttrDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ClothesAttrDefined
    {
        public List<ClothesAttrDefinion> clothesAttrDefinionList = new List<ClothesAttrDefinion>();
        private static ClothesAttrDefined _instance;

        public static ClothesAttrDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ClothesAttrDefined();
            }
            return _instance;
        }
        public ClothesAttrDefinion GetDefinition(uint id, uint level)
        {
            return clothesAttrDefinionList.Find(d => d.id == id && d.level == level);
        }
    }
}
