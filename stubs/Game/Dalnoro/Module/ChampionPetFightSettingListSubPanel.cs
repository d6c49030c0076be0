// Stand-in for the client's ChampionPetFightSettingListSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing of the pet list).
using System.Collections.Generic;
using System;
using Dalnoro.App.Pet;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChampionPetFightSettingListSubPanel : MonoBehaviour
    {
        public event Action<PetInfo> OnItemSelected;
        public event Func<PetInfo, bool, bool> OnItemSelecting;

        public void Init(List<PetInfo> list)
        {
        }
    }
}
