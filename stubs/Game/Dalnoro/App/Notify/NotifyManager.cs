// Stand-in for the client's red-dot notify manager: the handlers by notify type, the counts set on it, and change events.
// At each login it asks the server for its notify init (InitCommand: src names no command for it, so the name is the
// stand-in's own); when that is answered its init is done and it raises OnNewInitEvent, once per login.
// The client's own red-dot handlers are in its map from the start, before the hot-fix adds its own: the mail tabs under src's
// numbers (NotifyType.TaskPush, ActiveWarn), the others under notify types that appear nowhere in src, so the stand-in gives
// them distinct values of its own (DoctorLabType, PayPrizeType: the doctor-lab and pay-prize activities' types, which their
// activity handlers answer; DailyChallengeType, DoctorLabAwardType, LabTaskFinishType, EquipBoxType, BagMaterialType, BagGiftType).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Net;
using Dalnoro.Bag;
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

        public const int DoctorLabType = 19005;
        public const int PayPrizeType = 19007;
        public const int DailyChallengeType = 19101;
        public const int DoctorLabAwardType = 19102;
        public const int LabTaskFinishType = 19103;
        public const int EquipBoxType = 19104;
        public const int BagMaterialType = 19105;
        public const int BagGiftType = 19106;

        private static readonly BaseNotifyHandle[] _clientHandlers =
        {
            new ActivityDoctorLabNotifyHandle(DoctorLabType),
            new ActivityPayPrizeNotifyHandler(PayPrizeType),
            new NewMailNotifyHandle((int)NotifyType.TaskPush),
            new NewMailNotifyHandle((int)NotifyType.ActiveWarn),
            new DailyChallegeNotifyHandle(DailyChallengeType),
            new DoctorLabAwardNotifyHandler(DoctorLabAwardType),
            new LabTaskFinishNotifyHandle(LabTaskFinishType),
            new EquipBoxNotifyHandler(EquipBoxType),
            new BagMaterailHandler(BagMaterialType),
            new BagGiftHandler(BagGiftType),
        };

        static NotifyManager()
        {
            BaseNotifyHandle.OnDispatch += DispatchNotify;
            foreach (BaseNotifyHandle handle in _clientHandlers)
            {
                Register(handle);
            }
        }

        // The client's start: the hot-fix adds its red-dot handlers, and each handler is started. The client's own handlers,
        // started at an earlier start (the host's or a test's), are stopped first, so that each start leaves them started once.
        public static void InitializeHandlers(Dalnoro.Hotfix.IGameHotFixInterface hotfix)
        {
            foreach (BaseNotifyHandle handle in _clientHandlers)
            {
                handle.Destroy();
            }
            hotfix.AddHotfixNotify(_notifyMap);
            foreach (BaseNotifyHandle handle in new List<BaseNotifyHandle>(_notifyMap.Values))
            {
                handle.Init();
            }
            RequestInit();
        }

        // The notify init request's command name on the connection.
        public const string InitCommand = "notify.init";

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
