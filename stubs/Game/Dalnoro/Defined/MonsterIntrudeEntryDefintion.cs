// Stand-in for the client's MonsterIntrudeEntryDefintion: one definition row, with the fields the hot-fix reads.
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class MonsterIntrudeEntryDefintion
    {
        public static MonsterIntrudeEntryDefintion Create(BS2Info info, int[] node)
        {
            return DefinitionColumns.Read(new MonsterIntrudeEntryDefintion(), info, node);
        }
        public string groupName;
        public uint id;
        public bool isDefault;
        public string name;
        public int scoreAddition;
        public byte group;
    }
}
