/*
 * Reads the private _def and _icon by reflection. When _def exists and getList has at least one
 * reward, the first reward is shown at 100 by 100 using its id, type and count. With no definition
 * or an empty list, the icon is left untouched.
 */
using Dalnoro.App.MainCity;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(OnlineTimeBar))]
    internal class HotOnlineTimeBar
    {
        [ReplaceFunction]
        public static void RefreshIcon(OnlineTimeBar source)
        {
            ActivityOnlineTimeDefinition _def = (ActivityOnlineTimeDefinition)ClassPrivateTool.GetPrivateField(source, "_def");
            CommonIcon _icon = (CommonIcon)ClassPrivateTool.GetPrivateField(source, "_icon");
            if (_def != null && _def.getList.Count > 0)
            {
                AwardInfoDefinition v = _def.getList[0];
                _icon.SetSize(100, 100);
                UIUtil.UpdateIconShow(_icon, v.id, v.type, v.count, false, null);
            }
        }
    }
}
