/*
 * Priority queue contract: Push returns an int, Pop and Peek give an item, Clear empties it and
 * Count reports its size.
 */
using AStar.Collections.MultiDimensional;
using AStar.Collections.PathFinder;
using System.Collections.Generic;
namespace AStar.Collections.PriorityQueue
{
    interface IModelAPriorityQueue<T>
    {
        int Push(T item);
        T Pop();
        T Peek();
        void Clear();
        int Count { get; }
        
    }
}
