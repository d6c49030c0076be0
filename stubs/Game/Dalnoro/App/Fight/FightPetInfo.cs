// Stand-in for the client's FightPetInfo: holds the fields the hot-fix reads.
using Dalnoro.App.Pet;

namespace Dalnoro.App.Fight
{
    public class FightPetInfo
    {
        public byte cellIndex;
        public object energy;
        public bool isMember;
        public PetInfo petInfo;
        public object tag;
    }
}
