/*
 * Replaces ResourcesBarItem.Refresh: it runs the item's own refresh, then hides its private
 * _button object whenever IosArraignment.IsCloseVip is true.
 */
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ResourcesBarItem))]
    class HotResourcesBarItem
    {
        [ReplaceFunction]
        public static void Refresh(ResourcesBarItem item)
        {
            item.Refresh();
            if (IosArraignment.IsCloseVip)
            {
                (ClassPrivateTool.GetPrivateField(item, "_button") as GameObject).SetActive(false);
            }
        }
    }
}
