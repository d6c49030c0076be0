/*
 * Declares a replacement type for ActivitySigninPanel that holds only a hook field for Awake.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySigninPanel))]
    class HotActivitySigninPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
    }
}
