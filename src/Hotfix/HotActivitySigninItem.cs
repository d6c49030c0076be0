/*
 * Registers a replacement type for ActivitySigninItem that replaces none of its methods.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using wxb;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySigninItem))]
    class HotActivitySigninItem
    {
    }
}
