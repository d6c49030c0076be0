/*
 * Replaces UseItemSelelctItem.Init. After the original Init has run, it overwrites the name label
 * of the private _icon with the name HotfixUIUtil.GetPropertyName returns for the id and type. It
 * does nothing further when _icon is not a CommonIcon.
 */
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(UseItemSelelctItem))]
    public class HotUseItemSelelctItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(UseItemSelelctItem source, int i, byte type, uint id, int count)
        {
            __Hotfix_Init.Invoke(source, i, type, id, count);
            CommonIcon commonIcon;
            if ((commonIcon = (source.GetPrivateField("_icon") as CommonIcon)) != null)
            {
                commonIcon.nameLabel = HotfixUIUtil.GetPropertyName(id, type);
            }
        }
    }
}
