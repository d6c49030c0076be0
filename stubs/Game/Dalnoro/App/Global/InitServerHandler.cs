// Stand-in for the client's InitServerHandler: the steps of the start-up sequence; it keeps the steps reached, in order.
using System.Collections.Generic;

namespace Dalnoro.App.Global
{
    /// <summary>
    /// Each step method only appends its own name to doneSteps, recording calls in order, repeats
    /// included.
    /// </summary>
    public class InitServerHandler
    {
        public readonly List<string> doneSteps = new List<string>();

        public void OnArenaInfoComplete()
        {
            doneSteps.Add(nameof(OnArenaInfoComplete));
        }

        public void OnEquipList()
        {
            doneSteps.Add(nameof(OnEquipList));
        }

        public void OnGetPetListSuccess()
        {
            doneSteps.Add(nameof(OnGetPetListSuccess));
        }

        public void RequestGenderSwap()
        {
            doneSteps.Add(nameof(RequestGenderSwap));
        }

        private void OnTeamArenaInitialize()
        {
            doneSteps.Add(nameof(OnTeamArenaInitialize));
        }

        private void OnRobotList()
        {
            doneSteps.Add(nameof(OnRobotList));
        }

        private void OnGetSpaceShipSuccess()
        {
            doneSteps.Add(nameof(OnGetSpaceShipSuccess));
        }

        private void OnGenderSwapInitSuccess()
        {
            doneSteps.Add(nameof(OnGenderSwapInitSuccess));
        }
    }
}
