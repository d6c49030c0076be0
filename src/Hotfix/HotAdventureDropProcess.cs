/*
 * Each auto-play award advances the quest by one step, except for a team quest while the player
 * has no team.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.EnergyExchange;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Gacha;
using Dalnoro.App.Lab;
using Dalnoro.App.Quest;
using Dalnoro.App.Shop;
using Dalnoro.App.TreviFountain;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(AdventureDropProcess))]
    class HotAdventureDropProcess
    {
        [ReplaceFunction]
        static void OnTakeAutoPlayAward(AdventureDropProcess source,DuplicateAutoPlayInfo obj)
        {
            bool isTeamQuest = FriendTeamQuestManager.IsTeamQuest(source.Info);
            bool hasTeam = FriendTeamManager.HasTeam();

            // The condition reduces to not a team quest, or having a team.
            if ((isTeamQuest && hasTeam) || !isTeamQuest)
            {
                source.SetProcessComplete(source.Info.CurrentStep + 1);
            }
        }
    }
}
