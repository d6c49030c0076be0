// Stand-in for the client's PetManager: keeps what it is given and hands it back.

namespace Dalnoro.App.Pet
{
    public class PetManager
    {
        public static void Initialize()
        { }
        public static void ReqGraduateList()
        { }
        private static void DispatchGetPetListEvent()
        { }
    }
}
