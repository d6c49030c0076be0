/*
 * Names the pile-prize row type; it adds nothing to TimeLimitBossDamageItem.
 */
using UnityEngine;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class SelectTurntableItemPilePrizeItem : TimeLimitBossDamageItem
    {
    }
}
