/*
 * Holds a furniture id and part, looking up the definition on each read.
 */
using Dalnoro.Defined;
namespace Dalnoro.App.FairArena
{
    public class FairFurnitureInfo
    {
        public uint id;
        public uint part;

        public HomeworldFurnitureDefintion Def => HomeworldDefined.GetInstance().GetFurnitureDef(this.id);
    }
}
