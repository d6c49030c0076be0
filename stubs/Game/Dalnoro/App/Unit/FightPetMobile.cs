// Stand-in for the client's FightPetMobile: holds the fields the hot-fix reads.
using Dalnoro.App.Fight;
using Dalnoro.App.Pet;
using UnityEngine;

namespace Dalnoro.App.Unit
{
    public class FightPetMobile : FightBaseMobile
    {
        public void Init(FightPetInfo info, Vector3 position, float size)
        { }
        public float radius { get; set; }
        public uint unitId { get; set; }
        public PetInfo petInfo;
    }
}
