/*
 * Node types for a grid path search: a cell that links back to its previous cell and counts turns,
 * an A* subclass that carries g, h and f costs, and a road that holds an array of direction
 * values.
 */
using UnityEngine;
namespace Dalnoro.App.Activity
{
    /// <summary>
    /// 寻路 节点
    /// </summary>
    public class LinkSeekPoint

    {
        public int x;

        public int y;

        /// <summary>
        /// Following lastPoint back from a node walks the path in reverse to its start.
        /// </summary>
        public LinkSeekPoint lastPoint = null;

        public uint turnCount = 0;

    }

    public class LinkSeekPointAStar : LinkSeekPoint
    {
        //A*算法
        public int g;
        public int h;
        public int f;
    }

    public class LinkSingleRoad
    {
        //回退路径存法该路径起始点的8个方向点
        public uint[] road;

    }
}
