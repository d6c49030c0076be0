/*
 * On a won automatic battle, advances the stored level id by one before the replaced
 * DispatchFinish runs, so that code sees the next level.
 */
using wxb;
using Dalnoro.App.Duplicate;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 幻境深渊全局方法修改
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(VirtualDreamlandHandler))]
    class HotVirtualDreamlandHandler
    {
        private static wxb.Hotfix __Hotfix_DispatchFinish;

        /// <summary>
        /// 对应自动战斗结算完成，进行下一场战斗的开启
        /// </summary>
        /// <param name="source"></param>
        /// <param name="resultInfo"></param>
        [ReplaceFunction]
        public static void DispatchFinish(VirtualDreamlandHandler source, BattleResultInfo resultInfo)
        {
            if (resultInfo.isWin)
            {
                VirtualDreamlandManager.info.levelId = VirtualDreamlandManager.info.levelId + 1;
                // The level is incremented first so this call receives the new id; a win on level
                // 7 passes 8.
                VirtualDreamlandManager.SetFightLevelDefinition(10005, (uint)VirtualDreamlandManager.info.levelId);
            }
            __Hotfix_DispatchFinish.Invoke(source, resultInfo);
        }
    }
}
