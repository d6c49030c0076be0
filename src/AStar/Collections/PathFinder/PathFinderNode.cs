namespace AStar.Collections.PathFinder
{
    /// <summary>
    /// What the search knows of a cell: the cost G from the start, the estimate H to the end, F = G + H,
    /// and the cell it was reached from.
    /// </summary>
    internal struct PathFinderNode
    {
        public Position Position;
        public int G;
        public int H;
        public Position ParentNodePosition;
        public bool HasBeenVisited;

        public int F { get { return G + H; } }
    }
}
