/*
 * Replaces PetManager startup so that Initialize only calls the private static
 * DispatchGetPetListEvent, and ReqGraduateList does nothing.
 */
using wxb;
using Dalnoro.App.Pet;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Pet.PetManager))]
    class HotPetManager
    {
        [ReplaceFunction]
        static void Initialize()
        {
            typeof(PetManager).CallStaticMethod("DispatchGetPetListEvent");
        }

        [ReplaceFunction]
        static void ReqGraduateList()
        {

        }
    }
}
