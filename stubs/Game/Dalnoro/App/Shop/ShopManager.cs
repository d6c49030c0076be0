// Stand-in for the client's ShopManager: the shop goods the server listed, and buy requests.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Shop
{
    public class ShopManager
    {
        // The buy request's command name on the connection.
        public const string BuyCommand = "ShopBuy";

        public static List<ShopInfo> list = new List<ShopInfo>();

        public static event Action<ShopInfo, int> OnBuyComplete;

        public static ShopInfo GetShopInfo(uint shopId)
        {
            return list.Find(p => p.shopId == shopId);
        }

        public static List<ShopInfo> GetShopList(ShopType type)
        {
            return list.FindAll(p => p.type == (uint)type);
        }

        public static void BuyShopItem(uint shopId, int count)
        {
            SpTable req = new SpTable();
            req.Insert("Id", shopId);
            req.Insert("Count", count);
            SocketConnection.SendDiscRetry(BuyCommand, req, sp =>
            {
                ShopInfo info = GetShopInfo(shopId);
                if (info != null)
                {
                    DispatchBuyComplete(info, count);
                }
            });
        }

        public static void DispatchBuyComplete(ShopInfo info, int count)
        {
            OnBuyComplete?.Invoke(info, count);
        }
    }
}
