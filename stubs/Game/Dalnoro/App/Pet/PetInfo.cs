// Stand-in for the client's PetInfo: holds the fields the hot-fix reads.
using System.Collections;
using System.Collections.Generic;

namespace Dalnoro.App.Pet
{
    public class PetInfo
    {
        public static PetInfo CreateFromHashtable(Hashtable hashtable)
        { return default; }
        public uint realPetUnit { get; set; }
        public int cellIndex;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public uint level;
        public uint petId;
        public uint showId;
        public List<PetSkillInfo> skillList = new List<PetSkillInfo>();
        public uint uid;
    }
}
