// Stand-in for the client's resvGroupType enum: named groups of resources that load on demand.
namespace Dalnoro.Enums
{
    public enum resvGroupType
    {
        AutoLoad,
    }
}
