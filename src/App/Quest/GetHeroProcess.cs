/*
 * Adds one quest step when a specific hero reaches a specific rank, by activation or by rank-up.
 * para2 holds "id,rank", for example "1005,3" meaning hero 1005 at rank 3. It must hold at least
 * two integers, or reading the rank fails.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Property;

    internal class GetHeroProcess : BaseQuestProcess
    {
        private uint _id;
        /// <summary>
        /// Target rank, narrowed to a byte from the parsed integer.
        /// </summary>
        private byte _rank;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            var param = info.processParam.para2.ToIntArray(',');
            this._id = (uint)param[0];
            this._rank = (byte)param[1];
            HeroManager.OnActivateEvent -= this.OnActivateEvent;
            HeroManager.OnRankUpEvent -= this.OnRankUpEvent;
            HeroManager.OnActivateEvent += this.OnActivateEvent;
            HeroManager.OnRankUpEvent += this.OnRankUpEvent;
        }

        public override void Destroy()
        {
            base.Destroy();
            HeroManager.OnActivateEvent -= this.OnActivateEvent;
            HeroManager.OnRankUpEvent -= this.OnRankUpEvent;
        }

        private void OnActivateEvent(HeroInfo hero, bool isReset)
        {
            // Activations flagged as a reset do not count.
            if (!isReset)
            {
                this.SetStep(hero);
            }
        }

        private void OnRankUpEvent(HeroInfo hero)
        {
            this.SetStep(hero);
        }

        private void SetStep(HeroInfo hero)
        {
            UnitInfo unit = hero;
            // Both id and rank must match exactly, so passing the target rank in one jump does not
            // count.
            if (unit.unitId == this._id && unit.rank == this._rank)
            {
                this.SetProcessComplete(this.Info.CurrentStep + 1);
            }
        }
    }
}
