/*
 * Sets the quest step to the highest level among owned pets whose petId matches the uint in para2.
 * SetStep recomputes it at Init and after pet award, level-up, list request, one-click level-up
 * and exchange events. Each handler is removed before being added, so a repeated Init leaves one
 * subscription each, and Destroy removes all five.
 */
using System.Collections.Generic;

namespace Dalnoro.App.Quest
{
    public class PetFullByIdQuestProcess : BaseQuestProcess
    {
        private uint _id;
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            _id = 0;
            // A para2 that is not a valid uint leaves _id at 0.
            uint.TryParse(info.processParam.para2, out _id);

            PetNewManager.OnOneClickLevelUp -= OnOneClickLevelUp;
            PetNewManager.OnPetExchange -= OnPetExchange;

            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetLevelUpEvent", NewPetLevelUpEvent);
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetAwardPetsGet", NewPetAwardEvent);
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetReqListEvent", NewPetReqListEvent);

            PetNewManager.OnOneClickLevelUp += OnOneClickLevelUp;
            PetNewManager.OnPetExchange += OnPetExchange;
            Dalnoro.Utils.HotfixEventUtil.AddEventListener("NewPetAwardPetsGet", NewPetAwardEvent);
            Dalnoro.Utils.HotfixEventUtil.AddEventListener("NewPetLevelUpEvent", NewPetLevelUpEvent);
            Dalnoro.Utils.HotfixEventUtil.AddEventListener("NewPetReqListEvent", NewPetReqListEvent);

            SetStep();
        }

        private void NewPetReqListEvent(object obj)
        {
            SetStep();
        }

        private void NewPetLevelUpEvent(object obj)
        {
            SetStep();
        }

        private void OnOneClickLevelUp(uint obj)
        {
            SetStep();
        }

        private void OnPetExchange(uint arg1, uint arg2)
        {
            SetStep();
        }

        public override void Destroy()
        {
            base.Destroy();
            PetNewManager.OnOneClickLevelUp -= OnOneClickLevelUp;
            PetNewManager.OnPetExchange -= OnPetExchange;
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetAwardPetsGet", NewPetAwardEvent);
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetLevelUpEvent", NewPetLevelUpEvent);
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("NewPetReqListEvent", NewPetReqListEvent);
        }

        private void NewPetAwardEvent(object obj)
        {
            SetStep();
        }

        private void SetStep()
        {
            // Once the step is complete, later events no longer change the value.
            if (Info.IsStepComplete == true)
            {
                return;
            }
            // Starts at 0, so no matching pet or a null petList writes 0.
            long step = 0;
            List<PetNewInfo> petList = PetNewManager.petList;
            if (petList != null)
            {
                for (int i = 0; i < petList.Count; i++)
                {
                    PetNewInfo petInfo = petList[i];
                    // Several pets can share one petId and the highest level wins; levels 3 and 7
                    // give step 7.
                    if (petInfo.petId == _id)
                    {
                        if (petInfo.level > step)
                        {
                            step = petInfo.level;
                        }
                    }
                }
            }
            // The value is absolute and is written even when lower than the current step.
            SetProcessComplete(step);
        }
    }
}
