/*
 * Replaces parts of the adventure fight show. OnDisable runs the base version and then
 * HotMainFightSceneHandler.HotfixDisable, while the module show and hide handlers do nothing.
 * Preload and positioning run their base versions only while the component is enabled and its
 * object is active. AddMyUnit sets the newest unit's skin from HotHeroInfo. FastFightFlag holds
 * plain integer constants.
 */
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.App.Fight;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(AdventureFightShow))]
	class HotAdventureFightShow
	{
		static wxb.Hotfix __Hotfix_OnDisable;
		static wxb.Hotfix __Hotfix_AddPreload;
		static wxb.Hotfix __Hotfix_SetPos;
		static wxb.Hotfix __Hotfix_AddMyUnit;

		[ReplaceFunction]
		public static void OnDisable(AdventureFightShow show)
		{
			__Hotfix_OnDisable.Invoke(show);
			HotMainFightSceneHandler.HotfixDisable();
		}
		[ReplaceFunction]
		public static void OnModuleHide(AdventureFightShow show, string name, bool arg2)
		{
		}

		[ReplaceFunction]
		static void OnModuleShow(AdventureFightShow show, string name, bool arg2)
		{
		}

		[ReplaceFunction]
		public static void AddPreload(AdventureFightShow show)
		{
			if (show.enabled && show.gameObject.activeSelf)
			{
				__Hotfix_AddPreload.Invoke(show);
			}
		}

		[ReplaceFunction]
		public static void SetPos(AdventureFightShow show)
		{
			if (show.enabled && show.gameObject.activeSelf)
			{
				__Hotfix_SetPos.Invoke(show);
			}
		}
		[ReplaceFunction]
		public static void AddMyUnit(AdventureFightShow show, int index, uint uid)
		{
			__Hotfix_AddMyUnit.Invoke(show, index, uid);

			// After the base call, the last entry in fightUnitList is taken as the added unit; a
			// unit without heroInfo keeps its skin.
			if (show.fightUnitList.Count > 0)
			{
				FightUnitInfo fu = show.fightUnitList[show.fightUnitList.Count - 1];
				if (fu.heroInfo != null)
				{
					fu.skinId = HotHeroInfo.GetHeroShowClothes(fu.heroInfo);
				}
			}
		}
	}


	public class FastFightFlag
	{
		public const int Free = 0;
		public const int Diamond = 1;
		public const int Item = 2;
	}
}
