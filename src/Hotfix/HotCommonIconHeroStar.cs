/*
 * Adds two helpers that re-anchor a hero star row. Each sets the pivot of its private UIGrid to
 * bottom-left or bottom-centre and lays the grid out again.
 */
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Sound;
using wxb;
using Dalnoro.Util;
using Dalnoro.App.Pet;
using Dalnoro.App.Notify;
using Dalnoro.Module;
using Dalnoro.App.UI;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(CommonIconHeroStar))]
    [AutoInitAndRelease]
    public class HotCommonIconHeroStar
    {
        public static void SetAnchorLeftBottom(CommonIconHeroStar source)
        {
            // A direct cast, unlike 'as', throws if the field does not hold a UIGrid.
            var _grid = (UIGrid)ClassPrivateTool.GetPrivateField(source, "_grid");
            _grid.pivot = UIWidget.Pivot.BottomLeft;
            // Reposition applies the new pivot to the stars straight away.
            _grid.Reposition();
        }

        public static void SetAnchorBottom(CommonIconHeroStar source)
        {
            var _grid = (UIGrid)ClassPrivateTool.GetPrivateField(source, "_grid");
            _grid.pivot = UIWidget.Pivot.Bottom;
            _grid.Reposition();
        }
    }
}
