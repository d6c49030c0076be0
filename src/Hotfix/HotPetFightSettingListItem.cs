/*
 * Fills a pet list entry in the fight setting UI from its PetInfo. Pet data is resolved from the
 * PetNewInfo in emptyHotObject first and from PetNewManager second. The name, icon, level,
 * selection flag, rarity sprite and the optional DependExpend child are then set from it, and
 * OnHandleItemFunc is called.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
	[ReplaceType(typeof(PetFightSettingListItem))]
    public class HotPetFightSettingListItem
    {
        [ReplaceFunction]
		private static void RefreshUI(PetFightSettingListItem item)
		{
			// The collider is re-enabled on every refresh because pooled items can keep a disabled
			// state from an activity-fixed pet. An item with a null Info returns clickable and
			// otherwise untouched.
			var collider = item.gameObject.GetComponent<BoxCollider>();
			collider.enabled = true;
			if (item.Info == null)
			{
				return;
			}
			UILabel nameLabel = item.transform.Find("Info/NameLabel").GetComponent<UILabel>();
			PetNewInfo hotPetNewInfo = null;
			object petObj;
			if(item.Info.emptyHotObject != null && item.Info.emptyHotObject.TryGetValue("PetNewInfo",out petObj))
			{
				hotPetNewInfo = petObj as PetNewInfo;
				if(hotPetNewInfo != null)
				{
					// An activity-fixed pet cannot be clicked, because its collider stays off.
					if (hotPetNewInfo.isActivityFixed)
					{
						collider.enabled = false;
					}
				}
			}
			
			if (hotPetNewInfo == null)
			{
				hotPetNewInfo = PetNewManager.GetPetInfoByUid(item.Info.uid);
			}
			if (hotPetNewInfo != null && hotPetNewInfo.definition != null)
			{
				nameLabel.text = LangDefined.GetText(hotPetNewInfo.definition.name);
				// The icon is reused through the private _icon field: it is fetched, passed to
				// iconCache.AddOrGetComponent, and written back.
				var _icon = ClassPrivateTool.GetPrivateField(item, "_icon", null) as CommonIcon;
				
				_icon = GameObjectPoolManager.iconCache.AddOrGetComponent(item.transform.Find("Icon").gameObject, _icon);
				HotCommonIcon.Init(_icon, hotPetNewInfo);
				ClassPrivateTool.SetPrivateField(item, "_icon", _icon, null);
			}
			else
			{
				// With no pet data or definition, the name is blanked, the icon is left as it was,
				// and no rarity is set.
				nameLabel.text = "";
			}

			UILabel lvLabel = item.transform.Find("Info/LevelLabel").GetComponent<UILabel>();
			var rareSprite = item.transform.Find("RarityGroup/Rarity")?.GetComponent<UISprite>();
			lvLabel.text = item.Info.level.ToString();

			item.transform.Find("Flag").gameObject.SetActive(item.isSelect);

			if (hotPetNewInfo != null && hotPetNewInfo.definition != null)
			{
				HotNewPetQualityEnum.SetQualitySprite(rareSprite, hotPetNewInfo.definition.quality);
			}

			item.name = "PetFightSettingListItem";
			if (item.OnHandleItemFunc != null)
				item.OnHandleItemFunc(item);

			var dependExpend = item.transform.Find("DependExpend");
			if(dependExpend != null)
			{
				App.Util.HotfixUIUtil.AddPetDependExpend(dependExpend, hotPetNewInfo);
			}
		}
    }
}
