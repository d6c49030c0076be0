// Stand-in for the client's ResvManager: the resource groups to download; here every resource is local, so each group is complete.
// Left empty: StopGroup (every group is down here, so none runs); TryStartAutoGroup, GetLoadSizeSize, GetAllSize (every
// resource is local and nothing reaches the network: no group starts a download, and nothing is left to download).
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Version
{
    public static class ResvManager
    {
        public static event Action<int, int, long, long> OnAutoProgress;
        public static event Action<List<string>> OnAutoComplete;
        // The groups whose asset lists were parsed, in order.
        public static readonly List<int> parsedGroups = new List<int>();

        // The group holding the path would start downloading; every group is down here, so none starts.
        public static bool TryStartAutoGroup(string path)
        {
            return false;
        }

        public static void _LoadAssetParse(GroupInfo groupInfo, bool isSpare = false)
        {
            parsedGroups.Add(groupInfo.group);
        }

        public static bool IsGroupDown(byte group)
        {
            return true;
        }

        public static long GetLoadSizeSize(byte group)
        {
            return 0;
        }

        public static long GetAllSize(byte group)
        {
            return 0;
        }

        public static double GetLoadProportion(byte group)
        {
            return 1;
        }

        public static string GetProgressSizeView(long size)
        {
            return size >= 1048576 ? (size / 1048576.0).ToString("0.0") + "MB" : (size / 1024.0).ToString("0.0") + "KB";
        }

        public static void StartGroup(byte group)
        {
            _LoadAssetParse(new GroupInfo { group = group });
            if (OnAutoComplete != null)
            {
                OnAutoComplete(new List<string>());
            }
        }

        public static void StopGroup(byte group)
        {
        }
    }
}
