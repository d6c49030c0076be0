/*
 * Declares an empty internal class that holds no values.
 */
namespace Dalnoro.Enums
{
    class HomeworldEnum
        {
    }
}
