/*
 * Static methods tagged with wxb.ReplaceFunction and bound to FightPetMobile by wxb.ReplaceType
 * supply the pet mobile's unit id, radius and initialization; each takes the mobile as its first
 * argument.
 */
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.Unit;
using Dalnoro.App;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix 
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(global::Dalnoro.App.Unit.FightPetMobile))]
    class HotFightPetMobile
    {
        [wxb.ReplaceFunction]
        static uint get_unitId(Dalnoro.App.Unit.FightPetMobile mb)
        {
            if (mb.petInfo == null)
            {
                return 0;
            }

            // The id comes from the manager's current record for the uid, not from mb.petInfo
            // itself; a missing record or one without a definition yields 0.
            PetNewInfo petInfo = Dalnoro.App.PetNewManager.GetPetInfoByUid(mb.petInfo.uid);
            if(petInfo != null && petInfo.definition != null)
            {
                return petInfo.petId;
            }

            return 0;
        }
        
        [wxb.ReplaceFunction]
        static float get_radius(FightPetMobile mb)
        {
            // Only the x scale counts, so a local scale of (1.5, 2, 1) gives a radius of 1.5.
            return mb.transform.localScale.x;
        }

        [wxb.ReplaceFunction("__Hotfix_Init_0")]
        private static void Init(Dalnoro.App.Unit.FightPetMobile mb, FightPetInfo info, Vector3 position, float size)
        {
            // A fresh definition with only size set to 1 is passed on; info and info.petInfo must
            // be non-null.
            global::Dalnoro.Defined.PetDefinetion definetion = new global::Dalnoro.Defined.PetDefinetion();
            definetion.size = 1f;
            mb.Init(info.petInfo, definetion, info.cellIndex, info.tag, info.petInfo.level, info.energy, position, size);
        }
    }
}
