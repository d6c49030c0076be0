/*
 * Replaces two PetInfo members so that a pet skin can override the model that is shown.
 * CreateFromHashtable runs the original parser and then sets showId from the "PetSkinId" entry, or
 * to 0 when the entry is absent. get_realPetUnit uses the skin's modelId when showId is nonzero
 * and the skin definition exists. Otherwise it falls back to the pet definition's modelId, and to
 * 0 when neither definition is found.
 */
using System;
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using System.Collections;
using Dalnoro.App.Pet;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Pet.PetInfo))]
    class HotPetInfo
    {
        static wxb.Hotfix __Hotfix_CreateFromHashtable;

        [ReplaceFunction]
        static uint get_realPetUnit(PetInfo info)
        {
            if (info == null)
            {
                return 0;
            }
            if(info.showId != 0)
            {
                var petSkinDefinition = PetSkinDefined.GetInstance().GetSkinDefinition(info.showId);
                if (petSkinDefinition != null)
                {
                    return petSkinDefinition.modelId;
                }
            }
            var petDefinition = PetUpgradeDefined.GetInstance().GetPetDefinitionById(info.petId);
            if (petDefinition != null)
            {
                return petDefinition.modelId;
            }

            return 0;
        }

        [ReplaceFunction]
        static PetInfo CreateFromHashtable(Hashtable hashtable)
        {
            var petInfo = __Hotfix_CreateFromHashtable.Invoke(null, hashtable) as PetInfo;
            if(hashtable["PetSkinId"] != null)
            {
                // Convert.ToUInt32 accepts any numeric or numeric-string value stored in the
                // table.
                petInfo.showId = Convert.ToUInt32(hashtable["PetSkinId"]);
            }
            else{
                petInfo.showId = 0;
            }
            return petInfo;
        }
    }
}
