// Stand-in for the client's UnitFightPlace: a formation's UI slot and its fight cell (src's HotfixUIUtil shows the rule).

namespace Dalnoro.Enums
{
    public class UnitFightPlace
    {
        // Slots 0-1 are cells 1-2, slots from 2 on are cells from 11 on.
        public static int GetCellIndexByUIIndex(int uiIndex)
        {
            return uiIndex < 2 ? uiIndex + 1 : uiIndex + 9;
        }

        public static int GetUIIndexByCellIndex(int cellIndex)
        {
            return cellIndex <= 2 ? cellIndex - 1 : cellIndex - 9;
        }
    }
}
