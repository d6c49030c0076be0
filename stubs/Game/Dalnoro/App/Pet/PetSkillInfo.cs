// Stand-in for the client's PetSkillInfo: holds the fields the hot-fix reads.
using System.Collections;

namespace Dalnoro.App.Pet
{
    public class PetSkillInfo
    {
        public uint skillId;

        public static PetSkillInfo CreateFromHashtable(Hashtable p0)
        { return default; }
    }
}
