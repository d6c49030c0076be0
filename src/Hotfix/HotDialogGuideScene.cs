/*
 * Replaces DialogGuideScene.Awake: after __Hotfix_Awake runs with the scene, it calls
 * AddictManager.CheckLogin, once for each scene awake.
 */
using Dalnoro.App.Scene;
using Dalnoro.App.Login;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.App.Addict;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DialogGuideScene))]
	class HotDialogGuideScene
	{
		static wxb.Hotfix __Hotfix_Awake;

		[wxb.ReplaceFunction]
		public static void Awake(DialogGuideScene scene)
		{
			__Hotfix_Awake.Invoke(scene);
			AddictManager.CheckLogin();
		}
	}
}
