// Stand-in for the client's AwardManager: how often each award/exchange was taken, as the server reported it, and exchange requests.
// The server pushes an exchange's state (Id, Count, Time, IsNotice, as src reads them) as "award.exchangeNotify": the stand-in's own name.
// Left empty: ShowPayAlert (the paid award's alert on screen: src reads nothing back); CheckSubscribeCard (the store's subscription check: billing answers unpaid here).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Award
{
    public class AwardManager
    {
        // The exchange request's command name on the connection.
        public const string ExchangeCommand = "award.exchange";
        public const string ExchangeNotifyCommand = "award.exchangeNotify";

        public static uint readyPayId;

        public static event Action OnAwardInit;
        public static event Action<AwardTimesInfo> OnAwardValueChanged;
        public static event Action<AwardTimesInfo> OnExchanged;

        private static Dictionary<uint, AwardTimesInfo> _timesDict = new Dictionary<uint, AwardTimesInfo>();

        static AwardManager()
        {
            SocketConnection.AddCommandListener(ExchangeNotifyCommand, OnExchangeNotifyFromServer);
        }

        // The server's full list: an array of {Id, Count, Time}.
        public static void Initialize(SpRpcResult obj)
        {
            _timesDict.Clear();
            SpObject[] list = obj == null || obj.Data == null ? null : obj.Data.ToArray();
            if (list != null)
            {
                foreach (SpObject item in list)
                {
                    AwardTimesInfo info = new AwardTimesInfo();
                    info.ParseExtend(item, null);
                    _timesDict[info.Id] = info;
                }
            }
            OnAwardInit?.Invoke();
        }

        public static AwardTimesInfo GetExchangeInfo(uint id)
        {
            AwardTimesInfo info;
            if (!_timesDict.TryGetValue(id, out info))
            {
                info = new AwardTimesInfo();
                info.Id = id;
                info.definition = AwardDefined.GetInstance().GetAwardDefinition(id);
                _timesDict[id] = info;
            }
            return info;
        }

        public static int GetTimes(uint id)
        {
            AwardTimesInfo info;
            return _timesDict.TryGetValue(id, out info) ? info.times : 0;
        }

        public static DateTime GetLastAlterDate(uint id)
        {
            AwardTimesInfo info;
            return _timesDict.TryGetValue(id, out info) ? info.lastTime : DateTime.MinValue;
        }

        public static int GetAwardLimit(uint id)
        {
            AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(id);
            return def == null ? 0 : def.limit;
        }

        // Times left; isLimit tells whether the award has a limit at all.
        public static int GetAwardIsLimit(uint id, out bool isLimit)
        {
            int limit = GetAwardLimit(id);
            isLimit = limit > 0;
            return isLimit ? Math.Max(0, limit - GetTimes(id)) : int.MaxValue;
        }

        // The same for a definition; isLimit is left as the caller set it when there is none.
        public static int GetAwardIsLimit(AwardDefinition def, ref bool isLimit)
        {
            return def == null ? 0 : GetAwardIsLimit(def.id, out isLimit);
        }

        public static bool IsToLimitClient(uint id)
        {
            int limit = GetAwardLimit(id);
            return limit > 0 && GetTimes(id) >= limit;
        }

        public static int GetAwardDiamondCost(uint id)
        {
            AwardDefinition def = AwardDefined.GetInstance().GetAwardDefinition(id);
            if (def == null || def.cost.Count == 0)
            {
                return 0;
            }
            return def.cost[0].count;
        }

        // The name of one award (property type and id); colouring is drawing only.
        public static string GetColorAwardName(long type, long id)
        {
            return Dalnoro.App.UI.UIUtil.GetPropertyName(id, type);
        }

        public static void Exchange(uint id, int count = 1, bool isShowGet = true)
        {
            SpTable req = new SpTable();
            req.Insert("Id", id);
            req.Insert("Count", count);
            SocketConnection.SendDiscRetry(ExchangeCommand, req, sp =>
            {
                AwardTimesInfo info = GetExchangeInfo(id);
                info.times += count;
                OnExchanged?.Invoke(info);
                DispatchAwardValueChanged(info);
            });
        }

        // A paid award only records that a payment was started; it is counted when the server's exchange notice arrives.
        public static void PayStart(uint awardId)
        {
            readyPayId = awardId;
        }

        public static void OnExchangeNotifyFromServer(SpRpcResult obj)
        {
            uint id = obj.Data["Id"].AsUint();
            ShowPayAlert(id);
            ShowPayPush(id);
            AwardTimesInfo info = GetExchangeInfo(id);
            info.times = obj.Data["Count"] != null ? obj.Data["Count"].AsInt() : 0;
            if (obj.Data["Time"] != null)
            {
                info.lastTime = new DateTime(1970, 1, 1).AddSeconds(obj.Data["Time"].AsLong() + Dalnoro.App.TimeDate.TimeManager.serverTimeZone);
            }
            CheckSubscribeCard(info);
            DispatchAwardValueChanged(info);
        }

        private static void ShowPayAlert(uint id)
        {
        }

        private static void ShowPayPush(uint id)
        {
            if (readyPayId == id)
            {
                readyPayId = 0;
            }
        }

        private static void CheckSubscribeCard(AwardTimesInfo info)
        {
        }

        private static void DispatchAwardValueChanged(AwardTimesInfo info)
        {
            OnAwardValueChanged?.Invoke(info);
        }
    }
}
