// Stand-in for the client's TaixuMirageTalentDefinition: one definition row, with the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class TaixuMirageTalentDefinition
    {
        public int camp;
        public string icon;
        public uint id;
        public List<TaixuMirageTalentLvDefinition> levelDefine = new List<TaixuMirageTalentLvDefinition>();
        public string name;
    }
}
