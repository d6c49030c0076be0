// Stand-in for the client's UnitFightPlace: holds the fields the hot-fix reads.

namespace Dalnoro.Enums
{
    public class UnitFightPlace
    {
        public static int GetCellIndexByUIIndex(int p0)
        { return default; }
        public static int GetUIIndexByCellIndex(int p0)
        { return default; }
    }
}
