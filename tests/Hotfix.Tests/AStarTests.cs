/*
 * Checks that the grid path finder walks around a wall in single up, down, left or right steps
 * over non-zero cells, and that the same finder returns an empty path once the wall's only gap is
 * closed.
 */
using AStar;
using AStar.Collections.MultiDimensional;
using Xunit;

namespace Hotfix.Tests
{
    public class AStarTests
    {
        [Fact]
        public void FindPath_GoesRoundAWall()
        {
            // 5x5 open grid with a wall down column 2, rows 0-3; the only way across is row 4.
            WorldGrid grid = new WorldGrid(5, 5);
            for (int row = 0; row < 5; row++)
            {
                for (int column = 0; column < 5; column++)
                {
                    // Zero marks a blocked cell and one an open cell, so column 2 is blocked in
                    // rows 0 to 3 and open only in row 4.
                    grid[row, column] = (short)(column == 2 && row < 4 ? 0 : 1);
                }
            }
            IFindAPath finder = new PathFinder(grid);

            Position[] path = finder.FindPath(new Position(0, 0), new Position(0, 4));

            // Down column 0 to row 4 is 4 steps, along row 4 to column 4 is 4 more, and up column
            // 4 to row 0 is 4 more: 12 moves, so 13 positions counting both ends.
            Assert.Equal(13, path.Length);
            Assert.Equal(new Position(0, 0), path[0]);
            Assert.Equal(new Position(0, 4), path[path.Length - 1]);
            Assert.Contains(new Position(4, 2), path);
            for (int i = 1; i < path.Length; i++)
            {
                Assert.NotEqual(0, grid[path[i]]);
                // The sum of the row and column differences must be exactly 1, so no step is
                // diagonal, skipped or repeated.
                Assert.Equal(1, System.Math.Abs(path[i].Row - path[i - 1].Row) + System.Math.Abs(path[i].Column - path[i - 1].Column));
            }

            // Blocking the one open cell of column 2 cuts the grid in two, so no path exists.
            grid[4, 2] = 0;
            Assert.Empty(finder.FindPath(new Position(0, 0), new Position(0, 4)));
        }
    }
}
