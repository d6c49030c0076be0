// Stand-in for UnityEngine.Vector2Int: a pair of ints.
namespace UnityEngine
{
    /// <summary>
    /// A pair of int coordinates that prints as (x, y).
    /// </summary>
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", x, y);
        }
    }
}
