/*
 * Holds two integers as one value type that can be added component by component.
 */
namespace Dalnoro.Module
{
    public struct IntPair
    {
        public int x;
        public int y;
        public IntPair(int ix, int iy)
        {
            x = ix;
            y = iy;
        }

        /// <summary>
        /// Sums each component on its own, so (1, 2) + (3, 4) gives (4, 6).
        /// </summary>
        public static IntPair operator +(IntPair a, IntPair b)
        {
            return new IntPair(a.x + b.x, a.y + b.y);
        }
    }
}
