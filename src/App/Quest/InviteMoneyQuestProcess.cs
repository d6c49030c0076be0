/*
 * Adds each positive amount from UserManager.OnPayAmountEvent to the quest step and ignores zero
 * or negative amounts. For example, step 30 and an event of 20 give 50.
 */
using Dalnoro.App.User;

namespace Dalnoro.App.Quest
{
    public class InviteMoneyQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            UserManager.OnPayAmountEvent += UserManager_OnPayAmountEvent;
        }
        void UserManager_OnPayAmountEvent(int num)
        {
            if (num > 0)
            {
                SetProcessComplete(_info.CurrentStep + num);
            }
        }
        public override void Destroy()
        {
            base.Destroy();
            UserManager.OnPayAmountEvent -= UserManager_OnPayAmountEvent;
        }
    }
}
