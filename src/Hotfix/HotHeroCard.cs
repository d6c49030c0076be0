/*
 * Replaces HeroCard.Awake so the card's normal size is set to 154 by 206 before the original Awake
 * runs and reads it; the hook is skipped when it is null.
 */
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease, ReplaceType(typeof(HeroCard))]
	class HotHeroCard
	{
		static wxb.Hotfix __Hotfix_Awake;

		[ReplaceFunction]
		private static void Awake(HeroCard source)
		{
			source.normalSizeWidth = 154;
			source.normalSizeHeight = 206;
			__Hotfix_Awake?.Invoke(source);
		}
	}
}
