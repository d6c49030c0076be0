// Stand-in for the client's SkinDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class SkinDefined
    {
        private static SkinDefined _instance;

        public static SkinDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SkinDefined();
            }
            return _instance;
        }
        public byte GetDefaultSkinByUnitStauts(object p0, object p1, byte p2)
        { return default; }
        public SkinDefinition GetDefinition(uint p0)
        {
            return list.Find(d => d.id == p0);
        }
        public List<SkinDefinition> GetDefinitionListByChara(uint p0)
        { return default; }
        public List<SkinDefinition> list = new List<SkinDefinition>();
    }
}
