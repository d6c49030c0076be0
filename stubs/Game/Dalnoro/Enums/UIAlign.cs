// Stand-in for the client's UIAlign: alignment codes, passed where the icon helpers take a byte (value 0 as the first stand-in had it).
namespace Dalnoro.Enums
{
    public static class UIAlign
    {
        public const byte Center = 0;
    }
}
