using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using wxb;


namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ComponentUtil))]
    [AutoInitAndRelease]
    internal class HotComponentUtil
    {
        /// <summary>
        /// The item id is ignored. Every blue-diamond add button opens PayPanel with argument 1.
        /// </summary>
        [ReplaceFunction]
        static void OnBlueDiamondAddButtonBack(uint itemId)
        {
            UIManager.ShowModule("PayPanel", (byte)1);
        }
    }
}
