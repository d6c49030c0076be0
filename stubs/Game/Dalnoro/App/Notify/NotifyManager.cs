// Stand-in for the client's red-dot notify manager: the handlers by notify type, the counts set on it, and change events.
// At each login it asks the server for its notify init (InitCommand: src names no command for it, so the name is the
// stand-in's own); when that is answered its init is done and it raises OnNewInitEvent, once per login.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Dalnoro.App.Notify
{
    public static class NotifyManager
    {
        private static Dictionary<int, BaseNotifyHandle> _notifyMap = new Dictionary<int, BaseNotifyHandle>();
        private static readonly Dictionary<string, int> _counts = new Dictionary<string, int>();
        private static readonly Dictionary<int, List<int>> _multiTypes = new Dictionary<int, List<int>>();
        private static readonly Dictionary<int, KeyValuePair<int, string>> _multiInfo = new Dictionary<int, KeyValuePair<int, string>>();
        private static readonly HashSet<int> _activityEvents = new HashSet<int>();

        public static Action OnNewInitEvent;
        public static Action<int, object> OnNotifyValueChanged;

        static NotifyManager()
        {
            BaseNotifyHandle.OnDispatch += DispatchNotify;
        }

        // The client's start: the hot-fix adds its red-dot handlers, and each handler is started.
        public static void InitializeHandlers(Dalnoro.Hotfix.IGameHotFixInterface hotfix)
        {
            hotfix.AddHotfixNotify(_notifyMap);
            foreach (BaseNotifyHandle handle in new List<BaseNotifyHandle>(_notifyMap.Values))
            {
                handle.Init();
            }
            RequestInit();
        }

        // The notify init request's command name on the connection.
        public const string InitCommand = "NotifyInit";

        // A login's notify init: asked of the server; its answer completes it.
        public static void RequestInit()
        {
            SocketConnection.SendAsync(InitCommand, null, OnInitRec);
        }

        private static void OnInitRec(SpRpcResult result)
        {
            OnNewInitEvent?.Invoke();
        }

        // How many handlers the map holds (the client's and the hot-fix's).
        public static int handlerCount
        {
            get { return _notifyMap.Count; }
        }

        public static void Register(BaseNotifyHandle handle)
        {
            _notifyMap[handle.type] = handle;
        }

        public static List<int> GetActivityMultiTypes(int notifyId)
        {
            List<int> types;
            return _multiTypes.TryGetValue(notifyId, out types) ? types : new List<int>();
        }

        private static string Key(int type, object id)
        {
            return type + ":" + id;
        }

        // A registered handler answers; otherwise the count set for that type and id (0 if none).
        public static int GetCount(int type, object id)
        {
            BaseNotifyHandle handle;
            if (_notifyMap.TryGetValue(type, out handle) && handle != null)
            {
                return id == null ? handle.GetCount() : handle.GetCountById(id);
            }
            int count;
            return _counts.TryGetValue(Key(type, id), out count) ? count : 0;
        }

        public static void SetCount(int type, int count, string id)
        {
            _counts[Key(type, id)] = count;
            DispatchNotify(type, id);
        }

        public static void DispatchNotify(int type, object id)
        {
            OnNotifyValueChanged?.Invoke(type, id);
        }

        public static void SetActivityMultiTypes(int notifyId, List<int> types)
        {
            _multiTypes[notifyId] = types;
        }

        public static void SetActivityMultiInfo(int multiNotifyType, int notifyType, string id)
        {
            _multiInfo[multiNotifyType] = new KeyValuePair<int, string>(notifyType, id);
        }

        public static void AddActivityEvent(int notifyId, bool add)
        {
            if (add)
            {
                _activityEvents.Add(notifyId);
            }
            else
            {
                _activityEvents.Remove(notifyId);
            }
        }
    }
}
