/*
 * Replaces LabManager's speed-up request and task ordering, and adds batch start and batch
 * complete requests for lab tasks. Each request builds an SpTable and sends it with
 * SocketConnection.SendAsync. All local work happens in the reply callback: it edits
 * LabManager.labListInfo, re-registers the one-second OnPhyscialTimeTick tick, and raises
 * LabManager's private dispatch events through ClassPrivateTool. The speed and complete requests
 * call PropertyManager.OpenGet before sending and PropertyManager.ShowItemList in the reply.
 */
using System;
using System.Collections.Generic;
using Hotfix.src.Dalnoro.Hotfix;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Lab;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(LabManager))]
    public class HotLabManager
    {
        /// <summary>
        /// Sends the speed-up request for one task, and sends nothing when labListInfo has no task
        /// with that uid. On reply, the first task with that uid is removed from labListInfo and
        /// passed with the uid to DispatchOnSpeedEvent, or null is passed if it is already gone. A
        /// null list at reply time ends the handler before any of this.
        /// </summary>
        [ReplaceFunction]
        public static void ReqSpeed(uint uid, int type)
        {
            PropertyManager.OpenGet();
            Action<SpRpcResult> onResult = null;
            onResult = delegate (SpRpcResult spc)
            {
                if (LabManager.labListInfo == null)
                {
                    return;
                }
                LabItemInfo v = null;
                PropertyManager.ShowItemList("", 1);
                for (int i = 0; i < LabManager.labListInfo.Count; i++)
                {
                    if (LabManager.labListInfo[i].uid == uid)
                    {
                        v = LabManager.labListInfo[i];
                        LabManager.labListInfo.Remove(LabManager.labListInfo[i]);
                        break;
                    }
                }
                // Removing before adding keeps the tick callback from being registered twice.
                Tick.RemoveFixedSecondsInvoke(LabManager.OnPhyscialTimeTick);
                Tick.AddFixedSecondsInvoke(LabManager.OnPhyscialTimeTick, 1);
                ClassPrivateTool.CallStaticMethod(typeof(LabManager), "DispatchOnSpeedEvent", uid, v);
            };

            if (null == LabManager.labListInfo.Find((LabItemInfo p) => p.uid == uid))
            {
                return;
            }
            SocketConnection.SendAsync("c4001", new SpTable(
                "Uid", new SpList<int>(new int[] { (int)uid }),
                "Type", type
            ), onResult);
        }

        /// <summary>
        /// Orders tasks by state first: state 0 goes after every non-zero state, and a higher
        /// non-zero state comes first, so 3 sorts before 1. Within one state, unlocked tasks come
        /// before locked ones, then rarity decides, then the higher id comes first. It never
        /// returns 0.
        /// </summary>
        [ReplaceFunction]
        public static int TaskSort(LabItemInfo a, LabItemInfo b)
        {
            var aTaskStatus = (byte)a.taskState;
            var bTaskStatus = (byte)b.taskState;
            if (aTaskStatus != bTaskStatus)
            {
                if (aTaskStatus == 0 || bTaskStatus == 0)
                {
                    return aTaskStatus != 0 ? -1 : 1;
                }

                return aTaskStatus > bTaskStatus ? -1 : 1;
            }

            // Complete tasks put lower rarity first, the reverse of the rarity order used for the
            // other states below.
            if (aTaskStatus == (int)LabStatus.Complete)
            {
                if (a.isLock != b.isLock)
                {
                    return a.isLock ? 1 : -1;
                }

                if (a.definition.rarity != b.definition.rarity)
                {
                    return a.definition.rarity > b.definition.rarity ? 1 : -1;
                }

                return a.id > b.id ? -1 : 1;
            }

            if (a.isLock != b.isLock)
            {
                return a.isLock ? 1 : -1;
            }

            if (a.definition.rarity != b.definition.rarity)
            {
                return a.definition.rarity > b.definition.rarity ? -1 : 1;
            }

            return a.id > b.id ? -1 : 1;
        }

        /// <summary>
        /// Starts several tasks in one c4315 request, with one Uid and HeroList entry per task. The
        /// reply's content is not read. When it arrives, every passed task is started at the server
        /// local time, the tick is re-registered and DispatchOnStartEvent is raised with a null
        /// argument.
        /// </summary>
        public static void ReqStartList(List<LabItemInfo> taskInfos)
        {
            var info = new List<SpObject>();
            foreach (var taskInfo in taskInfos)
            {
                var msgObj = new SpTable();
                msgObj.Insert("Uid", taskInfo.uid);
                msgObj.Insert("HeroList", new SpList<uint>(taskInfo.heroList));
                info.Add(msgObj);
            }

            Action<SpRpcResult> onResult = null;
            onResult = delegate (SpRpcResult spc)
            {
                foreach (var taskInfo in taskInfos)
                {
                    taskInfo.StartTask(TimeManager.GetServerLocalDateTime());
                }

                Tick.RemoveFixedSecondsInvoke(LabManager.OnPhyscialTimeTick);
                Tick.AddFixedSecondsInvoke(LabManager.OnPhyscialTimeTick, 1);
                ClassPrivateTool.CallStaticMethod(typeof(LabManager), "DispatchOnStartEvent", null);
            };

            SocketConnection.SendAsync("c4315", new SpTable(
                "StartList", new SpList<SpObject>(info)
            ), onResult);
        }

        /// <summary>
        /// Uses the same c4001 message as ReqSpeed, with Type fixed at 1 and all uids in one list.
        /// On reply, only tasks still in labListInfo are removed and reported through
        /// DispatchOnSpeedEvent, so a task already removed elsewhere raises no second event.
        /// </summary>
        public static void ReqCompleteList(List<LabItemInfo> taskInfos)
        {
            PropertyManager.OpenGet();
            var uids = new List<int>();
            foreach (var taskInfo in taskInfos)
            {
                uids.Add((int)taskInfo.uid);
            }

            Action<SpRpcResult> onResult = null;
            onResult = delegate (SpRpcResult spc)
            {
                PropertyManager.ShowItemList("", 1);
                foreach (var taskInfo in taskInfos)
                {
                    if (LabManager.labListInfo.Contains(taskInfo))
                    {
                        LabManager.labListInfo.Remove(taskInfo);
                        ClassPrivateTool.CallStaticMethod(typeof(LabManager), "DispatchOnSpeedEvent", taskInfo.uid, taskInfo);
                    }
                }
                Tick.RemoveFixedSecondsInvoke(LabManager.OnPhyscialTimeTick);
                Tick.AddFixedSecondsInvoke(LabManager.OnPhyscialTimeTick, 1);
                PropertyManager.ShowItemList("", 1);
            };

            SocketConnection.SendAsync("c4001", new SpTable(
                "Uid", new SpList<int>(uids),
                "Type", 1
            ), onResult);
        }
    }
}
