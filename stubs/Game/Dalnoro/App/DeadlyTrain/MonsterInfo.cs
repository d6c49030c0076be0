// Stand-in for the client's deadly-train MonsterInfo: one enemy of the current level (its monster id, cell and hp).
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.DeadlyTrain
{
    public class MonsterInfo
    {
        public uint id;
        public uint pos;
        public long hpMax;

        public MonsterDefinition def
        {
            get { return MonsterDefined.GetInstance().GetMonsterDefinition(id); }
        }

        public static MonsterInfo ProtocalFromServes(SpObject sp)
        {
            MonsterInfo info = new MonsterInfo();
            if (sp["Id"] != null)
            {
                info.id = sp["Id"].AsUint();
            }
            if (sp["Pos"] != null)
            {
                info.pos = sp["Pos"].AsUint();
            }
            if (sp["HpMax"] != null)
            {
                info.hpMax = sp["HpMax"].AsLong();
            }
            return info;
        }
    }
}
