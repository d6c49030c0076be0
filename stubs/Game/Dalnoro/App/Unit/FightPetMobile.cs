// Stand-in for the client's FightPetMobile: holds the fields the hot-fix reads.
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using UnityEngine;

namespace Dalnoro.App.Unit
{
    public class FightPetMobile : FightUnitMobile
    {
        public void Init(FightPetInfo info, Vector3 position, float size)
        {
            petInfo = info.petInfo;
            cellIndex = info.cellIndex;
            transform.localPosition = position;
        }

        public void Init(PetInfo petInfo, Dalnoro.Defined.PetDefinetion definetion, int cellIndex, object tag, uint level, object energy, Vector3 position, float size)
        {
            this.petInfo = petInfo;
            this.cellIndex = cellIndex;
            transform.localPosition = position;
        }
        public float radius { get; set; }
        public uint unitId { get; set; }
        public PetInfo petInfo;
    }
}
