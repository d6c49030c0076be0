// Stand-in for the client's UIAlign: alignment codes, passed where the icon helpers take a byte (Center's value, 0, is the stand-in's own).
namespace Dalnoro.Enums
{
    public static class UIAlign
    {
        public const byte Center = 0;
    }
}
