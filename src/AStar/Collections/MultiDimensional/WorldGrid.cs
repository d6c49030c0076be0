using System.Collections.Generic;

namespace AStar.Collections.MultiDimensional
{
    /// <summary>
    /// The map the path finder walks: a cell holding 0 is a wall, any other value is open.
    /// </summary>
    public class WorldGrid : IModelAGrid<short>
    {
        private readonly short[,] _cells;

        public WorldGrid(int height, int width)
        {
            _cells = new short[height, width];
        }

        public WorldGrid(short[,] cells)
        {
            _cells = (short[,])cells.Clone();
        }

        public int Height { get { return _cells.GetLength(0); } }

        public int Width { get { return _cells.GetLength(1); } }

        public short this[int row, int column]
        {
            get { return _cells[row, column]; }
            set { _cells[row, column] = value; }
        }

        public short this[Position position]
        {
            get { return _cells[position.Row, position.Column]; }
            set { _cells[position.Row, position.Column] = value; }
        }

        /// <summary>
        /// The neighbours of node that lie on the grid, walls included: up, right, down, left, then the
        /// four diagonals when asked for.
        /// </summary>
        public List<Position> GetSuccessorPositions(Position node, bool optionsUseDiagonals = false)
        {
            List<Position> result = new List<Position>();
            int[] rows = { -1, 0, 1, 0, -1, 1, 1, -1 };
            int[] columns = { 0, 1, 0, -1, 1, 1, -1, -1 };
            int count = optionsUseDiagonals ? 8 : 4;
            for (int i = 0; i < count; i++)
            {
                int row = node.Row + rows[i];
                int column = node.Column + columns[i];
                if (row >= 0 && row < Height && column >= 0 && column < Width)
                {
                    result.Add(new Position(row, column));
                }
            }
            return result;
        }
    }
}
