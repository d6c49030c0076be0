/*
 * Estimates the cost between two grid positions from their row and column gaps, scaled by 2.
 */
using AStar;
using AStar.Heuristics;
using System;

namespace AStar.Heuristics
{
    public class Custom1 : ICalculateHeuristic
    {
        public int Calculate(Position source, Position destination)
        {
            int D = 2;

            Position delta = new Position(Math.Abs(destination.Row - source.Row), Math.Abs(destination.Column - source.Column));

            int diagonalMoves = Math.Abs(delta.Row - delta.Column);
            int straightMoves = Math.Abs((delta.Row + delta.Column - diagonalMoves) / 2);

            // Example: gaps 3 and 1 give diagonalMoves 2 and straightMoves 1, so the result is
            // 2*(1+2+3+1)=14.
            return D * (straightMoves + diagonalMoves + delta.Row + delta.Column);
        }
    }
}
