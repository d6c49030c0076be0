/*
 * Extension methods on List<Point> that find, fetch, add and remove points by their X and Y values
 * rather than by reference, and pick the point with the lowest F.
 */
using System.Collections.Generic;

namespace Maze
{
    public static class ListHelper
    {
        public static bool Exists(this List<Point> points, Point point)
        {
            foreach (Point p in points)
            {
                if (p.X == point.X && p.Y == point.Y)
                    return true;
            }

            return false;
        }

        public static bool Exists(this List<Point> points, int x, int y)
        {
            foreach (Point p in points)
            {
                if (p.X == x && p.Y == y)
                    return true;
            }

            return false;
        }

        public static Point MinPoint(this List<Point> points)
        {
            // The list is sorted in place by ascending F, so callers see its order change.
            // List.Sort is unstable, so points with equal F can come out in any order, and an
            // empty list makes points[0] throw.
            points.Sort(OnSort);
            return points[0];
        }

        private static int OnSort(Point x, Point y)
        {
            if (x.F > y.F)
                return 1;
            else if (x.F < y.F)
                return -1;
            return 0;
        }

        public static void Add(this List<Point> points, int x, int y)
        {
            Point newPoint = new Point(x, y);
            points.Add(newPoint);
        }

        /// <summary>
        /// Returns the stored instance with matching coordinates, so its F stays as stored, or null
        /// when none matches.
        /// </summary>
        public static Point Get(this List<Point> points, Point point)
        {
            foreach (Point p in points)
            {
                if (p.X == point.X && p.Y == point.Y)
                {
                    return p;
                }
            }
            return null;
        }

        public static void Remove(this List<Point> points, int x, int y)
        {
            foreach (Point point in points)
            {
                if (point.X == x && point.Y == y)
                {
                    // The break is needed because the foreach would throw if it went on after the
                    // list changed.
                    points.Remove(point);
                    break;
                }
            }
        }
    }
}
