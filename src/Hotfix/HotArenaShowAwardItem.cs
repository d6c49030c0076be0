/*
 * Runs the original award refresh for an award item, then repositions its private _grid so the
 * newly filled award entries are laid out again.
 */
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{      
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.ArenaShowAwardItem))]
    class HotArenaShowAwardItem
    {
        private static wxb.Hotfix __Hotfix_RefreshAward;

        [ReplaceFunction]
        public static void RefreshAward(Dalnoro.Module.ArenaShowAwardItem source, Defined.ArenaPrize prize)
        {
            __Hotfix_RefreshAward.Invoke(source, prize);
            var grid = source.GetPrivateField("_grid") as UIGrid;
            grid.Reposition();
        }
    }
}
