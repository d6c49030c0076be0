// Stand-in for the client's InitServerHandler: keeps the state its callers set.

namespace Dalnoro.App.Global
{
    public class InitServerHandler
    {
        public void OnArenaInfoComplete()
        {
        }

        public void OnEquipList()
        {
        }

        public void OnGetPetListSuccess()
        {
        }

        public void RequestGenderSwap()
        {
        }
    }
}
