/*
 * Sets the quest step to the highest fight power among formations 54, 1 and 15. It recomputes at
 * Init, on each formation fetch, and when the hero main panel or the fight setting panel closes.
 * Each handler is removed before being added, so a repeated Init subscribes once.
 */
using Dalnoro.App.Fight;
using Dalnoro.Hotfix;
using System;

namespace Dalnoro.App.Quest
{
    //最强阵容
    public class StrongestFightQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);

            HotFormationHandler.RemoveFightGetFormation(OnFightGetFormation);
            HotHeroMainPanel.OnHeroMainPanelClose -= OnHeroMainPanelClose;
            HotFightSettingPanel2.OnFightSettingPanel2Close -= OnFightSettingPanel2Close;

            HotFormationHandler.AddFightGetFormation(OnFightGetFormation);
            HotHeroMainPanel.OnHeroMainPanelClose += OnHeroMainPanelClose;
            HotFightSettingPanel2.OnFightSettingPanel2Close += OnFightSettingPanel2Close;

            // Computed right away so progress reflects the current lineups before any event
            // arrives.
            OnFightGetFormation();
        }

        private void OnFightSettingPanel2Close()
        {
            OnFightGetFormation();
        }

        private void OnHeroMainPanelClose()
        {
            OnFightGetFormation();
        }

        private void OnFightGetFormation()
        {
            //1	战斗常规布阵
            //15 精灵商店
            //54 最强布阵 
            int strongestPower = FightManager.formationHandler.GetFightPower(54);
            int normalPower = FightManager.formationHandler.GetFightPower(1);
            int shopPower = FightManager.formationHandler.GetFightPower(15);
            // Example: powers 1200, 1500 and 900 give 1500. The value is absolute, so a weaker
            // lineup can lower the step.
            SetProcessComplete((long)Math.Max(Math.Max(strongestPower, normalPower), shopPower));
        }
        public override void Destroy()
        {
            base.Destroy();
            HotFormationHandler.RemoveFightGetFormation(OnFightGetFormation);
            HotHeroMainPanel.OnHeroMainPanelClose -= OnHeroMainPanelClose;
            HotFightSettingPanel2.OnFightSettingPanel2Close -= OnFightSettingPanel2Close;
        }
    }
}
