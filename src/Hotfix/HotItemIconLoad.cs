/*
 * Extends ItemIconLoad's Clear so that, after the original clearing runs, the private _itemId is
 * set to 0, written as 0u so the reflected assignment receives an unsigned value.
 */
using Dalnoro.Hotfix;
using wxb;
using Dalnoro.App.Property;
using Dalnoro.UI;
using Dalnoro.Enum;
using Dalnoro.Enums;
using Dalnoro;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 物品图标加载类
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ItemIconLoad))]
    class HotItemIconLoad
    {
        private static wxb.Hotfix __Hotfix_Clear;


        #region 嵌套类及关键方法
        [ReplaceFunction]
        private static void Clear(ItemIconLoad load)
        {
            __Hotfix_Clear.Invoke(load);
            load.SetPrivateField("_itemId", 0u);
        }
    #endregion
    }
}
