using System.Linq;
namespace AStar.Heuristics
{
    /// <summary>
    /// The supported heuristic methods for distance calculation from one node to a destination node
    /// </summary>
    public enum HeuristicFormula
    {
        Manhattan = 1,
        MaxDXDY = 2,
        DiagonalShortCut = 3,
        Euclidean = 4,
        EuclideanNoSQR = 5,
        Custom1 = 6,
        Manhattan2 = 7
    }
}
