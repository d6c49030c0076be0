using Dalnoro.App.UI;
using Dalnoro.App.User;
using wxb;


namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(CostManager))]
    [AutoInitAndRelease]
    internal class HotCostManager
    {
        /// <summary>
        /// This always opens PayPanel with argument 0, whatever obj is.
        /// </summary>
        [ReplaceFunction]
        static void GotoBuyBlueDiamond(object obj) 
        {
            UIManager.ShowModule("PayPanel", 0);
        }
    }
}
