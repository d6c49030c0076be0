using System;

namespace AStar
{
    /// <summary>
    /// A cell of the grid by row and column; two positions with the same row and column are equal.
    /// </summary>
    public struct Position : IEquatable<Position>
    {
        public int Row { get; }

        public int Column { get; }

        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public bool Equals(Position other)
        {
            return Row == other.Row && Column == other.Column;
        }

        public override bool Equals(object obj)
        {
            return obj is Position other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Row * 397 ^ Column;
        }

        public static bool operator ==(Position a, Position b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Position a, Position b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return "[" + Row + "," + Column + "]";
        }
    }
}
