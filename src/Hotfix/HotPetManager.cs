using wxb;
using Qarth;
using Dalnoro.App.Pet;
using Dalnoro.App.Network;
using Dalnoro.Networking.Sproto;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Pet.PetManager))]
    class HotPetManager
    {
        [ReplaceFunction]
        static void Initialize()
        {
            // Initialize only dispatches the pet-list event, and ReqGraduateList is left empty, so
            // no graduate request is sent.
            typeof(PetManager).CallStaticMethod("DispatchGetPetListEvent");
        }

        [ReplaceFunction]
        static void ReqGraduateList()
        {

        }
    }
}
