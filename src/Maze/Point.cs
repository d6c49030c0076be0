namespace Maze
{
    /// <summary>
    /// A cell of a Maze2 grid (X is the first index of MazeArray, Y the second), with the costs the
    /// search gives it: G from the start, H to the end, F = G + H, and the cell it came from.
    /// </summary>
    public class Point
    {
        public Point ParentPoint;
        public int F;
        public int G;
        public int H;
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public void CalcF()
        {
            F = G + H;
        }
    }
}
