/*
 * Advances daily-challenge quest progress on winning battles, using the same team rule as the
 * other quest processes: a team quest counts only while the player has a team.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Gacha;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DailyChallengesQuestProcess))]
    class HotDailyChallengesQuestProcess
    {
        [ReplaceFunction]
        static void OnFinish(DailyChallengesQuestProcess source,BattleResultInfo info)
        {
            // A null result or a loss adds nothing.
            if (info != null && info.isWin)
            {
                bool isTeamQuest = FriendTeamQuestManager.IsTeamQuest(source.Info);
                bool hasTeam = FriendTeamManager.HasTeam();

                if ((isTeamQuest && hasTeam) || !isTeamQuest)
                {
                    source.SetProcessComplete(source.Info.CurrentStep + 1);
                }
            }
        }

        [ReplaceFunction]
        static void OnMopUpEvent(DailyChallengesQuestProcess source,BattleResultInfo info, int times)
        {
            if (info != null && info.isWin)
            {
                bool isTeamQuest = FriendTeamQuestManager.IsTeamQuest(source.Info);
                bool hasTeam = FriendTeamManager.HasTeam();

                if ((isTeamQuest && hasTeam) || !isTeamQuest)
                {
                    // A mop-up adds all its runs at once, so CurrentStep 2 with times 3 becomes 5.
                    source.SetProcessComplete(source.Info.CurrentStep + times);
                }
            }
        }
    }
}
