/*
 * Ordering contract: Compare returns an int that orders node a against node b.
 */
namespace AStar.Collections.PathFinder
{
    interface INodeCompare<T>
    {
        int Compare(T a, T b);
    }
}
