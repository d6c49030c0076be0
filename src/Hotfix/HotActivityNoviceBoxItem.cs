/*
 * Guards ActivityNoviceBoxItem.RefreshList. While the item's _grid is inactive in the hierarchy
 * and its definition lists more rewards than _iconList holds icons, it logs a warning and skips
 * the refresh. In every other case it runs the behaviour held in __Hotfix_RefreshList.
 */
using wxb;
using Dalnoro.App.Activity;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.ActivityNoviceBoxItem))]
    class HotActivityNoviceBoxItem
    {
        private static wxb.Hotfix __Hotfix_RefreshList;

        #region 解决刷新异常问题
        [ReplaceFunction]
        static void RefreshList(Module.ActivityNoviceBoxItem item)
        {

            if (!(item.GetPrivateField("_grid") as UIGrid).gameObject.activeInHierarchy)
            {
                var _info = item.GetPrivateField("_info") as NoviceInfo;
                var _icons = item.GetPrivateField("_iconList") as ListCache<CommonIcon>;
                if (_info.Definition.getList.list.Count > _icons.Count)
                {
                    Debug.LogWarning("__Hotfix_RefreshList--------------------------");
                    return;
                }
            }
            HotActivityNoviceBoxItem.__Hotfix_RefreshList.Invoke(item);
        }
        #endregion
    }
}
