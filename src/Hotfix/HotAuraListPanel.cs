/*
 * Replaces the aura list's sort comparison. Auras with more opened entries come first, then those
 * needing fewer camps, then lower ids.
 */
using wxb;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Util;
using UnityEngine;
using Dalnoro.App.Util;
using Dalnoro.App.Pet;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(AuraListPanel))]
    [AutoInitAndRelease]
    public static class HotAuraListPanel
    {
        [ReplaceFunction]
        private static int ListSort(AuraListPanel panel, AuraListItemInfo x, AuraListItemInfo y)
        {
            // openNum sorts in descending order: x with 2 and y with 0 returns -1, so x comes
            // first.
            if (x.openNum < y.openNum)
            {
                return 1;
            }
            else if (x.openNum > y.openNum)
            {
                return -1;
            }
            else
            {
                // On equal openNum, a shorter needCamp array sorts first: lengths 1 and 3 give -1
                // for x.
                if (x.def.needCamp.Length > y.def.needCamp.Length)
                {
                    return 1;
                }
                if (x.def.needCamp.Length < y.def.needCamp.Length)
                {
                    return -1;
                }
                if (x.def.id > y.def.id)
                {
                    return 1;
                }
                else if (x.def.id < y.def.id)
                {
                    return -1;
                }
                else
                {
                    // Zero comes back only for equal ids, so entries with distinct ids always get
                    // a fixed order.
                    return 0;
                }
            }
        }
    }
}
