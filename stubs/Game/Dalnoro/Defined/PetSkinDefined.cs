// Stand-in for the client's PetSkinDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class PetSkinDefined
    {
        public List<PetSkinDefinition> petSkinDefinitionList = new List<PetSkinDefinition>();
        public List<PetClothesAttrDefinition> petClothesAttrDefinitionList = new List<PetClothesAttrDefinition>();
        private static PetSkinDefined _instance;

        public static PetSkinDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new PetSkinDefined();
            }
            return _instance;
        }
        public static byte MinQuality;
        public Dictionary<uint, List<PetClothesAtlasAttrDefinition>> atlasAttrDict = new Dictionary<uint, List<PetClothesAtlasAttrDefinition>>();
        // The skins by id, from the loaded rows.
        public Dictionary<uint, PetSkinDefinition> dict
        {
            get
            {
                Dictionary<uint, PetSkinDefinition> result = new Dictionary<uint, PetSkinDefinition>();
                foreach (PetSkinDefinition def in petSkinDefinitionList)
                {
                    result[def.id] = def;
                }
                return result;
            }
        }
        public PetClothesAttrDefinition GetAttrDef(uint id, int level)
        {
            return petClothesAttrDefinitionList.Find(d => d.id == id && d.level == level);
        }
        public List<PetClothesAttrDefinition> GetAttrList(uint id)
        {
            return petClothesAttrDefinitionList.FindAll(d => d.id == id);
        }
        public List<PetSkinDefinition> GetDefListByCultivateUids(object cultivateUids)
        {
            return petSkinDefinitionList.FindAll(d => Equals(d.cultivateUids, cultivateUids));
        }
        public PetSkinDefinition GetSkinDefinition(uint p0)
        {
            return petSkinDefinitionList.Find(d => d.id == p0);
        }
    }
}
