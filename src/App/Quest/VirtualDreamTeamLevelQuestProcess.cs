/*
 * Tracks team dreamland progress as levels cleared, taken as VirtualDreamlandTeamManager.levelId
 * minus one. The value is checked at Init, after each fight and when team info comes back.
 * Progress only moves forward: it is set only when the new value is greater than the current step.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.VirtualDreamland;

namespace Dalnoro.App.Quest
{
    public class VirtualDreamTeamLevelQuestProcess:BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            // Example: with levelId 4 and current step 2, progress becomes 3. With a current step
            // of 3 or more, nothing changes.
            if (VirtualDreamlandTeamManager.levelId-1> info.CurrentStep)
            {
                SetProcessComplete(VirtualDreamlandTeamManager.levelId - 1);
            }
            VirtualDreamlandTeamManager.OnFightFinish += OnFightEnd;
            VirtualDreamlandTeamManager.OnInitBack += OnInitInfo;
            
        }

        public override void Destroy()
        {
            
            base.Destroy();
            VirtualDreamlandTeamManager.OnFightFinish -= OnFightEnd;
            VirtualDreamlandTeamManager.OnInitBack -= OnInitInfo;
        }

        /// <summary>
        /// Whether the fight was won is not checked. Only levelId decides, so a lost fight leaves
        /// progress alone only if levelId has not moved.
        /// </summary>
        private void OnFightEnd(BattleResultInfo obj)
        {
            if (VirtualDreamlandTeamManager.levelId - 1 > Info.CurrentStep)
            {
                SetProcessComplete(VirtualDreamlandTeamManager.levelId -1 );
            }
        }

        private void OnInitInfo()
        {
            if (VirtualDreamlandTeamManager.levelId - 1 > Info.CurrentStep)
            {
                SetProcessComplete(VirtualDreamlandTeamManager.levelId - 1);
            }
        }
    }
}
