/*
 * Runs A* from start to end over a grid of short cells. Open nodes live in a PathFinderGraph, and
 * each turn takes the one with the least F. Each successor gets G from the step cost and H from
 * the heuristic, and is opened again only when the new G beats the one it already has. Reaching
 * end walks back through parent positions to build the path. No search state is kept between
 * calls, because each FindPath builds a new graph.
 */
using System.Collections.Generic;
using AStar.Collections.MultiDimensional;
using AStar.Collections.PathFinder;
using AStar.Heuristics;

namespace AStar
{
    /// <summary>
    /// A* over a grid whose 0 cells are walls. A straight step costs 2 and a diagonal one 3, the
    /// scale of the heuristics beside it (Euclidean unless another is given).
    /// </summary>
    public class PathFinder : IFindAPath
    {
        /// <summary>
        /// Three over two is 1.5, close to the square root of 2, so a diagonal step costs about its
        /// length measured against a straight one.
        /// </summary>
        private const int StraightCost = 2;
        private const int DiagonalCost = 3;

        private readonly IModelAGrid<short> _grid;
        private readonly ICalculateHeuristic _heuristic;
        private readonly bool _useDiagonals;

        public PathFinder(IModelAGrid<short> grid, ICalculateHeuristic heuristic = null, bool useDiagonals = false)
        {
            _grid = grid;
            _heuristic = heuristic ?? new Euclidean();
            _useDiagonals = useDiagonals;
        }

        /// <summary>
        /// The cells from start to end, both included; empty when either is a wall or off the grid,
        /// or when no way joins them.
        /// </summary>
        public Position[] FindPath(Position start, Position end)
        {
            // A wall or off-grid start or end returns at once, before any graph is built.
            if (!IsOpen(start) || !IsOpen(end))
            {
                return new Position[0];
            }
            PathFinderGraph graph = new PathFinderGraph(_grid, _useDiagonals);
            // The start node is its own parent, and OrderClosedNodesAsArray stops on that
            // self-link.
            graph.OpenNode(new PathFinderNode
            {
                Position = start,
                ParentNodePosition = start,
                H = _heuristic.Calculate(start, end)
            });
            while (graph.HasOpenNodes)
            {
                PathFinderNode current = graph.GetOpenNodeWithSmallestF();
                // The goal is tested when a node is taken from the open set. When start equals
                // end, the first node taken matches and the path is that single cell.
                if (current.Position == end)
                {
                    return OrderClosedNodesAsArray(graph, current);
                }
                foreach (PathFinderNode successor in graph.GetSuccessors(current))
                {
                    // A move is diagonal only when both row and column change. From (2,3), a step
                    // to (3,4) adds 3 to G and a step to (2,4) adds 2.
                    bool diagonal = successor.Position.Row != current.Position.Row && successor.Position.Column != current.Position.Column;
                    int g = current.G + (diagonal ? DiagonalCost : StraightCost);
                    // A visited successor whose recorded G is no higher is skipped. A cheaper
                    // route opens it again with the current node as its new parent.
                    if (successor.HasBeenVisited && successor.G <= g)
                    {
                        continue;
                    }
                    graph.OpenNode(new PathFinderNode
                    {
                        Position = successor.Position,
                        ParentNodePosition = current.Position,
                        G = g,
                        H = _heuristic.Calculate(successor.Position, end)
                    });
                }
            }
            // The open set ran out without end ever being taken.
            return new Position[0];
        }

        private bool IsOpen(Position position)
        {
            // The bounds are tested first, and && stops early, so the grid is never indexed off
            // its edges.
            return position.Row >= 0 && position.Row < _grid.Height && position.Column >= 0 && position.Column < _grid.Width
                && _grid[position] != 0;
        }

        private static Position[] OrderClosedNodesAsArray(PathFinderGraph graph, PathFinderNode end)
        {
            List<Position> path = new List<Position>();
            PathFinderNode node = end;
            path.Add(node.Position);
            // Walks parent links from end back to the self-parented start, then reverses the list
            // so the array runs from start to end.
            while (node.Position != node.ParentNodePosition)
            {
                node = graph.GetParent(node);
                path.Add(node.Position);
            }
            path.Reverse();
            return path.ToArray();
        }
    }
}
