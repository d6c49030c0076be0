/*
 * Heuristic contract: Calculate gives an integer cost estimate from source to destination.
 */
namespace AStar.Heuristics
{
    public interface ICalculateHeuristic
    {
        int Calculate(Position source, Position destination);
    }
}
