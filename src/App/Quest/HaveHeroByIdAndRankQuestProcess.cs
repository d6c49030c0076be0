/*
 * Sets the quest step to the current rank of one hero, looked up in HotHeroManager.unitRankDict.
 * It runs once at Init, so an existing hero counts at once, and again after any activation or
 * rank-up, whichever hero it was.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Property;
    using Dalnoro.Hotfix;

    public class HaveHeroByIdAndRankQuestProcess : BaseQuestProcess
    {
        private uint _id;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            this._id = 0;
            // If para2 is not a valid unsigned integer, TryParse leaves _id at 0.
            uint.TryParse(info.processParam.para2, out _id);
            HeroManager.OnActivateEvent -= OnActivateEvent;
            HeroManager.OnRankUpEvent -= this.OnRankUpEvent;
            HeroManager.OnActivateEvent += OnActivateEvent;
            HeroManager.OnRankUpEvent += this.OnRankUpEvent;
            this.SetStep();
        }

        public override void Destroy()
        {
            base.Destroy();
            HeroManager.OnActivateEvent -= OnActivateEvent;
            HeroManager.OnRankUpEvent -= this.OnRankUpEvent;
        }

        private void OnActivateEvent(HeroInfo arg1, bool arg2)
        {
            this.SetStep();
        }

        private void OnRankUpEvent(HeroInfo obj)
        {
            this.SetStep();
        }

        private void SetStep()
        {
            // A hero missing from the dictionary leaves the step unchanged; otherwise the rank is
            // assigned, so a rank of 4 sets step 4.
            if (HotHeroManager.unitRankDict.TryGetValue(_id, out int value))
            {
                SetProcessComplete(value);
            }
        }
    }
}
