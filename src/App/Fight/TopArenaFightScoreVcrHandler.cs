/*
 * Settles the same way as the live top-arena handler: it shows the stored battle result, or
 * returns to the main scene when there is none. It uses the same skip function id. Leaving reopens
 * the arena panel and then the fight record panel.
 */
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.App.Fight
{
    public class TopArenaFightScoreVcrHandler : FightHotfixHandler
    {
        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.TopArenaJunFan;
        }

        public override void ReqSettle(bool isSkipFight = false)
        {
            if (HotfixArenaManager.topArenaHandler.battleResInfo != null)
            {
                UIManager.ShowModule("AdventureResultPanel", HotfixArenaManager.topArenaHandler.battleResInfo, string.Empty, 1);
            }
            else
            {
                Scene.SceneManager.GotoMain();
            }
        }
        public override void ChangeSceneJump()
        {
            UIManager.ShowModule(HotfixUIModuleName.TopArenaPanel);
            UIManager.ShowModule(HotfixUIModuleName.TopArenaFightRecordPanel, true);
        }
    }
}
