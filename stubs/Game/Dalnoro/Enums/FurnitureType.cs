// Stand-in for the client's FurnitureType: the furniture parts of a home room and their names.

namespace Dalnoro.Enums
{
    public static class FurnitureType
    {
        public const byte Wall = 1;
        public const byte Ground = 2;
        public const byte Window = 3;
        public const byte Bed = 4;
        public const byte Chair = 5;
        public const byte Cabine = 6;
        public const byte Ex = 7;

        public static string GetName(int type)
        {
            switch (type)
            {
                case Wall: return nameof(Wall);
                case Ground: return nameof(Ground);
                case Window: return nameof(Window);
                case Bed: return nameof(Bed);
                case Chair: return nameof(Chair);
                case Cabine: return nameof(Cabine);
                case Ex: return nameof(Ex);
                default: return string.Empty;
            }
        }
    }
}
