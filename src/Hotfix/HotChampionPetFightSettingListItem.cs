/*
 * Replaces RefreshUI of ChampionPetFightSettingListItem, one row of a pet list. Name, level and
 * quality sprite come from the definition of source.Info.petId, the flag follows isSelect, and the
 * icon and dependent-pet display are filled from the same pet.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;
using Dalnoro.App.Guild;
using Dalnoro.App.Chat;
using Dalnoro.App.Cache;

using Dalnoro.App.Pet;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.App.Arena;
namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(ChampionPetFightSettingListItem))]
    class HotChampionPetFightSettingListItem
    {
        [ReplaceFunction]
        public static void RefreshUI(ChampionPetFightSettingListItem source)
        {
            UILabel _nameLabel = (UILabel)source.GetPrivateField("_nameLabel");
            UILabel _levelLabel = (UILabel)source.GetPrivateField("_levelLabel");
            GameObject _rarity = (GameObject)source.GetPrivateField("_rarity");
            UISprite qualityColor = _rarity.GetComponent<UISprite>();
            GameObject _flag = (GameObject)source.GetPrivateField("_flag");
            CommonIcon _icon = (CommonIcon)source.GetPrivateField("_icon");
            // On every refresh the icon is taken from the shared icon cache on the Icon child and
            // stored back in _icon.
            _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find("Icon").gameObject, _icon);
            source.SetPrivateField("_icon", _icon);
            var defInfo = PetUpgradeDefined.GetInstance().GetPetDefinitionById(source.Info.petId);
            _nameLabel.text = LangDefined.GetText(defInfo.name);
            _levelLabel.text = source.Info.level.ToString();
            HotNewPetQualityEnum.SetQualitySprite(qualityColor, defInfo.quality, true);

            _flag.SetActive(source.isSelect);

            var newPetInfo = PetNewManager.GetPetInfoByUid(source.Info.uid);
            
            // A PetNewManager record for the uid takes priority through HotCommonIcon.Init;
            // otherwise the icon is built from the PetInfo itself.
            if (newPetInfo != null)
            {
                HotCommonIcon.Init(_icon, newPetInfo, false);
            }

            else
            {
                _icon.InitPet(source.Info);
            }

            // Rows without a PetDependShow child skip the dependent-pet display.
            Transform dependShow = source.transform.Find("PetDependShow");
            if (dependShow != null)
            {
                HotfixUIUtil.AddPetDependExpendOld(dependShow, source.Info, UIWidget.Pivot.Center);
            }

        }

    }
}
