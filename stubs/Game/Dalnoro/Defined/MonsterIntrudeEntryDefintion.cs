// Stand-in for the client's MonsterIntrudeEntryDefintion: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class MonsterIntrudeEntryDefintion
    {
        public static MonsterIntrudeEntryDefintion Create(object p0, object p1)
        { return default; }
        public string groupName;
        public uint id;
        public bool isDefault;
        public string name;
        public int scoreAddition;
        public byte group;
    }
}
