/*
 * Returns twice the straight-line distance between two positions, cut to an int.
 */
using AStar;
using AStar.Heuristics;
using System;

namespace AStar.Heuristics
{
    public class Euclidean : ICalculateHeuristic
    {
        public int Calculate(Position source, Position destination)
        {
            // Gaps 3 and 4 give 2*5=10, and the cast drops any fraction.
            return (int)(2 * Math.Sqrt(Math.Pow(source.Row - destination.Row, 2) + Math.Pow(source.Column - destination.Column, 2)));
        }
    }
}
