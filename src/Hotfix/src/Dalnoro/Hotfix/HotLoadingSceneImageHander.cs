/*
 * Runs the held LoadNext and then, while IosArraignment.IsCloseVip is set, writes 0u to the
 * private _imgIndex by reflection, so each call leaves the loading image index at 0.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Defined;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(LoadingSceneImageHander))]
    internal class HotLoadingSceneImageHander
    {
        private static wxb.Hotfix __Hotfix_LoadNext;

        [ReplaceFunction]
        private static void LoadNext(LoadingSceneImageHander hander)
        {
            __Hotfix_LoadNext.Invoke(hander);
            if (IosArraignment.IsCloseVip)
            {
                ClassPrivateTool.SetPrivateField(hander, "_imgIndex", 0u);
            }
        }

    }
}
