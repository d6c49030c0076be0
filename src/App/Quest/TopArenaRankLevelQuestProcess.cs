/*
 * Tracks top arena progress as the rankId of the player's current score definition. The value is
 * rechecked when the quest starts, when personal data or champion info arrives, and when the
 * player joins a PvP fight. Every trigger runs the same RefreshInfo check.
 */
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Util;
using System.Collections.Generic;

namespace Dalnoro.App.Quest
{
    public class TopArenaRankLevelQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            // RefreshInfo runs once before the handlers are attached, so progress already reached
            // is picked up at start.
            base.Init(info);
            RefreshInfo();
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack += OnInitSelfInfo;
            HotfixArenaManager.topArenaHandler.OnChampInfoBack += OnChampInfoBack;
            HotfixArenaManager.topArenaHandler.OnJoinPvpFight += OnEnterFight;

        }
        public override void Destroy()
        {
            base.Destroy();
            HotfixArenaManager.topArenaHandler.OnPersonalDataBack -= OnInitSelfInfo;
            HotfixArenaManager.topArenaHandler.OnChampInfoBack -= OnChampInfoBack;
            HotfixArenaManager.topArenaHandler.OnJoinPvpFight -= OnEnterFight;
        }

        private void OnEnterFight()
        {
           RefreshInfo();
        }

        private void OnChampInfoBack(List<TopArenaChampionInfo> obj)
        {
            RefreshInfo();
        }

        private void OnInitSelfInfo()
        {
          RefreshInfo();
        }

        /// <summary>
        /// Only forwards to the base method and adds no behaviour.
        /// </summary>
        public override void SetProcessComplete(long process)
        {
            base.SetProcessComplete(process);
        }

        public void RefreshInfo()
        {
            // Nothing happens while the handler has no score definition, for example before
            // personal data has arrived.
            TopArenaScoreRatioDefinition def= HotfixArenaManager.topArenaHandler.GetSelfScoreDef();
            if (def!=null)
            {
                // A smaller rankId counts as progress, and a step of 0 always takes the first
                // value. From step 5, rankId 3 sets 3 and rankId 7 is ignored.
                if ((uint)def.rankId < Info.CurrentStep || this.Info.CurrentStep == 0)
                {
                    SetProcessComplete(def.rankId);
                }
            }
           
        }

    }
}
