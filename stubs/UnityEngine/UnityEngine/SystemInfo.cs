// Stand-in for UnityEngine.SystemInfo: facts about the device.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Megabytes of memory the process may use.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }
}
