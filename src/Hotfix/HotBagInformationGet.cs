/*
 * After the replaced Init builds the list of sources, hides the list items beyond the source
 * count, then lays out the grid and rewinds the scroll view.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using wxb;
using UnityEngine;
using Dalnoro.Util;
using Dalnoro.App.UI;
using Dalnoro.App.Pet;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(BagInformationGet))]
    class HotBagInformationGet
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(BagInformationGet source, object obj)
        {
            __Hotfix_Init.Invoke(source, obj);
            var _sourceList = ClassPrivateTool.GetPrivateField(source, "_sourceList") as List<SourceDataDefinition>;
            var _itemList = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<GetBagWayItem>;
            var _grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;
            var _sv = ClassPrivateTool.GetPrivateField(source, "_sv") as UIScrollView;
            // With a null or empty source list nothing is hidden, but the grid is still
            // repositioned and the view reset.
            if (_sourceList != null && _sourceList.Count > 0)
            {
                // With 2 sources and 5 items, items 2 to 4 are hidden.
                for (int i = _sourceList.Count; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }
            }
            _grid.Reposition();
            // The scroll view is reset after Reposition, so it measures the new layout.
            _sv.ResetPosition();

        }
    }
}
