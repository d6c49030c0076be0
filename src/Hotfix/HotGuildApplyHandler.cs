/*
 * Applies server updates to the guild's pending-application list and turns the server's accept or
 * decline notice into an alert plus a dispatch. HandleApplyListData walks the ApplyList entries,
 * updating, adding or removing users in the handler's private _applyList, then calls
 * DispatchApplyListChanged even when no list was sent. OnGuildApplyNotifyFromServer reads Type, Id
 * and Name, shows an alert and passes the outcome with the id to listeners.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会申请管理
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildApplyHandler))]
    public class HotGuildApplyHandler
    {
        [ReplaceFunction]
        static void HandleApplyListData(GuildApplyHandler handler, SpRpcResult obj)
        {
            // When the array comes back null, no entries are processed, but listeners are still
            // notified at the end.
            SpObject[] spApplyList = SpUtil.ToSpObjectArray(obj.Data["ApplyList"]);
            if (null != spApplyList)
            {
                // The list is read from the handler's private field by name, and new users are
                // appended directly to it.
                List<GuildUserInfo> _applyList = ClassPrivateTool.GetPrivateField(handler, "_applyList", null) as List<GuildUserInfo>;
                for (int i = 0; i < spApplyList.Length; i++)
                {
                    SpObject themeUserInfo = spApplyList[i];

                    // A missing IsAdd counts as an add, and only an explicit value other than 1
                    // turns the entry into a removal. For example, an absent IsAdd adds the user
                    // and an IsAdd of 0 removes it.
                    bool isAdd = true;

                    if (themeUserInfo["IsAdd"] != null)
                    {
                        isAdd = themeUserInfo["IsAdd"].AsByte() == 1;
                    }

                    uint userId = themeUserInfo["Id"].AsUint();
                    if (isAdd)
                    {
                        // An entry that GetApplyUser returns is updated in place; only a null
                        // result creates a new entry and appends it.
                        GuildUserInfo userInfo = handler.GetApplyUser(userId);

                        if (null == userInfo)
                        {
                            userInfo = new GuildUserInfo();
                            _applyList.Add(userInfo);
                        }

                         // Id, Name and Level are read without a null check, unlike the optional
                         // fields below.
                         userInfo.type = 1;
                         userInfo.userId = userId;
                         userInfo.nickname = themeUserInfo["Name"].AsString();
                         userInfo.level = themeUserInfo["Level"].AsUint();

                        if (themeUserInfo["FightPower"] != null)
                        {
                            // A single FightPower value fills both the attack and the defence
                            // power.
                            userInfo.attackFightPower = themeUserInfo["FightPower"].AsInt();
                            userInfo.defenceFightPower = userInfo.attackFightPower;
                        }
                        if (themeUserInfo["VipLevel"] != null)
                        {
                            userInfo.vipLevel = themeUserInfo["VipLevel"].AsByte();
                        }
                        if (themeUserInfo["HeadId"] != null)
                        {
                            userInfo.headId = themeUserInfo["HeadId"].AsUint();
                        }
                        // A head id that is still 0 after the optional read falls back to the
                        // project default, and the border below does the same.
                        if (userInfo.headId == 0)
                        {
                            userInfo.headId = ProjectDefined.GetInstance().headImgId;
                        }
                        if (themeUserInfo["HeadBorder"] != null)
                        {
                            userInfo.headBorder = themeUserInfo["HeadBorder"].AsUint();
                        }
                        if (userInfo.headBorder == 0)
                        {
                            userInfo.headBorder = ProjectDefined.GetInstance().headBorderId;
                        }
                        // When HeadPath is absent it is reset to empty, while a reused entry keeps
                        // its old head id and border.
                        userInfo.headPath = themeUserInfo["HeadPath"] != null ? themeUserInfo["HeadPath"].AsString() : string.Empty;

                        if (themeUserInfo["ServerId"] != null)
                        {
                            userInfo.passHotData["ServerId"] = themeUserInfo["ServerId"].AsUint().ToString();
                        }

                        // The title and honor ids are worked out by UserUtil and stored as strings
                        // next to ServerId in passHotData.
                        userInfo.passHotData["TitleId"] = UserUtil.GetTitleId(themeUserInfo, "TitleId", true).ToString();

                        //设置荣誉称号相关数据
                        userInfo.passHotData["HonorId"] = UserUtil.GetHonorId(themeUserInfo, "HonorId").ToString();
                    }
                    else
                    {
                        //移除
                        handler.RemoveApplyUser(userId);
                    }
                }
            }

            // This is called by name through reflection after every batch.
            handler.CallPrivateMethod("DispatchApplyListChanged");
        }

        /// <summary>
        /// 处理申请消息
        ///(由服务器端通知)
        /// </summary>
        /// <param name="obj"></param>
        [ReplaceFunction]
        static void OnGuildApplyNotifyFromServer(GuildApplyHandler handler, SpRpcResult obj)
        {
            // Type 0 means the other side accepted, and any other value is handled as a decline.
            byte type = obj.Data["Type"].AsByte();
            uint targetId = obj.Data["Id"].AsUint();
            string targetName = obj.Data["Name"].AsString();

            AlertInfo ai = new AlertInfo();
            ai.title = LangDefined.GetText("公会提示");//公会提示
            if (type == 0)
            {
                ai.message = string.Format(LangDefined.GetText("公会《{0}》同意了你的申请"), targetName);
                UIManager.ShowAlert("DefaultAlertPanel", ai);

                // On acceptance the player's own guild info is requested again before listeners
                // get true and targetId.
                GuildManager.RequestMyGuildInfo();
                handler.CallPrivateMethod("DispatchOtherGuildAcceptOrDecline",true, targetId);

            }
            else
            {
                ai.message = string.Format(LangDefined.GetText("公会《{0}》拒绝了你的申请"), targetName);
                UIManager.ShowAlert("DefaultAlertPanel", ai);
                handler.CallPrivateMethod("DispatchOtherGuildAcceptOrDecline", false, targetId);
            }
        }
    }
}
