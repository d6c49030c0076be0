using System.Collections.Generic;
using AStar.Collections.MultiDimensional;
using AStar.Collections.PriorityQueue;

namespace AStar.Collections.PathFinder
{
    /// <summary>
    /// The search state over a grid: the best node known for each cell, and the open nodes in order of
    /// F. A cell taken by GetOpenNodeWithSmallestF is closed and is not given again.
    /// </summary>
    internal class PathFinderGraph : IModelAGraph<PathFinderNode>
    {
        private readonly PathFinderNode[,] _nodes;
        private readonly bool[,] _closed;
        private readonly SimplePriorityQueue<PathFinderNode> _open = new SimplePriorityQueue<PathFinderNode>(new ComparePathFinderNodeByFValue());
        private readonly IModelAGrid<short> _grid;
        private readonly bool _useDiagonals;

        public PathFinderGraph(IModelAGrid<short> grid, bool useDiagonals)
        {
            _grid = grid;
            _nodes = new PathFinderNode[grid.Height, grid.Width];
            _closed = new bool[grid.Height, grid.Width];
            _useDiagonals = useDiagonals;
        }

        public bool HasOpenNodes
        {
            get
            {
                DropClosed();
                return _open.Count > 0;
            }
        }

        /// <summary>
        /// The neighbours of node that are neither walls (0) nor closed, each as the graph last recorded
        /// it (one not seen yet has HasBeenVisited false).
        /// </summary>
        public List<PathFinderNode> GetSuccessors(PathFinderNode node)
        {
            List<PathFinderNode> result = new List<PathFinderNode>();
            foreach (Position position in _grid.GetSuccessorPositions(node.Position, _useDiagonals))
            {
                if (_grid[position] == 0 || _closed[position.Row, position.Column])
                {
                    continue;
                }
                PathFinderNode successor = _nodes[position.Row, position.Column];
                successor.Position = position;
                result.Add(successor);
            }
            return result;
        }

        public PathFinderNode GetParent(PathFinderNode node)
        {
            Position parent = node.ParentNodePosition;
            return _nodes[parent.Row, parent.Column];
        }

        public void OpenNode(PathFinderNode node)
        {
            node.HasBeenVisited = true;
            _nodes[node.Position.Row, node.Position.Column] = node;
            _open.Push(node);
        }

        public PathFinderNode GetOpenNodeWithSmallestF()
        {
            DropClosed();
            PathFinderNode node = _open.Pop();
            _closed[node.Position.Row, node.Position.Column] = true;
            return _nodes[node.Position.Row, node.Position.Column];
        }

        // A cell opened again with a lower G leaves its older entry in the queue; those are skipped.
        private void DropClosed()
        {
            while (_open.Count > 0)
            {
                PathFinderNode top = _open.Peek();
                Position at = top.Position;
                if (!_closed[at.Row, at.Column] && _nodes[at.Row, at.Column].G == top.G)
                {
                    return;
                }
                _open.Pop();
            }
        }
    }
}
