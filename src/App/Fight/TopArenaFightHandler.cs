/*
 * Ends a top-arena fight. Settlement shows the stored arena battle result in the result panel, or
 * returns to the main scene when none exists. Leaving the fight reopens the top-arena panel, and
 * skipping is gated by a fixed function id.
 */
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Fight
{
    public class TopArenaFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            // The result is read from the shared arena handler, so it must be filled before
            // settlement runs.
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
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.TopArenaJunFan;
        }

        /// <summary>
        /// These no-op hooks add nothing on skip, settlement display, start or finish in this mode.
        /// </summary>
        public override void OnFightSkip() { }

        public override void ShowSettlementUI(object obj) { }

        public override void SettlementHandler() { }

        public override void FightStart(FightLogInfo fightLogInfo) { }

        public override void OnOver(bool isFinish) { }
    }
}
