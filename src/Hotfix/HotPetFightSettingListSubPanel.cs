/*
 * Runs the pet-select dispatch held in __Hotfix_DispatchPetSelect, then dispatches
 * "GuidePanelItemClick" with the same PetInfo, so guide listeners see each selection after the
 * normal handling.
 */
using UnityEngine;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Utils;

namespace Dalnoro.Hotfix
{
	using wxb;

	[AutoInitAndRelease]
	[ReplaceType(typeof(PetFightSettingListSubPanel))]
	internal class HotPetFightSettingListSubPanel
	{
		private static wxb.Hotfix __Hotfix_DispatchPetSelect;

		[ReplaceFunction]
		public static void DispatchPetSelect(PetFightSettingListSubPanel source, PetInfo item)
		{
			__Hotfix_DispatchPetSelect.Invoke(source, item);
			HotfixEventUtil.DispatchEvent("GuidePanelItemClick", item);
		}
	}
}
