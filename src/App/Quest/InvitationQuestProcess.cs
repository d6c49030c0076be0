/*
 * Sets the quest step to the number of entries in InvitationManager.infoList after each info init
 * and each user deletion. The value is absolute and can fall after a deletion. Nothing is counted
 * in Init itself, and the handlers are removed before being added, so a repeated Init subscribes
 * once.
 */
using Dalnoro.App.Invitation;

namespace Dalnoro.App.Quest
{
    class InvitationQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            InvitationManager.OnInfoInitBack -= OnInfoInitBack;
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;

            InvitationManager.OnInfoInitBack += OnInfoInitBack;
            InvitationManager.OnDeleteUserBack += OnDeleteUserBack;
        }

        private void OnDeleteUserBack(uint obj)
        {
            SetProcessComplete(InvitationManager.infoList.Count);
        }

        private void OnInfoInitBack()
        {
            SetProcessComplete(InvitationManager.infoList.Count);
        }

        public override void Destroy()
        {
            base.Destroy();
            InvitationManager.OnInfoInitBack -= OnInfoInitBack;
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;

        }
    }
}
