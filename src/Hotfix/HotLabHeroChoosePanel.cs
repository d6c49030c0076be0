/*
 * Gives the hero chooser panel a one-shot close hook that the lab task info panel subscribes to.
 */
using Qingame.Sproto;
using Dalnoro.App.Cache;
using Dalnoro.App.Lab;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using System;
using System.Collections.Generic;
using QMap = System.Collections.Generic.Dictionary<int, object>;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.LabHeroChoosePanel))]
    class HotLabHeroChoosePanel
    {
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void OnDisable(Dalnoro.Module.LabHeroChoosePanel source)
        {
            // After the panel's own OnDisable, pending OnClose handlers run only while the
            // LabTaskInfoPanel view is shown; the delegate is then cleared so each handler runs
            // once.
            __Hotfix_OnDisable.Invoke(source);
            if (UIManager.IsModuleView("LabTaskInfoPanel"))
            {
                OnClose?.Invoke();
                OnClose = null;
            }
        }

        /// <summary>
        /// Shared static hook: HotLabTaskInfoPanel adds a slide-back handler here each time it
        /// opens the chooser.
        /// </summary>
        public static Action OnClose = null;

    }
}
