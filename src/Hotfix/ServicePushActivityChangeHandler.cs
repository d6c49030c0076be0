/*
 * Debounces activity-change pushes per id, keeping one pending handler per id in pushDict. Each
 * Dispatch restarts a 0.2-second timeout for that id, so only a push that goes 0.2 seconds without
 * a repeat is forwarded to ActivityManager. The handler is then dropped, and ClearAll cancels
 * every pending timeout.
 */
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Activity;

namespace  Dalnoro.Hotfix
{
    public class ServicePushActivityChangeHandler
    {
        public static Dictionary<uint, ServicePushActivityChangeHandler> pushDict = new Dictionary<uint, ServicePushActivityChangeHandler>();
        public uint id;
        public bool flag;

        public ServicePushActivityChangeHandler(uint id, bool flag)
        {
            this.id = id;
            this.flag = flag;
        }

        public static void ClearAll()
        {
            foreach (var kv in pushDict)
            {
                kv.Value.Clear();
            }

            pushDict.Clear();
        }

        public static void Dispatch(uint id, bool flag)
        {
            ServicePushActivityChangeHandler handler = null;
            // An existing pending handler keeps the flag from the first push; later flags for the
            // same id are ignored until it fires.
            if (!pushDict.TryGetValue(id, out handler))
            {
                handler = new ServicePushActivityChangeHandler(id, flag);
                pushDict[id] = handler;
            }

            handler.TryDispatch();
        }

        private void TryDispatch()
        {
            // Removing before adding restarts the timer instead of stacking a second timeout.
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Tick.AddTimeoutInvoke(TimeoutInvoke, 0.2f);
        }

        private void TimeoutInvoke()
        {
            ActivityManager.DispatchServicePushActivityChange(id, flag);
            // Dropping the entry lets the next push for this id create a new handler with its own
            // flag.
            pushDict.Remove(this.id);
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }

        public void Clear()
        {
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }
    }
}
