/*
 * Replaces the panel's Awake: the original Awake runs first, and then the UIPanel on the
 * Container/Boxes child is passed to UIUtil.UpdatePanelOrder with 5.
 */
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroPathAwardPanel))]
	class HotfixHeroPathAwardPanel
	{
		static wxb.Hotfix __Hotfix_Awake;

		[ReplaceFunction]
		static void Awake(HeroPathAwardPanel source)
		{
			__Hotfix_Awake.Invoke(source);
			var panel = source.transform.Find("Container/Boxes").GetComponent<UIPanel>();
			UIUtil.UpdatePanelOrder(panel,5);
		}
	}
}
