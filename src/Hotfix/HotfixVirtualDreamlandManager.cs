/*
 * Sends the dreamland mopping-up request for a level only when CanFight passes, and raises
 * OnMoppingUp when the reply callback runs. CanFight fails when no VirtualDreamlandManager.info is
 * loaded, when info.levelId has not passed HotProjectDefined.dreamLandWipeLevel, or when the
 * dreamLandWipeAward count is limited and used up. For the last two cases it can show a float tip.
 */
using System;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    public class HotfixVirtualDreamlandManager
    {
        public static Action OnMoppingUp;
        public static void ReqMoppingUp(int level)
        {
            // The check runs without tips, so a blocked request does nothing visible.
            if (CanFight(false))
            {
                SocketConnection.SendAsync("c4247",
                    new Qingame.Sproto.SpTable("LevelId", (uint)level),
                    ReqMoppingUpCallBack);
            }
        }

        private static void ReqMoppingUpCallBack(Qingame.Sproto.SpRpcResult obj)
        {
            // The event fires on every reply, whatever its result.
            DispatchMoppingUp();
        }

        public static void DispatchMoppingUp()
        {
            if (OnMoppingUp != null)
                OnMoppingUp();
        }

        public static bool CanFight(bool showTips = true)
        {
            if (VirtualDreamlandManager.info == null)
                return false;

            // levelId must exceed the wipe level: with a wipe level of 10, levelId 10 fails and 11
            // passes.
            if (VirtualDreamlandManager.info.levelId <= HotProjectDefined.dreamLandWipeLevel)
            {
                if (showTips)
                {
                    var def = Defined.DuplicateDefined.GetInstance().GetLevelDefinition((uint)DuplicateType.DreamLand, HotProjectDefined.dreamLandWipeLevel);
                    UIManager.ShowFloatTips(string.Format(Defined.LangDefined.GetText("需要通关{0}"), def.name), 1);
                }
                return false;
            }

            bool awardLimit;
            int limit = App.Award.AwardManager.GetAwardIsLimit(HotProjectDefined.dreamLandWipeAward, out awardLimit);
            int times = App.Award.AwardManager.GetTimes(HotProjectDefined.dreamLandWipeAward);
            // Only a limited award can block: with a limit of 3, 3 uses fail and 2 uses pass.
            if (awardLimit && limit <= times)
            {
                if (showTips)
                    UIManager.ShowFloatTips(Defined.LangDefined.GetText("今日扫荡次数已用尽"), 1);
                return false;
            }

            return true;
        }
    }
}
