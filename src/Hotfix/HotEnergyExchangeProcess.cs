/*
 * Each energy exchange, of any type, advances the quest by one step, except for a team quest while
 * the player has no team.
 */
using Dalnoro.App.EnergyExchange;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Quest;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(EnergyExchangeProcess))]
    class HotEnergyExchangeProcess
    {
        [ReplaceFunction]
        static void OnExchangeEvent(EnergyExchangeProcess source,EnergyExchangeType type)
        {
            bool isTeamQuest = FriendTeamQuestManager.IsTeamQuest(source.Info);
            bool hasTeam = FriendTeamManager.HasTeam();

            if ((isTeamQuest && hasTeam) || !isTeamQuest)
            {
                source.SetProcessComplete(source.Info.CurrentStep + 1);
            }
        }
    }
}
