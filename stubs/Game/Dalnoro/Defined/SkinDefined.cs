// Stand-in for the client's SkinDefined: a definition table; holds the rows the client loads into it.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class SkinDefined
    {
        public const string Table = "skin";

        private static SkinDefined _instance;

        public static SkinDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SkinDefined();
            }
            return _instance;
        }
        // The first skin of the unit in table order (the rows hold no gender or rank, so those are not read).
        public byte GetDefaultSkinByUnitStauts(object unitId, object gender, byte rank)
        {
            SkinDefinition def = list.Find(d => d.chara == System.Convert.ToUInt32(unitId));
            return def != null ? (byte)def.id : (byte)0;
        }
        public SkinDefinition GetDefinition(uint p0)
        {
            return list.Find(d => d.id == p0);
        }
        public List<SkinDefinition> GetDefinitionListByChara(uint chara)
        {
            return list.FindAll(d => d.chara == chara);
        }
        public List<SkinDefinition> list = new List<SkinDefinition>();
    }
}
