// Stand-in for the client's PetSkillInfo: one skill of a pet, read from a mirror's table (Id).
using System;
using System.Collections;

namespace Dalnoro.App.Pet
{
    public class PetSkillInfo
    {
        public uint skillId;

        public static PetSkillInfo CreateFromHashtable(Hashtable table)
        {
            return new PetSkillInfo { skillId = Convert.ToUInt32(table["Id"]) };
        }
    }
}
