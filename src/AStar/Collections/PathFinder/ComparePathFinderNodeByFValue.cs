namespace AStar.Collections.PathFinder
{
    /// <summary>
    /// Orders nodes by F, and nodes of equal F by H, so the search leans towards the end.
    /// </summary>
    internal class ComparePathFinderNodeByFValue : INodeCompare<PathFinderNode>
    {
        public int Compare(PathFinderNode a, PathFinderNode b)
        {
            int result = a.F.CompareTo(b.F);
            return result != 0 ? result : a.H.CompareTo(b.H);
        }
    }
}
