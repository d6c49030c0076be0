// Stand-in for the client's class GachaManager: the draw pools, one per row of the gacha table (GachaDefined.list) with that
// row as its definition, made at login; their state comes from the server's answer to InfoCommand, which src names nowhere
// (the stand-in's own name, as LotteryCommand is for a draw). Left empty: AddTimeClock, FreeTimeTick (src's patches replace
// them and do not call them); DispatchLotteryType (no listener in src).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Gacha
{
    public class GachaManager
    {
        // The pools' state request's command name on the connection.
        public const string InfoCommand = "gacha.info";

        // The client's login: one pool per gacha table row, the draw results' list made, and the server asked for the pools' state.
        public static void Initialize()
        {
            _list.Clear();
            foreach (GachaDefinition definition in GachaDefined.GetInstance().list)
            {
                _list.Add(new GachaInfo { definition = definition, type = definition.gachaType });
            }
            resultList = new List<GachaResultItemInfo>();
            SocketConnection.SendAsync(InfoCommand, null, OnInfoRec);
        }

        // The answer: one entry per pool under "List" (its Type, and the keys SetInfoFromeServer reads), or the answer itself as the list.
        private static void OnInfoRec(SpRpcResult result)
        {
            SpObject entries = result.Data != null && result.Data["List"] != null ? result.Data["List"] : result.Data;
            foreach (SpObject entry in SpUtil.ToSpObjectArray(entries))
            {
                GachaInfo info = entry != null && entry["Type"] != null ? GetGachaInfo(entry["Type"].AsByte()) : null;
                if (info != null)
                {
                    info.SetInfoFromeServer(entry);
                }
            }
            AddTimeClock();
        }

        // A draw is possible for a known pool: free once for one draw, else paid with the pool's cost item or its blue diamonds.
        public static bool IsCanLottery(Byte type, int times)
        {
            GachaInfo info = GetGachaInfo(type);
            if (info == null || info.definition == null)
            {
                return false;
            }
            if (times == 1 && info.isFreeOnce)
            {
                return true;
            }
            float itemCost = times == 1 ? info.definition.costNum1 : info.definition.costNum10;
            if (itemCost > 0 && ItemManager.GetItemCount(info.definition.costItem) >= itemCost)
            {
                return true;
            }
            int diamonds = times == 1 ? info.definition.diamondNum1 : info.definition.diamondNum10;
            return diamonds > 0 && UserManager.blueDiamond >= diamonds;
        }

        public static void DispatchLotteryEvent(Byte type, int times, List<GachaResultItemInfo> getList)
        {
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
        public const string LotteryCommand = "gacha.lottery";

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
