/*
 * Search-graph contract: open nodes, take the open node with the smallest F, and look up
 * successors and parents.
 */
using System.Collections.Generic;

namespace AStar.Collections.PathFinder
{
    interface IModelAGraph<T>
    {
        bool HasOpenNodes { get; }

        List<T> GetSuccessors(T node);

        T GetParent(T node);

        void OpenNode(T node);

        T GetOpenNodeWithSmallestF();
    }
}
