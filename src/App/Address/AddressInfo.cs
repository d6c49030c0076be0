/*
 * Holds the player's saved addresses in a static list and keeps it in step with the server. Init
 * clears the list and refills it from the reply to request "c4170". ReqSaveAddress sends one
 * address with "c4168"; on reply it updates or appends the matching local entry, then raises
 * OnAddressSaveBack with that entry's id. AddressInfo.CreateFromProto turns each server object
 * into an entry and leaves any absent field at its default.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Net;

namespace Dalnoro.App.Address
{
    /// <summary>
    /// 地址数据管理
    /// </summary>
    public static class AddressManager
    {
        public static uint selectId = 0;

        public static int MaxCount = 5;

        public static List<AddressInfo> addressList = new List<AddressInfo>();

        public static void Rest()
        {
            addressList.Clear();
        }
        /// <summary>
        /// 获取保存的地址
        /// 地址ID  唯一标识
        /// 联系人
        /// 联系方式
        /// 联系人地址
        /// </summary>
        public static void Init()
        {
            // The list is emptied before the request is sent, so it stays empty until the reply
            // arrives.
            Rest();
            Action<SpRpcResult> callback = null;
            callback = (result) =>
            {
                SpObject[] objs = result.Data.ToArray();

                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        AddressInfo info = AddressInfo.CreateFromProto(objs[i]);
                        addressList.Add(info);
                    }
                }
            };
            SocketConnection.SendAsyncDiscRetry("c4170", null, callback);
        }

        /// <summary>
        /// 1.请求保存地址到服务器
        /// 2.请求成功后存储保存的地址
        /// 3.通知保存成功
        /// 地址ID  唯一标识
        /// 联系人
        /// 联系方式
        /// 联系人地址
        /// 保存成功返回当前地址ID ，编辑地址时传入参数当前id，新增是传入id = 0；
        /// </summary>
        public static void ReqSaveAddress(uint id,string name,string number,string address)
        {
            SpTable param = new SpTable();
            // Id is sent only when editing; an id of 0 marks a new address and is left out of the
            // request.
            if (id != 0)
            {
                param.Insert("Id", id);
            }
            param.Insert("Name", name);
            param.Insert("Number", number);
            param.Insert("Address", address);

            Action<SpRpcResult> callback = null;
            callback = (result) =>
            {
                AddressInfo info = null;
                // A nonzero Id in the reply replaces the captured id, so a new address saved with
                // id 0 and answered with Id 7 is stored and announced as 7; a reply without an Id
                // keeps the id that was sent.
                if(result.Data["Id"]!=null && result.Data["Id"].AsUint() != 0)
                {
                    id = result.Data["Id"].AsUint();
                }
                info = addressList.Find(p => p.id == id);        //查找已有地址
                if (info == null)          //没有则新建
                {
                    info = new AddressInfo();
                    addressList.Add(info);
                }
                // The local fields take the values that were sent, not values from the reply.
                info.id = id;
                info.name = name;
                info.number = number;
                info.address = address;
                
                DispatchAddressSaveBack(id);
            };
            SocketConnection.SendAsyncDiscRetry("c4168", param, callback);
        }

        /// <summary>
        /// 根据Id获取地址信息
        /// </summary>
        public static AddressInfo GetAdderss(uint id)
        {
            // Returns null when no address has this id.
            return addressList.Find(p => p.id == id);
        }

        /// <summary>
        /// 保存成功后通知事件
        /// </summary>
        public static Action<uint> OnAddressSaveBack;

        private static void DispatchAddressSaveBack(uint id)
        {
            // Skipped when there are no subscribers.
            if (OnAddressSaveBack != null)
            {
                OnAddressSaveBack(id);
            }
        }
    }

    /// <summary>
    /// 地址详细信息
    /// </summary>
    public class AddressInfo
    {
        public uint id;
        public string name;
        public string number;
        public string address;

        /// <summary>
        /// Any field missing from the object stays at 0 or null.
        /// </summary>
        public static AddressInfo CreateFromProto(SpObject spObject)
        {
            AddressInfo info = new AddressInfo();
            if (spObject["Id"] != null)
                info.id = spObject["Id"].AsUint();
            if (spObject["Name"] != null)
                info.name = spObject["Name"].AsString();
            if (spObject["Number"] != null)
                info.number = spObject["Number"].AsString();
            if (spObject["Address"] != null)
                info.address = spObject["Address"].AsString();

            return info;
        }
    }
}
