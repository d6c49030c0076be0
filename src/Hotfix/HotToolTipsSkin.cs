/*
 * Replaces ToolTipsSkin.Awake: the base Awake runs first and maskAlpha is set to 0 afterwards, so
 * that value is the one that remains.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.Item;
using wxb;
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ToolTipsSkin))]
    class HotToolTipsSkin
    {
        private static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(ToolTipsSkin source)
        {
            // 调用原方法
            __Hotfix_Awake.Invoke(source);

            source.maskAlpha = 0f;
        }
    }
}
