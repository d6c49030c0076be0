// Stand-in for the client's DeadlyTrainDefinition: one definition row, with the fields the hot-fix reads.

namespace Dalnoro.Defined
{
    public class DeadlyTrainDefinition
    {
    }
}
