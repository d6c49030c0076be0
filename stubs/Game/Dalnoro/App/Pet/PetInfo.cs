// Stand-in for the client's PetInfo: a pet, read from a mirror's table (Uid, Id, Level, CellIndex, SkillList) as src reads its pets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalnoro.App.Pet
{
    public class PetInfo
    {
        public static PetInfo CreateFromHashtable(Hashtable hashtable)
        {
            PetInfo info = new PetInfo();
            info.uid = Convert.ToUInt32(hashtable["Uid"]);
            info.petId = Convert.ToUInt32(hashtable["Id"]);
            info.level = Convert.ToUInt32(hashtable["Level"]);
            info.cellIndex = Convert.ToInt32(hashtable["CellIndex"]);
            if (hashtable["SkillList"] is ArrayList skills)
            {
                foreach (Hashtable skill in skills)
                {
                    info.skillList.Add(PetSkillInfo.CreateFromHashtable(skill));
                }
            }
            return info;
        }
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
