/*
 * Runs GuildMedalItem's own Init for the icon id, then makes the item's "Lock" child active only
 * when HotfixGuildManager.IsIconLock reports that id as locked.
 */
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(GuildMedalItem))]
    [AutoInitAndRelease]
    public static class HotGuildMedalItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(GuildMedalItem source,uint id)
        {
            __Hotfix_Init.Invoke(source, id);
            source.transform.Find("Lock").gameObject.SetActive(HotfixGuildManager.IsIconLock(id));
        }

    }
}
