using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;


namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(CountenanceSelectPanel))]
    [AutoInitAndRelease]
    internal class HotCountenanceSelectPanel
    {
        static wxb.Hotfix __Hotfix_OnShow;

        /// <summary>
        /// After the original layout, active items among the last seven are moved to the front of
        /// the sibling order.
        /// </summary>
        [ReplaceFunction]
        static void OnShow(CountenanceSelectPanel panel)
        {
            __Hotfix_OnShow.Invoke(panel);

            List<CountenanceSelectItem> _itemList = global::ClassPrivateTool.GetPrivateField(panel, "_itemList") as List<CountenanceSelectItem>;
            if (_itemList == null || _itemList.Count <= 0)
                return;

            // The loop walks backwards, so the item nearest the end is moved first and ends up
            // last among those moved. This keeps the original relative order. For example, 10
            // items visit indexes 9 down to 3.
            for (int i = _itemList.Count - 1; i >= 0 && i >= _itemList.Count - 7; i--)
            {
                CountenanceSelectItem item = _itemList[i];
                if(item.gameObject.activeSelf)
                {
                    item.transform.SetAsFirstSibling();
                }
            }
        }
    }
}
