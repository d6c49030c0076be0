/*
 * After the replaced SetOwnRankInfo fills the player's own rank row, adds the title and honor
 * displays from HotfixUserManager under that row's TitleShowExtend and HonorShowExtend children.
 */
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Module;
namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 演武堂排行榜势力、潜能二级标签
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(VirtualDreamlandRankPanel))]
    class HotVirtualDreamlandRankPanel
    {
        private static wxb.Hotfix __Hotfix_SetOwnRankInfo;

        [ReplaceFunction]
        public static void SetOwnRankInfo(VirtualDreamlandRankPanel source)
        {
            // This runs first so the extra displays are added to a row that is already filled.
            __Hotfix_SetOwnRankInfo.Invoke(source);
            UIUtil.AddTitle(source.transform.Find("OwnRankGroup/TitleShowExtend"), HotfixUserManager.titleId, false, 2, 1);
            HotfixUIUtil.AddHonor(source.transform.Find("OwnRankGroup/HonorShowExtend"), HotfixUserManager.honorId, false, 2, 1);
        }
    }
}
