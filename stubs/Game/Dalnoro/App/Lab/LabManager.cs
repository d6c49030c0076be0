// Stand-in for the client's LabManager: the lab tasks and the heroes on them.
// Left empty: OnPhyscialTimeTick (the tasks' countdown: LabTaskDefinition carries no duration to count from); ReqSpeed (src's
// patch replaces it whole, sending its "c4001").
// A refresh sends "lab.refresh", the stand-in's own command (src names none for it); its answer's "LabList" ({Uid, Id} each)
// takes the place of the tasks not locked.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Lab
{
    public static class LabManager
    {
        public static Action<uint, LabItemInfo> OnSpeedEvent;
        public static Action<uint> OnCancelChooseEvent;
        // The task started, or null when a whole batch started.
        public static Action<LabItemInfo> OnStartEvent;
        // The tasks not locked were refreshed.
        public static Action OnRefreshEvent;
        public static List<LabItemInfo> labListInfo = new List<LabItemInfo>();
        public static uint selectedIconUId;

        public static List<HeroInfo> heroList = new List<HeroInfo>();
        public static HashSet<uint> usedHeroUids = new HashSet<uint>();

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
            return labListInfo.FindAll(p => p.isLock == isLock).Count;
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

        // Refreshes the tasks not locked with a ticket of the given item (type).
        public static void ReqRefresh(int type)
        {
            SocketConnection.SendAsync("lab.refresh", new SpTable("Type", type), result =>
            {
                labListInfo.RemoveAll(p => !p.isLock);
                foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data != null ? result.Data["LabList"] : null))
                {
                    labListInfo.Add(new LabItemInfo { uid = obj["Uid"].AsUint(), id = obj["Id"].AsUint(), heroList = new List<uint>() });
                }
                OnRefreshEvent?.Invoke();
            });
        }

        public static void ReqSpeed(uint uid, int type)
        {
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
