/*
 * After a lab item's own Awake, puts its scroll view's panel one depth above the nearest enclosing
 * UIPanel with the same sorting order, so the scroll content draws over that panel.
 */
using Dalnoro.App.Lab;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.LabItem))]
    class HotLabItem
    {
        private static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        public static void Awake(Dalnoro.Module.LabItem source)
        {
            __Hotfix_Awake.Invoke(source);
            UIPanel panel = source.GetComponentInParent<UIPanel>();
            if (panel != null)
            {
                UIScrollView _scView = ClassPrivateTool.GetPrivateField(source, "_scrollView") as UIScrollView;
                if (_scView != null)
                {
                    // For example, a parent panel at depth 5 puts the scroll view panel at depth
                    // 6.
                    _scView.GetComponent<UIPanel>().depth = panel.depth + 1;
                    _scView.GetComponent<UIPanel>().sortingOrder = panel.sortingOrder;
                }
            }
        }
    }
}
