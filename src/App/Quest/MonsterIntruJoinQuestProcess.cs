/*
 * Adds one to the quest step for each fight request and each boss fight request that
 * MonsterIntrudeManager raises, so both kinds count toward the same total. Destroy unsubscribes
 * both.
 */
using Dalnoro.App.MonsterIntrude;

namespace Dalnoro.App.Quest
{
    //参加怪物入侵
    public class MonsterIntruJoinQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            MonsterIntrudeManager.OnReqFight += OnFight;
            MonsterIntrudeManager.OnReqFightBoss += OnFightBoss;
        }

        private void OnFightBoss()
        {
            SetProcessComplete(_info.CurrentStep + 1);
        }

        private void OnFight()
        {
            SetProcessComplete(_info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            MonsterIntrudeManager.OnReqFight -= OnFight;
            MonsterIntrudeManager.OnReqFightBoss -= OnFightBoss;
        }
    }
}
