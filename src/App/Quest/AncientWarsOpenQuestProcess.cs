/*
 * Keeps an Ancient Wars progress quest equal to a total recomputed from AncientWarsManager state
 * rather than added to. Init computes the total at once and then subscribes to win pushes, time
 * resets and init replies. Each of these runs the same full recount, so repeated or out-of-order
 * events cannot double count. Init removes each handler before adding it, and Destroy removes all
 * three.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.AncientWars;
    using Dalnoro.Defined;

    public class AncientWarsOpenQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            this.RefreshProcessComplete();
            AncientWarsManager.OnWinPush -= this.OnWinPush;
            AncientWarsManager.OnTimeReset -= this.OnTimeReset;
            AncientWarsManager.OnInitBack -= this.OnInitBack;
            AncientWarsManager.OnWinPush += this.OnWinPush;
            AncientWarsManager.OnTimeReset += this.OnTimeReset;
            AncientWarsManager.OnInitBack += this.OnInitBack;

        }

        private void OnInitBack()
        {
            this.RefreshProcessComplete();
        }

        private void OnTimeReset()
        {
            this.RefreshProcessComplete();
        }

        private void OnWinPush(uint camp, uint index)
        {
            this.RefreshProcessComplete();
        }

        private void RefreshProcessComplete()
        {
            var nowCamp = AncientWarsManager.GetCampNew(out int _);
            // With no current camp (zero or below), the quest drops back to 0 progress.
            if (nowCamp <= 0)
            {
                this.SetProcessComplete(0);
                return;
            }

            var campList = AncientWarsManager.infoList;
            int process = 0;
            // Each camp up to the current one adds its nowIndex, plus one point each for reaching
            // the mine and totem thresholds. Example: with nowCamp 2, camp 1 at index 5 with mine
            // param1 3 and totems param3 6 gives 5+1=6, and camp 2 at index 2 with param1 3 and
            // param3 1 gives 2+1=3, for a total of 9.
            for (int i = 0; i < campList.Count; i++)
            {
                var info = campList[i];
                if (info.camp <= nowCamp)
                {
                    var campMineDef = AncientWarsDefined.GetInstance().GetDeByType(info.camp, AncientWarsDefined.AncientWarsMine);
                    var campTotemsDef = AncientWarsDefined.GetInstance().GetDeByType(info.camp, AncientWarsDefined.AncientWarsTotems);
                    process += (int)info.nowIndex;
                    // A missing definition adds no bonus point; it does not stop the count.
                    if (campMineDef != null && campMineDef.param1 <= info.nowIndex)
                    {
                        process++;
                    }
                    if (campTotemsDef != null && campTotemsDef.param3 <= info.nowIndex)
                    {
                        process++;
                    }
                }
            }

            this.SetProcessComplete(process);
        }

        public override void Destroy()
        {
            base.Destroy();
            AncientWarsManager.OnWinPush -= this.OnWinPush;
            AncientWarsManager.OnTimeReset -= this.OnTimeReset;
            AncientWarsManager.OnInitBack -= this.OnInitBack;
        }
    }
}
