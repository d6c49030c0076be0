// Stand-in for the client's NewPetDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewPetDefinition
    {
        public uint awardId;
        public Dictionary<string, double> baseDic = new Dictionary<string, double>();
        public List<AwardInfoDefinition> costAwards = new List<AwardInfoDefinition>();
        public List<CostPetDefintion> costPetDic = new List<CostPetDefintion>();
        public string cultivateDes;
        public object cultivateUids;
        public Dictionary<string, double> growDic = new Dictionary<string, double>();
        public byte headIconId;
        public uint iconId;
        public uint id;
        public byte modelId;
        public string name;
        public byte nextId;
        public byte quality;
        public int seasonId;
    }
}
