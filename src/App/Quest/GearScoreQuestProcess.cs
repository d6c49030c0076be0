/*
 * Sets the quest step to GearManager.maxScore after every score save; the value is assigned, not
 * added.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Gear;

    public class GearScoreQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GearManager.OnSaveScore += OnSaveScore;
        }

        public override void Destroy()
        {
            base.Destroy();
            GearManager.OnSaveScore -= OnSaveScore;
        }

        void OnSaveScore()
        {
            SetProcessComplete(GearManager.maxScore);
        }
    }
}
