using System;
using System.Collections.Generic;

namespace Dalnoro.Utils
{
    /// <summary>
    /// Events of the hot-fix by name: DispatchEvent calls every listener added under that name with
    /// the data it is given. Adding a listener twice calls it twice, so callers remove before adding.
    /// </summary>
    public static class HotfixEventUtil
    {
        private static readonly Dictionary<string, Action<object>> _listeners = new Dictionary<string, Action<object>>();

        public static void AddEventListener(string name, Action<object> listener)
        {
            Action<object> current;
            _listeners.TryGetValue(name, out current);
            _listeners[name] = current + listener;
        }

        public static void RemoveEventListener(string name, Action<object> listener)
        {
            Action<object> current;
            if (_listeners.TryGetValue(name, out current))
            {
                current -= listener;
                if (current == null)
                {
                    _listeners.Remove(name);
                }
                else
                {
                    _listeners[name] = current;
                }
            }
        }

        public static void DispatchEvent(string name, object data = null)
        {
            Action<object> listeners;
            if (_listeners.TryGetValue(name, out listeners))
            {
                listeners(data);
            }
        }
    }
}
