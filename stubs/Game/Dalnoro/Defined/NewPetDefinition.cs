// Stand-in for the client's NewPetDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class NewPetDefinition
    {
        public int awardId;
        public List<object> baseDic = new List<object>();
        public List<AwardInfoDefinition> costAwards = new List<AwardInfoDefinition>();
        public List<object> costPetDic = new List<object>();
        public string cultivateDes;
        public object cultivateUids;
        public Dictionary<object, object> growDic = new Dictionary<object, object>();
        public byte headIconId;
        public int iconId;
        public uint id;
        public byte modelId;
        public string name;
        public byte nextId;
        public byte quality;
        public int seasonId;
    }
}
