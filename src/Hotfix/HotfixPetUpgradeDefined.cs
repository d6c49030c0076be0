/*
 * Finds the advance phase for a pet level by reading PetUpgradeDefined's private
 * _newPetdvancedDict through reflection.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Qingame;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    class HotfixPetUpgradeDefined
    {
        public static uint GetMaxAdvancedByLevel(uint petId, uint level)
        {
            Dictionary<uint, List<NewPetAdwanceDefintion>> _newPetdvancedDict = ClassPrivateTool.GetPrivateField(PetUpgradeDefined.GetInstance(), "_newPetdvancedDict") as Dictionary<uint, List<NewPetAdwanceDefintion>>;

            uint phase = 0;
            List<NewPetAdwanceDefintion> advanceDefs;
            if (_newPetdvancedDict != null && _newPetdvancedDict.TryGetValue(petId, out advanceDefs))
            {
                // Takes the phase of the first entry, in list order, whose advanceLevel is at
                // least level; e.g. entries (10, phase 1) and (20, phase 2) give phase 2 for level
                // 15. With no match, an unknown pet or no dictionary, the result is 0.
                for (int i = 0; i < advanceDefs.Count; ++i)
                {
                    if (level <= advanceDefs[i].advanceLevel)
                    {
                        phase = advanceDefs[i].phase;
                        break;
                    }
                }
            }

            return phase;
        }
    }
}
