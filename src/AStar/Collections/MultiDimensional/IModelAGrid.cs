/*
 * Grid contract with cells of T that are read and written by row and column or by Position, plus
 * the successor positions of a cell; the diagonal flag defaults to false.
 */
using AStar.Collections.PathFinder;
using AStar.Collections.PriorityQueue;
using System.Collections.Generic;
namespace AStar.Collections.MultiDimensional
{
    public interface IModelAGrid<T>
    {
        int Height { get; }

        int Width { get; }

        T this[int row, int column] { get; set; }

        T this[Position position] { get; set; }

        List<Position> GetSuccessorPositions(Position node, bool optionsUseDiagonals = false);
    }
}
