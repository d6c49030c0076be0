/*
 * Replaces how a pet position slot shows its pet. RefreshUIWithPetInfo takes the PetNewInfo
 * stashed in petInfo.emptyHotObject, or looks it up by uid when it is absent. When that pet has a
 * definition, it calls the private InitWithParams with the pet's model and level and sets the name
 * label. InitWithParams marks the slot as holding a unit, loads the model in its "idle" state,
 * shows the Name child and writes the level.
 */
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.PetPositionItem))]
    public class HotPetPositionItem
    {
        #region RefreshUIWithPetInfo
        #endregion
        [ReplaceFunction]
        static void RefreshUIWithPetInfo(Dalnoro.Module.PetPositionItem item)
        {
            BoxCollider boxCollider = (item as IGameHotFixItemInterface).gameObject.GetComponent<BoxCollider>();
            // The collider is re-enabled on every refresh, so a slot that last showed an
            // activity-fixed pet becomes clickable again; it is switched off only for a stashed
            // pet with isActivityFixed.
            boxCollider.enabled = true;
            if (item.petInfo != null)
            {
                Dalnoro.App.PetNewInfo pet = null;
                object petObj;
                if (item.petInfo.emptyHotObject != null && item.petInfo.emptyHotObject.TryGetValue("PetNewInfo", out petObj))
                {
                    pet = petObj as PetNewInfo;
                    if (pet != null && pet.isActivityFixed)
                    {
                        boxCollider.enabled = false;
                    }
                }

                // Used when no PetNewInfo was stashed, as with a PetInfo built outside the
                // fight-setting panel.
                if (pet == null)
                {
                    pet = Dalnoro.App.PetNewManager.GetPetInfoByUid(item.petInfo.uid);
                }
                if (pet != null && pet.definition != null)
                {
                    // The model id comes from the PetNewInfo, not from petInfo, with default scale
                    // 100 and no suit model.
                    item.CallPrivateMethod("InitWithParams", pet.modelId, 100f, 0u, pet.level);
                    var nameLabel = item.GetPrivateField("_nameLabel") as UILabel;
                    if (nameLabel != null)
                    {
                        if (pet != null && pet.definition != null)
                        {
                            nameLabel.text = pet.definition.name;
                        }
                        else
                        {
                            nameLabel.text = string.Empty;
                        }
                    }
                }
            }
        }

        #region InitWithParams
        #endregion
        [ReplaceFunction]
        static void InitWithParams(Dalnoro.Module.PetPositionItem item, uint unitId, float scale = 100f, uint suitModelId = 0, uint level = 0)
        {
            // The flag is set before the model loads, so it is true even if the loading step below
            // fails.
            item.SetPrivateField("_hasUnit", true);

            var _model = item.GetPrivateField("_model") as UIPetModelView;
            var _levelLabel = item.GetPrivateField("_levelLabel") as UILabel;

            _model.InitNew(unitId, scale, suitModelId, "idle");

            var nameTran = (item as IGameHotFixItemInterface).transform.Find("Name");
            if (nameTran != null)
            {
                nameTran.gameObject.SetActive(true);
            }

            // The level gets a leading colon; level 12 shows as ":12".
            _levelLabel.text = string.Format(":{0}", level);
        }
    }
}
