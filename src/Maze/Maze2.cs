using System;
using System.Collections.Generic;

namespace Maze
{
    /// <summary>
    /// A* over MazeArray[x][y]: a cell is walkable when it holds canmove. Steps go up, down, left and
    /// right (cost 10); with isIgnoreCorner the four diagonals are taken too (cost 14).
    /// </summary>
    public class Maze2
    {
        private const int Step = 10;
        private const int Oblique = 14;

        public int[][] MazeArray;
        public int canmove;
        // With it set, FindPath gives up at once on an end that no walkable cell borders.
        public bool isEarlyInspection;

        public Maze2(int[][] maze)
        {
            MazeArray = maze;
        }

        /// <summary>
        /// The end point with its chain of ParentPoint back to the start, or null when there is no way.
        /// </summary>
        public Point FindPath(Point start, Point end, bool isIgnoreCorner)
        {
            if (isEarlyInspection && !EarlyInspection(end.X, end.Y, isIgnoreCorner))
            {
                return null;
            }
            List<Point> openList = new List<Point>();
            List<Point> closeList = new List<Point>();
            openList.Add(new Point(start.X, start.Y));
            while (openList.Count > 0)
            {
                Point current = openList.MinPoint();
                openList.Remove(current);
                closeList.Add(current);
                if (current.X == end.X && current.Y == end.Y)
                {
                    return current;
                }
                foreach (Point next in Neighbours(current.X, current.Y, isIgnoreCorner))
                {
                    if (!CanReach(next.X, next.Y) || closeList.Exists(next))
                    {
                        continue;
                    }
                    int g = current.G + (next.X != current.X && next.Y != current.Y ? Oblique : Step);
                    Point known = openList.Get(next);
                    if (known == null)
                    {
                        next.ParentPoint = current;
                        next.G = g;
                        next.H = (Math.Abs(end.X - next.X) + Math.Abs(end.Y - next.Y)) * Step;
                        next.CalcF();
                        openList.Add(next);
                    }
                    else if (g < known.G)
                    {
                        known.ParentPoint = current;
                        known.G = g;
                        known.CalcF();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Whether a walkable cell borders (x, y), leaving out the cells in except.
        /// </summary>
        public bool EarlyInspection(int x, int y, bool isIgnoreCorner, List<Point> except = null)
        {
            foreach (Point next in Neighbours(x, y, isIgnoreCorner))
            {
                if (CanReach(next.X, next.Y) && (except == null || !except.Exists(next)))
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanReach(int x, int y)
        {
            return x >= 0 && x < MazeArray.Length && y >= 0 && y < MazeArray[x].Length && MazeArray[x][y] == canmove;
        }

        private static List<Point> Neighbours(int x, int y, bool diagonals)
        {
            List<Point> result = new List<Point>();
            result.Add(x, y - 1);
            result.Add(x + 1, y);
            result.Add(x, y + 1);
            result.Add(x - 1, y);
            if (diagonals)
            {
                result.Add(x - 1, y - 1);
                result.Add(x + 1, y - 1);
                result.Add(x + 1, y + 1);
                result.Add(x - 1, y + 1);
            }
            return result;
        }
    }
}
