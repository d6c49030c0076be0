// Stand-in for the client's PetUpgradeDefined: a definition table; holds the rows the client loads into it.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class PetUpgradeDefined
    {
        public List<NewPetDefinition> newPetDefinitionList = new List<NewPetDefinition>();
        private Dictionary<uint, List<NewPetAdwanceDefintion>> _newPetdvancedDict = new Dictionary<uint, List<NewPetAdwanceDefintion>>();
        private static PetUpgradeDefined _instance;

        public static PetUpgradeDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new PetUpgradeDefined();
            }
            return _instance;
        }
        public void GetAwardInfosByIdAndPhasa(uint p0, uint p1, ref List<AwardInfoDefinition> p2)
        { }
        public void GetAwardInfosByLevel(uint p0, uint p1, ref List<AwardInfoDefinition> p2)
        { }
        public Dictionary<uint, List<NewPetDefinition>> GetCultivateList = new Dictionary<uint, List<NewPetDefinition>>();
        public void GetDecomposeAwardInfosByQuality(string p0, ref List<AwardInfoDefinition> p1)
        { }
        public NewPetDefinition GetPetDefByCultivateUidAndQuality(object p0, uint p1)
        { return default; }
        public List<NewPetAdwanceDefintion> GetPetDefinedById(uint p0)
        { return default; }
        public NewPetAdwanceDefintion GetPetDefinedByIdAndPhase(uint p0, uint p1)
        { return default; }
        public NewPetDefinition GetPetDefinitionById(uint p0)
        {
            return newPetDefinitionList.Find(d => d.id == p0);
        }
        public List<NewPetExchangeDefinition> petExchangeList = new List<NewPetExchangeDefinition>();
        public List<uint> GetPetExchange(uint p0)
        {
            var list = new List<uint>();
            foreach (var def in petExchangeList)
            {
                if (def.quality == p0 && !list.Contains(def.targetQuality))
                {
                    list.Add(def.targetQuality);
                }
            }
            return list;
        }
        public NewPetExchangeDefinition GetPetExchangeDef(uint p0, uint p1)
        {
            return petExchangeList.Find(d => d.quality == p0 && d.targetQuality == p1);
        }
        public byte GetPetExpMaxLevel(uint p0)
        { return default; }
        public NewPetLevelDefinition GetPetLevelDefinedByLevelId(uint p0, uint p1)
        { return default; }
        public NewPetAdwanceDefintion GetPetMaxAdvanceById(uint p0)
        { return default; }
        public Dictionary<uint, string> GetSeasonList = new Dictionary<uint, string>();
        public bool isAd(uint p0, uint p1, uint p2, uint p3, bool p4 = default)
        { return default; }
    }
}
