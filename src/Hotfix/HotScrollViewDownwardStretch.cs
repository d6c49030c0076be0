/*
 * Replaces ScrollViewDownwardStretch.Awake with an empty body, so the component's own Awake setup
 * does not run.
 */
using Dalnoro.App.UI;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ScrollViewDownwardStretch))]
    class HotScrollViewDownwardStretch
    {
        [ReplaceFunction]
        static void Awake(ScrollViewDownwardStretch panel)
        {
        }

    }
}
