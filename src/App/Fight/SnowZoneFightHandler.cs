/*
 * Finishes a snow zone fight, reopens SnowZonePanel afterwards, and reports SNOW_ZONE for skips.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class SnowZoneFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            // Two stored results are checked in order. SnowZoneManager.adresult wins when both are
            // set, and SandGreenManager.adresult is used only when the first is null. With neither
            // set, the player returns to the main scene.
            if (SnowZoneManager.adresult != null)
            {
                UIManager.ShowModule("AdventureResultPanel", SnowZoneManager.adresult, string.Empty, 1);
            }
            else if (SandGreenManager.adresult != null)
            {
                UIManager.ShowModule("AdventureResultPanel", SandGreenManager.adresult, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }

        }

        public override void ChangeSceneJump()
        {
            UIManager.ShowModule("SnowZonePanel");
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.SNOW_ZONE;
        }
    }
}
