// Stand-in for the client's PetFightSettingListSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (lays the pets' rows out on screen: drawing; src reads nothing back); DispatchPetSelect (the rows'
// clicks are the client's own: no src job reaches a pick, and src's patch reads nothing it sets).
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
