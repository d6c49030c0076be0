/*
 * Returns twice the squared straight-line distance, with no square root taken.
 */
using AStar;
using AStar.Heuristics;
using System;

namespace AStar.Heuristics
{
    public class EuclideanNoSQR : ICalculateHeuristic
    {
        public int Calculate(Position source, Position destination)
        {
            // Gaps 3 and 4 give 2*25=50.
            return (int)(2 * (Math.Pow(source.Row - destination.Row, 2) + Math.Pow(source.Column - destination.Column, 2)));
        }
    }
}
