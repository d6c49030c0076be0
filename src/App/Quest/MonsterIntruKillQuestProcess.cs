/*
 * Adds one to the quest step for each MonsterIntrudeManager.OnMonsterKilled event, whatever
 * monster id it carries, and Destroy removes the handler.
 */
using Dalnoro.App.MonsterIntrude;

namespace Dalnoro.App.Quest
{
    //击杀怪物入侵
    public class MonsterIntruKillQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            MonsterIntrudeManager.OnMonsterKilled += OnMonsterKilled;
        }

        private void OnMonsterKilled(uint obj)
        {
            SetProcessComplete(_info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            MonsterIntrudeManager.OnMonsterKilled -= OnMonsterKilled;
        }
    }
}
