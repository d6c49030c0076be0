/*
 * Replaces DialogGuideLoader.Load: it runs __Hotfix_Load with the same arguments, then queues two
 * music clips named by HotfixBlackBackIntroducePanel from the Sound/BGM folder for preloading.
 */
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.Module;
using Dalnoro.App.Scene;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DialogGuideLoader))]
	class HotDialogGuideLoader
	{
		static wxb.Hotfix __Hotfix_Load;

		[wxb.ReplaceFunction]
		public static void Load(DialogGuideLoader loader, SceneInfo info)
		{
			__Hotfix_Load.Invoke(loader, info);

			PreloadManager.AddAudioMusic("Sound/BGM", HotfixBlackBackIntroducePanel.bgMusic1);
			PreloadManager.AddAudioMusic("Sound/BGM", HotfixBlackBackIntroducePanel.bgMusic2);
		}
	}
}
