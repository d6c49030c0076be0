// Stand-in for the client's LabManager: the lab tasks and the heroes on them.
// Left empty: OnPhyscialTimeTick (the tasks' countdown: LabTaskDefinition carries no duration to count from).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Enums;

namespace Dalnoro.App.Lab
{
    public static class LabManager
    {
        public static Action<uint, LabItemInfo> OnSpeedEvent;
        public static Action<uint> OnCancelChooseEvent;
        // The task started, or null when a whole batch started.
        public static Action<LabItemInfo> OnStartEvent;
        public static List<LabItemInfo> labListInfo = new List<LabItemInfo>();
        public static uint selectedIconUId;
        public static readonly List<int> refreshRequests = new List<int>();
        public static readonly List<KeyValuePair<uint, int>> speedRequests = new List<KeyValuePair<uint, int>>();

        public static List<HeroInfo> heroList = new List<HeroInfo>();
        public static HashSet<uint> usedHeroUids = new HashSet<uint>();
        public static HashSet<uint> lockedTaskUids = new HashSet<uint>();

        public static bool IsUsed(uint heroUid)
        {
            return usedHeroUids.Contains(heroUid);
        }

        public static bool IsHasFinishTask()
        {
            return labListInfo.Exists(p => p.taskState == LabTimeState.COMPLETE);
        }

        public static int GetTaskCountByLockState(bool isLock)
        {
            return labListInfo.FindAll(p => lockedTaskUids.Contains(p.uid) == isLock).Count;
        }

        public static List<HeroInfo> GetNotUseHeroInfo()
        {
            return heroList.FindAll(p => !IsUsed(p.uid));
        }

        public static void DispatchOnCancelChooseEvent(uint uid)
        {
            OnCancelChooseEvent?.Invoke(uid);
        }

        private static void DispatchOnSpeedEvent(uint uid, LabItemInfo info)
        {
            OnSpeedEvent?.Invoke(uid, info);
        }

        private static void DispatchOnStartEvent(LabItemInfo info = null)
        {
            OnStartEvent?.Invoke(info);
        }

        public static void ReqRefresh(int type)
        {
            refreshRequests.Add(type);
        }

        public static void ReqSpeed(uint uid, int type)
        {
            speedRequests.Add(new KeyValuePair<uint, int>(uid, type));
        }

        public static int TaskSort(LabItemInfo a, LabItemInfo b)
        {
            return a.uid.CompareTo(b.uid);
        }

        public static void OnPhyscialTimeTick()
        {
        }
    }
}
