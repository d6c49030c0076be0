/*
 * Sends shop purchase and shop-list requests to the server and updates local purchase counts when
 * the replies arrive. BuyShopItem and BuyShopItems run the same checks on each item before
 * building SpTable payloads: the item must be found and its limit must not be reached. A single
 * purchase goes out as "c3116", with the selected address for some items, and a batch goes out as
 * one "c4313" request carrying a list. Both reply callbacks add the bought quantity to hasGet and
 * call ShopManager.DispatchBuyComplete for each item, and the batch callback then raises
 * OnBuyBatchComplete once. SendRequestShopMessage sends "c3109" and passes the reply on to
 * ShopManager's OnRequestShopListFromServer by name.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Address;
using Dalnoro.App.Net;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.App.Shop.ShopManager))]
    class HotShopManager
    {
        //? 网络请求购买商品
        public static System.Action OnBuyBatchComplete;

        [wxb.ReplaceFunction]
        public static void BuyShopItem(uint shopId, int times = 1)
        {
            var shopInfo = Dalnoro.App.Shop.ShopManager.GetShopInfo(shopId);
            if (shopInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未找到该商品信息！"), 1.0f);
                return;
            }

            // A limit of 0 means no cap. Otherwise, for example, a limit of 3 with hasGet at 3
            // rejects the purchase here before any request is sent.
            if (shopInfo.definition.limit != 0 && shopInfo.hasGet >= shopInfo.definition.limit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("该商品已经卖完了！"), 1.0f);
                return;
            }

            // OtherWorld items are dropped without a tip here when
            // OtherWorldManager.IsShowShop(true) returns false.
            if ((byte) shopInfo.definition.type == Dalnoro.Enums.HotfixShopType.OtherWorld &&
                !OtherWorldManager.IsShowShop(true))
            {
                return;
            }

            // Runs only when the server replies, and adds times to hasGet so the local count keeps
            // up without a new shop-list request.
            Action<SpRpcResult> onComplete = delegate (SpRpcResult p)
            {
                shopInfo.hasGet += times;
                PropertyManager.ShowItemList();
                Dalnoro.App.Shop.ShopManager.DispatchBuyComplete(shopInfo, times);
            };
            string addressItemValue = null;
            // Items whose passHotData has an addressItem entry must send AddressManager.selectId
            // as AddressId, and a selectId of 0 stops the purchase before any request is sent.
            if (shopInfo.definition != null &&
                shopInfo.definition.passHotData.TryGetValue("addressItem", out addressItemValue))
            {
                //部分商品需要选择地址
                if (AddressManager.selectId == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先选择购买地址"), 1.0f);
                    return;
                }

                PropertyManager.OpenGet();
                SocketConnection.SendAsyncDiscRetry("c3116", new SpTable("Type", (byte) shopInfo.type, "Id",
                    shopInfo.shopId, "Times", times, "AddressId", AddressManager.selectId), onComplete);
            }
            else
            {
                PropertyManager.OpenGet();
                SocketConnection.SendAsyncDiscRetry("c3116", new SpTable("Type", (byte) shopInfo.type, "Id",
                    shopInfo.shopId, "Times", times), onComplete);
            }
        }

        /// <summary>
        /// ids,counts 对应购买
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="counts"></param>
        public static void BuyShopItems(List<uint> ids, List<uint> counts)
        {
            // The lists pair by index, so ids[i] is bought counts[i] times, and lists of different
            // lengths return without a tip.
            if (ids.Count != counts.Count)
            {
                return;
            }

            // Every entry is checked before anything is sent, so one missing, sold-out or address
            // item returns with nothing bought.
            List<SpObject> buyList = new List<SpObject>();
            for (int i = 0; i < ids.Count; i++)
            {
                var shopInfo = Dalnoro.App.Shop.ShopManager.GetShopInfo(ids[i]);
                if (shopInfo == null)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未找到该商品信息！"), 1.0f);
                    return;
                }

                if (shopInfo.definition.limit != 0 && shopInfo.hasGet >= shopInfo.definition.limit)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("该商品已经卖完了！"), 1.0f);
                    return;
                }

                //屏蔽有地址的商品，购买失败时会有左右意难平。
                string addressItemValue = null;
                // An address item cancels the whole batch without a tip, because the batch request
                // has no AddressId field.
                if (shopInfo.definition != null &&
                    shopInfo.definition.passHotData.TryGetValue("addressItem", out addressItemValue))
                {
                    return;
                }

                SpTable info = new SpTable("Type", (byte)shopInfo.type, "Id", shopInfo.shopId, "Times", counts[i]);
                buyList.Add(info);
            }

            Action<SpRpcResult> onComplete = null;
            onComplete = delegate (SpRpcResult p)
            {
                // Looks each shop info up again by id and adds counts[i] to its hasGet before
                // dispatching, then raises the batch event once after the loop.
                for (int i = 0; i < ids.Count; i++)
                {
                    var shopInfo = Dalnoro.App.Shop.ShopManager.GetShopInfo(ids[i]);
                    shopInfo.hasGet += ((int)counts[i]);
                    Dalnoro.App.Shop.ShopManager.DispatchBuyComplete(shopInfo, (int)counts[i]);
                }

                DispatchBuyBatchComplete();
            };
            SocketConnection.SendAsyncDiscRetry("c4313", new SpTable("ShopList", new SpList<SpObject>(buyList)), onComplete);
        }
        //? end

        //? 网络请求
        [wxb.ReplaceFunction]
        public static void SendRequestShopMessage(ShopType type, ShopRefreshType refreshType)
        {
            Action<SpRpcResult> onComplete = delegate (SpRpcResult p)
            {
                // OnRequestShopListFromServer is called by name through ClassPrivateTool with
                // type, refreshType and the reply, in that order.
                ClassPrivateTool.CallStaticMethod(typeof(Dalnoro.App.Shop.ShopManager), "OnRequestShopListFromServer", new object[] { type, refreshType, p });
            };
            // refreshType is sent as a byte in the IsDiamond field and type is sent as a uint.
            SocketConnection.SendAsyncDiscRetry("c3109", new SpTable("IsDiamond", (byte)refreshType, "Type", (uint)type), onComplete);
        }
        //? end

        static void DispatchBuyBatchComplete()
        {
            if (OnBuyBatchComplete != null)
            {
                OnBuyBatchComplete();
            }
        }
    }
}
