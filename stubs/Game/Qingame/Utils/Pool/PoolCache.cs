// Stand-in for the client's PoolCache: a pool of reusable objects by type.
using System;
using System.Collections.Generic;

namespace Qingame.Utils.Pool
{
    public static class PoolCache
    {
        private static readonly Dictionary<Type, Stack<object>> s_Pools = new Dictionary<Type, Stack<object>>();

        public static T GetObject<T>() where T : new()
        {
            Stack<object> pool;
            if (s_Pools.TryGetValue(typeof(T), out pool) && pool.Count > 0)
            {
                return (T)pool.Pop();
            }
            return new T();
        }

        public static void PutObject<T>(T obj)
        {
            if (obj == null)
            {
                return;
            }
            Stack<object> pool;
            if (!s_Pools.TryGetValue(obj.GetType(), out pool))
            {
                pool = new Stack<object>();
                s_Pools[obj.GetType()] = pool;
            }
            if (!pool.Contains(obj))
            {
                pool.Push(obj);
            }
        }
    }
}
