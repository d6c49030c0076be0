/*
 * Tracks the open record panel in _panel and listens to FairArenaManager.OnRecordListBack only
 * while the panel is enabled. Each OnEnable subscribes and each OnDisable unsubscribes, so the two
 * must stay paired or the handler runs more than once per reply.
 */
using UnityEngine;
using wxb;

using Dalnoro.Module;
using Dalnoro.App.FairArena;
using Dalnoro.App.Net;
using Dalnoro.App.Arena;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaRecordPanel))]
	partial class HotArenaRecordPanel
    {
        static ArenaRecordPanel _panel;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void OnEnable(ArenaRecordPanel panel)
        {
            _panel = panel;
            __Hotfix_OnEnable.Invoke(panel);
            FairArenaManager.OnRecordListBack += OnRecordListBack;
        }

        [ReplaceFunction]
        static void OnDisable(ArenaRecordPanel panel)
        {
            _panel = null;
            __Hotfix_OnDisable.Invoke(panel);
            FairArenaManager.OnRecordListBack -= OnRecordListBack;
        }
    }
}
