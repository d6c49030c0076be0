/*
 * Path finder contract: FindPath returns an array of positions for start to end.
 */
namespace AStar
{
    public interface IFindAPath
    {
        Position[] FindPath(Position start, Position end);
    }
}
