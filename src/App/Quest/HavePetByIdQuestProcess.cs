/*
 * Completes the quest once the pet whose id comes from para2 is active. It checks at Init and
 * again on each pet award event and each pet exchange event. Init removes both subscriptions
 * before adding them, so a repeated Init leaves one of each, and Destroy drops them.
 */
namespace Dalnoro.App.Quest
{
    public class HavePetByIdQuestProcess : BaseQuestProcess
    {
        private uint _id;
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            _id = 0;
            // A para2 that is not a valid uint leaves _id at 0, because TryParse writes 0 on
            // failure.
            uint.TryParse(info.processParam.para2, out _id);

            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetAwardPetsGet", NewPetAwardEvent);
            Dalnoro.Utils.HotfixEventUtil.AddEventListener("NewPetAwardPetsGet", NewPetAwardEvent);

            //监听pet是否兑换
            PetNewManager.OnPetExchange -= OnPetExchange;
            PetNewManager.OnPetExchange += OnPetExchange;

            SetStep();
        }

        private void OnPetExchange(uint arg1, uint arg2)
        {
            SetStep();
        }

        public override void Destroy()
        {
            base.Destroy();
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetAwardPetsGet", NewPetAwardEvent);

            PetNewManager.OnPetExchange -= OnPetExchange;
        }

        private void NewPetAwardEvent(object obj)
        {
            SetStep();
        }

        private void SetStep()
        {
            if (PetNewManager.IsPetActive(_id))
            {
                SetProcessComplete(1);
            }
        }
    }
}
