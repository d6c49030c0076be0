// Stand-in for the client's MonsterDefinition: one definition row, with the fields the hot-fix reads.
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class MonsterDefinition : BaseGameHotfixBsDefineExtend
    {
        public float adDisplaySize;
        public byte advanced;
        public int bloodNum;
        public object dataDef;
        public uint drop;
        public int immuneType;
        public bool isBoss;
        public bool isEnterAnim;
        public uint level;
        public uint modelId;
        public uint monsterId;
        public string name;
        public uint petUnitId;
        public byte rank;
        public uint showLevel;
        public uint unitId;
        public float weight;
    }
}
