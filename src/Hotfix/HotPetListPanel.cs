/*
 * Swaps the pet list panel's scroll view for a hotfix loop scroll view. Awake runs the original
 * Awake and removes the PetListSV component. It then binds the "PetNewItem" prefab to a
 * HotfixCurrencyLoopBaseItem of the same name and keeps the new view in the static _sv. RefreshUI
 * sorts PetNewManager.petList with PetNewInfo.OnSort, wraps each pet under the "petInfo" key, and
 * hands the items to _sv, so it depends on Awake having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.App.Loader;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.PetListPanel))]
    public class HotPetListPanel
    {
        /// <summary>
        /// Static, so each RefreshUI fills whichever view the latest Awake created.
        /// </summary>
        private static HotfixCurrencyLoopScrollView _sv;
        static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(Dalnoro.Module.PetListPanel panel)
        {
            __Hotfix_Awake.Invoke(panel);

            var sv = panel.transform.Find("ScrollView").GetComponent<PetListSV>();
            if (sv != null)
            {
                GameObject.Destroy(sv);
            }

            GameObject prefab = panel.transform.GetComponent<PrefabMount>().GetGameObject("PetNewItem").gameObject;
            var container = prefab.AddComponent<HotfixCurrencyLoopBaseItem>();
            container.hotfixName = "PetNewItem";
            // One column of 120 by 120 cells. _sv is attached to the ScrollView object here.
            _sv = panel.transform.Find("ScrollView").gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, 120f, 120f, 0.0f, constraintCount: 1, initialCenter: false);
        }
        [ReplaceFunction]
        static void RefreshUI(Dalnoro.Module.PetListPanel panel)
        {
            var newPets = PetNewManager.petList;
            var petList = new List<HotfixCurrencyLoopBaseInfo>();
            if (newPets != null)
            {
                // The manager's shared list is sorted in place, so other readers of petList see
                // this order too.
                newPets.Sort(PetNewInfo.OnSort);
                for (int i = 0; i < newPets.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo newPet = new HotfixCurrencyLoopBaseInfo();
                    newPet.hotfixExtendedDict = new Dictionary<string, object>();
                    newPet.hotfixExtendedDict["petInfo"] = newPets[i];
                    petList.Add(newPet);
                }
            }
            // When petList is null an empty list is passed, which leaves the view with no items.
            _sv.Init(petList);
        }
    }
}
