/*
 * Replaces HeroCommentInputPanel.Awake to run the original and then pass the panel's UIPanel and
 * the value 4 to UIUtil.UpdatePanelOrder.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(HeroCommentInputPanel))]
	class HotHeroCommentInputPanel
	{
		static wxb.Hotfix __Hotfix_Awake;

		[ReplaceFunction]
		public static void Awake(HeroCommentInputPanel source)
		{
			__Hotfix_Awake.Invoke(source);
			UIUtil.UpdatePanelOrder(source.transform.GetComponent<UIPanel>(), 4);
		}
	}
}
