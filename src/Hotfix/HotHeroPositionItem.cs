/*
 * Extends a hero position slot. Init resolves the hero's faeries id and applies it to the slot's
 * private model view before the replaced Init runs. It then sets the name, the collider, the
 * Extend panel order and two marks. Clear runs the replaced Clear, then re-enables the collider
 * and hides the marks.
 */
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using Qingame.Utils.Pool;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Faeries;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Queue;
using Dalnoro.App.Scene;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;


namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroPositionItem))]
	internal class HotHeroPositionItem
	{

        [ReplaceFunction(nameof(__Hotfix_Init_1))]
		public static void Init(HeroPositionItem item, HeroInfo info)
		{
			// Stays 0 when there is no hero or the hero has no faeries info.
			uint fId = 0u;
			if (info != null)
			{
				FaeriesInfo myHeroFaeriesInfo = FaeriesManager.GetMyHeroFaeriesInfo(info);
				if (myHeroFaeriesInfo != null)
				{
					fId = myHeroFaeriesInfo.faeriesId;
				}
			}

			HotUIModelView.SetFaeriesId(ClassPrivateTool.GetPrivateField(item, "_model") as UIModelView, fId);
            __Hotfix_Init_1.Invoke(item, info);
			if (info != null)
			{
				Transform nameLabel = item.transform.Find("Name/NameLabel");
				if (nameLabel != null)
				{
					nameLabel.GetComponent<UILabel>().text = info.name;
				}
			}
			BoxCollider boxCollider = item.gameObject.GetComponent<BoxCollider>();
			// Activity-fixed heroes get a disabled collider, so the slot stops receiving input; an
			// empty slot or any other hero keeps the collider enabled.
			if (info!=null && HotHeroInfo.IsActivityFix(info))
			{
				boxCollider.enabled = false;
			}
			else
			{
				boxCollider.enabled = true;
			}
			UIPanel extendPanel = item.transform.Find("Extend")?.GetComponent<UIPanel>();
			if (extendPanel != null)
			{
				UIUtil.UpdatePanelOrder(extendPanel, 2);
			}
			// The isAdd mark follows GetHeroLegendAddHero, and the isFirend mark shows when
			// GetHeroLegendRoleId is nonzero; either child may be missing.
			Transform isAddMark = item.transform.Find("Extend/isAdd");
			Transform isFriendMark = item.transform.Find("Extend/isFirend");
			if (isAddMark != null)
			{
				isAddMark.gameObject.SetActive(HotHeroInfo.GetHeroLegendAddHero(info));
			}
			if (isFriendMark != null)
			{
				isFriendMark.gameObject.SetActive(HotHeroInfo.GetHeroLegendRoleId(info) != 0);
			}
		}
		
		[ReplaceFunction]
		public static void Clear(HeroPositionItem item)
		{
            __Hotfix_Clear.Invoke(item);
			// Undoes what Init may have set, so a reused slot starts with its collider enabled and
			// both marks hidden.
			item.gameObject.GetComponent<BoxCollider>().enabled = true;
			Transform isAddMark = item.transform.Find("Extend/isAdd");
			Transform isFriendMark = item.transform.Find("Extend/isFirend");
			if (isAddMark != null)
			{
				isAddMark.gameObject.SetActive(value: false);
			}
			if (isFriendMark != null)
			{
				isFriendMark.gameObject.SetActive(value: false);
			}
		}

        private static wxb.Hotfix __Hotfix_Init_1;
        private static wxb.Hotfix __Hotfix_Clear;
    }
}
