/*
 * Finishes a guild elite action fight using GuildManager.guildEliteActionHandler.adresult. A
 * stored result opens the result panel, and a null one returns to the main scene. GetSkipFuncId
 * reports GUILD_ELITEACTION.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class GuildEliteFightHandler : FightHotfixHandler
    {
        public override void ReqSettle(bool isSkipFight = false)
        {
            if (GuildManager.guildEliteActionHandler.adresult != null)
            {
                UIManager.ShowModule("AdventureResultPanel", GuildManager.guildEliteActionHandler.adresult, string.Empty, 1);
            }
            else
            {
                SceneManager.GotoMain(null);
            }
        }

        public override void ChangeSceneJump()
        {
            // The hall is opened first and the elite action panel second, in this order on every
            // return from the fight.
            UIManager.ShowModule("GuildHallPanel");
            UIManager.ShowModule("GuildEliteActionPanel");
        }

        public override FuncFixedId GetSkipFuncId()
        {
            return FuncFixedId.GUILD_ELITEACTION;
        }
    }
}
