// Stand-in for the client's class GachaManager: kept to what the hot-fix uses.
// Left empty: AddTimeClock, FreeTimeTick (src's patches replace them and do not call them); DispatchLotteryType (no listener in src).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Dalnoro.App.Gacha
{
    public class GachaManager
    {
        // A draw is possible for a known pool that is free this time or not over its times.
        public static bool IsCanLottery(Byte type, int times)
        {
            GachaInfo info = GetGachaInfo(type);
            return info != null && (info.isFreeOnce || info.Times <= 0 || info.usedTimes + times <= info.Times);
        }

        public static void DispatchLotteryEvent(Byte type, int times, List<GachaResultItemInfo> getList)
        {
            resultList = getList;
            OnLotteryHeroComplete?.Invoke(type, times, getList);
        }

        public static void RequestApproachHero(Byte type, int times)
        {
            if (IsCanLottery(type, times))
            {
                RequestHeroToServer(type, times);
            }
        }

        public static void AddTimeClock()
        {
        }

        public static void FreeTimeTick(float delta)
        {
        }

        public static void OnLotteryHeroRec(SpRpcResult result, int times)
        {
            byte type = 0;
            if (result.Data != null && result.Data["Type"] != null)
            {
                type = result.Data["Type"].AsByte();
            }
            GachaInfo info = GetGachaInfo(type);
            if (info != null)
            {
                info.usedTimes += times;
                if (info.isFreeOnce)
                {
                    info.isFreeOnce = false;
                }
            }
            DispatchLotteryEvent(type, times, resultList ?? new List<GachaResultItemInfo>());
        }

        public static bool isOver;
        public static bool isShowSkip;
        public static bool isSkipClick;
        public static bool needResultShowEggEffect;
        public static event Action<byte, int, List<GachaResultItemInfo>> OnLotteryHeroComplete;
        public static List<GachaResultItemInfo> resultList;

        public static Action<bool> Gacha1FreeEvent;

        public static Action<bool> Gacha2FreeEvent;

        public static GachaInfo GetGachaInfo(byte type)
        {
            return _list.Find(p => p.type == type);
        }

        // The lottery request's command name on the connection.
        public const string LotteryCommand = "GachaLottery";

        public static void RequestHeroToServer(byte type, int times)
        {
            SpTable req = new SpTable();
            req.Insert("Type", type);
            req.Insert("Times", times);
            SocketConnection.SendAsyncDiscRetry(LotteryCommand, req, result => OnLotteryHeroRec(result, times));
        }

        private static void DispatchLotteryType(object p1)
        {
        }

        private static List<GachaInfo> _list = new List<GachaInfo>();
    }
}
