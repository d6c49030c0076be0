// Stand-in for the client's PetManager: keeps what it is given and hands it back.
// Left empty: Initialize, ReqGraduateList (src's patches replace them and do not call them).
using System;

namespace Dalnoro.App.Pet
{
    public class PetManager
    {
        public static event Action OnGetPetListEvent;

        public static void Initialize()
        { }
        public static void ReqGraduateList()
        { }
        private static void DispatchGetPetListEvent()
        {
            OnGetPetListEvent?.Invoke();
        }
    }
}
