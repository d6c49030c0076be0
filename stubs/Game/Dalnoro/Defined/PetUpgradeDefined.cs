// Stand-in for the client's PetUpgradeDefined: a definition table; holds the rows the client loads into it.
// The config file names of the pet table (Table) and the pet advance table (AdvanceTable) appear nowhere in src: the
// stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class PetUpgradeDefined
    {
        // The pets (newPetDefinitionList), a row each.
        public const string Table = "newPet";
        public const string AdvanceTable = "newPetAdvance";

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
        // Level rows by quality, indexed by level - 1; what a pet of each quality gives back on dismantling.
        public Dictionary<uint, List<NewPetLevelDefinition>> levelDict = new Dictionary<uint, List<NewPetLevelDefinition>>();
        public Dictionary<string, List<AwardInfoDefinition>> decomposeDict = new Dictionary<string, List<AwardInfoDefinition>>();

        // Adds the costs of the phases the pet has advanced through (1 to advance).
        public void GetAwardInfosByIdAndPhasa(uint petId, uint advance, ref List<AwardInfoDefinition> list)
        {
            foreach (NewPetAdwanceDefintion def in GetPetDefinedById(petId) ?? new List<NewPetAdwanceDefintion>())
            {
                if (def.phase >= 1 && def.phase <= advance)
                {
                    list.AddRange(def.costAwards);
                }
            }
        }
        // Adds the costs of the level-ups the pet has made (a level's row holds the cost to the next).
        public void GetAwardInfosByLevel(uint quality, uint level, ref List<AwardInfoDefinition> list)
        {
            for (uint i = 1; i < level; i++)
            {
                NewPetLevelDefinition def = GetPetLevelDefinedByLevelId(i, quality);
                if (def != null)
                {
                    list.AddRange(def.costAwards);
                }
            }
        }
        public Dictionary<uint, List<NewPetDefinition>> GetCultivateList = new Dictionary<uint, List<NewPetDefinition>>();
        public void GetDecomposeAwardInfosByQuality(string quality, ref List<AwardInfoDefinition> list)
        {
            if (decomposeDict.TryGetValue(quality, out var awards))
            {
                list.AddRange(awards);
            }
        }
        public NewPetDefinition GetPetDefByCultivateUidAndQuality(object cultivateUids, uint quality)
        {
            return newPetDefinitionList.Find(d => Equals(d.cultivateUids, cultivateUids) && d.quality == quality);
        }
        // The client's loading of the pet table (a row a pet) and of the advance table (each row among those of its pet, its id).
        public void Load()
        {
            DefinitionColumns.ReadTable(Table, newPetDefinitionList);
            DefinitionColumns.ReadGroups(AdvanceTable, _newPetdvancedDict, def => def.id);
        }

        public List<NewPetAdwanceDefintion> GetPetDefinedById(uint petId)
        {
            return _newPetdvancedDict.TryGetValue(petId, out var list) ? list : null;
        }
        public NewPetAdwanceDefintion GetPetDefinedByIdAndPhase(uint petId, uint phase)
        {
            return GetPetDefinedById(petId)?.Find(d => d.phase == phase);
        }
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
        public byte GetPetExpMaxLevel(uint quality)
        {
            return levelDict.TryGetValue(quality, out var list) ? (byte)list.Count : (byte)0;
        }
        public NewPetLevelDefinition GetPetLevelDefinedByLevelId(uint level, uint quality)
        {
            return levelDict.TryGetValue(quality, out var list) && level >= 1 && level <= list.Count ? list[(int)level - 1] : null;
        }
        public NewPetAdwanceDefintion GetPetMaxAdvanceById(uint petId)
        {
            List<NewPetAdwanceDefintion> list = GetPetDefinedById(petId);
            return list != null && list.Count > 0 ? list[list.Count - 1] : null;
        }
        public Dictionary<uint, string> GetSeasonList = new Dictionary<uint, string>();
        // Whether the pet must advance to level on: it stands at its phase's level cap and a next phase exists (quality, isShow not read).
        public bool isAd(uint level, uint petId, uint advance, uint quality, bool isShow = default)
        {
            NewPetAdwanceDefintion def = GetPetDefinedByIdAndPhase(petId, advance);
            return def != null && level >= def.advanceLevel && GetPetDefinedByIdAndPhase(petId, advance + 1) != null;
        }
    }
}
