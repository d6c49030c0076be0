// Stand-in for the client's LayerId: the render layers (UI is Unity's layer 5).

namespace Dalnoro.Enums
{
    public static class LayerId
    {
        public const int UI = 5;
        public const int Surface = 8;
        public const int SystemAlert = 9;
    }
}
