// Stand-in for the client's ShopManager: the shop goods the server listed, and buy requests.
// The list answer's fields (ShopList of Id, Times) are the stand-in's own: src reads none of them.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Shop
{
    public class ShopManager
    {
        // The buy request's command name on the connection.
        public const string BuyCommand = "shop.buy";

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

        public static void SendRequestShopMessage(ShopType type, ShopRefreshType refreshType)
        {
            SocketConnection.SendAsyncDiscRetry("c3109", new SpTable("IsDiamond", (byte)refreshType, "Type", (uint)type),
                p => OnRequestShopListFromServer(type, refreshType, p));
        }

        // The answer's goods replace those kept for the shop type; each good's definition is its row of the shop goods table.
        private static void OnRequestShopListFromServer(ShopType type, ShopRefreshType refreshType, SpRpcResult result)
        {
            List<ShopInfo> old = GetShopList(type);
            list.RemoveAll(p => p.type == (uint)type);
            foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data["ShopList"]))
            {
                uint id = obj["Id"].AsUint();
                ShopInfo info = old.Find(p => p.shopId == id) ?? new ShopInfo { shopId = id, type = (uint)type, definition = ShopDefined.GetInstance().GetShopItemDefinition(id) };
                info.hasGet = obj["Times"] != null ? obj["Times"].AsInt() : 0;
                list.Add(info);
            }
        }

        public static void DispatchBuyComplete(ShopInfo info, int count)
        {
            OnBuyComplete?.Invoke(info, count);
        }
    }
}
