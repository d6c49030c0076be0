// Stand-in for the client's PetFightSettingListSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.Pet;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class PetFightSettingListSubPanel : MonoBehaviour
    {
        public void DispatchPetSelect(PetInfo item)
        {
        }

        public void Init(List<PetInfo> list)
        {
        }
    }
}
