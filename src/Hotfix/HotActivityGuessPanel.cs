/*
 * Extends the disable step of ActivityGuessPanel: it first runs the behaviour held in
 * __Hotfix_OnDisable, then looks up the child at Guess/My/Effect and deactivates it when that path
 * exists.
 */
using wxb;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Module;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityGuessPanel))]
    class HotActivityGuessPanel
    {
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void OnDisable(ActivityGuessPanel panel)
        {
            HotActivityGuessPanel.__Hotfix_OnDisable.Invoke(panel);
            Transform tran = panel.transform.Find("Guess/My/Effect");
            // A missing path gives null, and the panel is left as the hooked step left it.
            if (tran != null)
            {
                tran.gameObject.SetActive(false);
            }
        }
    }
}
