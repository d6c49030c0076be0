/*
 * Each arena finish, won or lost, advances the quest by one step, except for a team quest while
 * the player has no team.
 */
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Quest;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(PvpTimesQuestProcess))]
    class HotPvpTimesQuestProcess
    {
        [ReplaceFunction]
        static void ArenaManager_OnArenaFinish(PvpTimesQuestProcess source,bool isWin)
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
