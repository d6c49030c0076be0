/*
 * Extends the game's user manager with replacement methods, each run in place of the UserManager
 * member of the same name, and most of them call through to the replaced method via a static
 * __Hotfix_ field, adding work before or after it. Level-up handling walks every level gained and
 * queues a function-open tip panel for each flagged level. The property and VIP handlers compute
 * deltas around the replaced call and raise the DiamondChange and OnVipExpChangeNum events.
 * User-info requests are served from the UserManager cache when possible and are otherwise
 * throttled per user id through _userDict before going to the server.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using Qingame.Sproto;
using UnityEngine;
using wxb;
using Dalnoro.App.Award;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.App.Net;
using Dalnoro.Enums;
using Dalnoro.App.Arena;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Login;
using Dalnoro.App.Global;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Popup;
using Dalnoro.App.Queue;
using Dalnoro.App.Guide;
using Dalnoro.App.Util;
using Dalnoro.App.Vcr;
using Dalnoro.App.Chat;
using Dalnoro.Module;
using Dalnoro.App.Scene;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(UserManager))]
    class HotUserManager
    {
        /// <summary>
        /// Each __Hotfix_ field gives access to the replaced UserManager method of the matching
        /// name; the static replacements below pass null as the instance when calling it.
        /// </summary>
        static wxb.Hotfix __Hotfix_ShowLevelUp;
        static wxb.Hotfix __Hotfix_IsHeadOrBorderOrBackgroundUnLock;
        static wxb.Hotfix __Hotfix_Initialize;
        static wxb.Hotfix __Hotfix_OnVIP;
        static wxb.Hotfix __Hotfix_OnProperty;

        [ReplaceFunction()]
        public static new void ShowLevelUp(bool isMessage = false)
        {
            // Both private fields are read before the replaced ShowLevelUp runs, so the tip loop
            // below works from the old-shown and current levels as they stood on entry.
            uint _oldLvShowTemp = Convert.ToUInt32(ClassPrivateTool.GetStaticNoPublicField(typeof(UserManager), "_oldLvShow"));
            uint levelTemp = Convert.ToUInt32(ClassPrivateTool.GetStaticNoPublicField(typeof(UserManager), "_level"));

            __Hotfix_ShowLevelUp.Invoke(null, isMessage);

            // Nothing is queued when the guide has level-up display suppressed or when no level
            // was gained past the last shown one.
            if (!GuideManager.isHideLevelUp && _oldLvShowTemp < levelTemp)
            {
                // The range starts after the old level and includes the new one, so going from
                // level 5 to 7 checks levels 6 and 7 for a function-open tip.
                for (uint index = _oldLvShowTemp + 1; index <= levelTemp; ++index)
                {
                    FuncOpenTipsDefinition funcOpenDef = GetOpenFuncShowInLevelUp(index);
                    if (null != funcOpenDef)
                    {
                        // A function mapped to a guide group in tempGuideFuncMap gets no tip once
                        // that group's guide value is nonzero; a function with no mapping uses
                        // group 0 and always gets a tip.
                        uint guideGroup = (uint)(HotGuideQueueInfo.tempGuideFuncMap.ContainsKey(funcOpenDef.id) ? HotGuideQueueInfo.tempGuideFuncMap[funcOpenDef.id] : 0);
                        if (!(guideGroup != 0 && GuideManager.GetGuideValue(guideGroup) != 0))
                        {
                            OpenModuleQueueMessage message = new OpenModuleQueueMessage(QueueHandleType.HANDLE_TYPE_OPEN_OTHER_LEVEL);
                            message.name = "FuncOpenPanel";
                            message.data = funcOpenDef.id;
                            message.isCloseOver = true;
                            // With no popup open, the panel is shown at once with Now priority.
                            // While a popup is open, it is queued on the middle notify line only
                            // if isMessage is set; otherwise that tip is dropped.
                            if (!PopupManager.isPopup)
                            {
                                PopupManager.AddModelList(message, (int)ModalCopeType.Priority.Now);
                            }
                            else
                            {
                                if (isMessage)
                                {
                                    QueueManager.AddMessage(QueueNotifyLine.Middle, message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans every function-open definition for one whose LV open condition names this exact
        /// level and whose isNotice hot data is the string "1". The first match in funcMap's
        /// enumeration order wins, and null means no tip for that level.
        /// </summary>
        public static FuncOpenTipsDefinition GetOpenFuncShowInLevelUp(uint level)
        {
            List<int> param = null;

            foreach (var kv in FuncOpenTipsDefined.GetInstance().funcMap)
            {
                if (kv.Value.openDict.TryGetValue((byte)FuncOpenTipsDefinition.OpenType.LV, out param))
                {
                    // An LV entry with an empty parameter list is skipped rather than indexed.
                    if (param.Count >= 1)
                    {
                        string notice = string.Empty;
                        bool isHasNotice = kv.Value.passHotData.TryGetValue("isNotice", out notice);
                        if (param[0] == level && isHasNotice && notice == "1")
                        {
                            return kv.Value;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Decides whether a customization image can be used. Skin-type items defer entirely to the
        /// skin manager. The currently worn head or border and the project defaults for head,
        /// border and title count as unlocked. Anything else needs at least one copy in the
        /// inventory.
        /// </summary>
        [ReplaceFunction()]
        public static new bool IsHeadOrBorderOrBackgroundUnLock(CustomizeShowDefinition imgdef)
        {
            var itemDef = ItemDefined.GetInstance().GetItemDefinition(imgdef.itemId);
            // For items with effectType 15, the skin manager's answer on effectNum1 is final and
            // none of the checks below run.
            if (itemDef != null && itemDef.effectType == 15)
            {
                return App.NewSkinManager.IsActive((uint)itemDef.effectNum1);
            }

            if (imgdef.type == (byte)CustomizeShowDefinition.ShowType.HEAD)
            {
                if (imgdef.itemId == UserManager.HeadImgId || imgdef.itemId == ProjectDefined.GetInstance().headImgId)
                {
                    return true;
                }
            }
            if (imgdef.type == (byte)CustomizeShowDefinition.ShowType.BORDER)
            {
                if (imgdef.itemId == UserManager.HeadBorderId || imgdef.itemId == ProjectDefined.GetInstance().headBorderId)
                {
                    return true;
                }
            }
            if (imgdef.type == (byte)CustomizeShowDefinition.ShowType.TITLE && imgdef.itemId == ProjectDefined.GetInstance().titleId)
            {
                return true;
            }

            // Every other case ends here, including HEAD or BORDER entries that are neither worn
            // nor a default.
            if (ItemManager.GetItemCount(imgdef.itemId) > 0)
            {
                return true;
            }
            return false;
        }

        [ReplaceFunction()]
        public static new void Initialize(uint roleId, ServerInfo serverInfo, Dictionary<object, SpObject> table)
        {
            // SetTitle runs after the replaced Initialize, reading the same login table that
            // UserManager was just given.
            __Hotfix_Initialize.Invoke(null, roleId, serverInfo, table);
            HotfixUserManager.SetTitle(table);
        }
        
        /// <summary>
        /// Raised after every VIP update with the signed change in VIP experience; it fires even
        /// when the change is zero.
        /// </summary>
        public static Action<long> OnVipExpChangeNum;

        [ReplaceFunction()]
        private new static void OnVIP(SpRpcResult result)
        {
            // vipExp is captured before the replaced handler runs. Widening to long lets a drop
            // come out negative: 250 cached and 100 after gives -150, while a rise from 100 to 250
            // gives 150.
            uint vipExpCache = UserManager.vipExp;
            __Hotfix_OnVIP.Invoke(null, result);
            DispatchVipExpChangeNum((long)UserManager.vipExp - vipExpCache);
        }

        private static void DispatchVipExpChangeNum(long count)
        {
            if(OnVipExpChangeNum != null)
                OnVipExpChangeNum(count);
        }

        /// <summary>
        /// Raised with the signed diamond change whenever a property update carries a Diamond value
        /// different from blueDiamond.
        /// </summary>
        public static Action<long> DiamondChange;

        [ReplaceFunction()]
        private new static void OnProperty(SpRpcResult result)
        {
            // The diff is taken before the replaced OnProperty runs, comparing the incoming value
            // with blueDiamond as it stood on entry. For example, 500 held and 480 received raises
            // DiamondChange with -20, while an equal value raises nothing.
            if (result.Data["Diamond"] != null)
            {
                var userDiamondCache = UserManager.blueDiamond;
                var newValue = result.Data["Diamond"].AsLong();
                var diff = newValue - userDiamondCache;
                userDiamondCache = (uint)newValue;
                if (diff != 0)
                {
                    if (DiamondChange != null)
                    {
                        DiamondChange.Invoke(diff);
                    }
                }
            }
            __Hotfix_OnProperty.Invoke(null, result);
        }

        /// <summary>
        /// Asks the server for a random nickname with no request payload. The callback runs only
        /// when the reply carries a Nickname field; without it the callback is never called.
        /// </summary>
        public static void ReqToGetRandomNickName(Action<string> callback)
        {
            Action<SpRpcResult> doCallback = delegate (SpRpcResult result)
            {
                if (result.Data != null && result.Data["Nickname"] != null)
                {
                    string nickName = result.Data["Nickname"].AsString();
                    callback?.Invoke(nickName);
                }
            };

            SocketConnection.SendAsyncDiscRetry("c4475", null, doCallback, null);
        }

        /// <summary>
        /// Maps a user id to the server timestamp, as a string, of its pending info request.
        /// ReqUserInfo uses it to drop repeat requests made in the same second, and either response
        /// path removes the entry.
        /// </summary>
        private static Dictionary<uint, string> _userDict = new Dictionary<uint, string>();

        /// <summary>
        /// Robot ids never reach UserManager. Their info is built from the top-arena robot table,
        /// and an unknown robot id yields a blank UserInfo rather than null.
        /// </summary>
        public static UserInfo GetUserInfoInCludeRobot(uint userId)
        {
            if (ProjectSetting.IsRobot(userId))
            {
                UserInfo userInfo = new UserInfo();
                TopArenaRobotDefinition def = TopArenaDefined.GetInstance().GetRobotDefById(userId);
                if (def != null)
                {
                    userInfo.userId = userId;
                    userInfo.nickName = def.name;
                    userInfo.level = def.level;
                    userInfo.headId = def.headImg;
                    userInfo.headBorderId = def.headBorder;
                    userInfo.headPath = string.Empty;
                    // Fight power comes from the opponent data the arena handler derives for this
                    // robot and keeps its default when that call returns null.
                    var topArenaInfo = HotfixArenaManager.topArenaHandler.ParseRobotToOpponent(null, userId);
                    if(topArenaInfo != null)
                    {
                        userInfo.fightPower = (uint)topArenaInfo.fightPower;
                    }
                }
                return userInfo;
            }
            return UserManager.GetUserInfo(userId);
        }

        /// <summary>
        /// Robot ids are ignored with no dispatch at all. A cached entry, used unless forceRefresh
        /// is set, is dispatched at once through UserManager's private DispatchUserInfoResult.
        /// Otherwise a server request is sent and its reply goes to OnGetUserInfoResult.
        /// </summary>
        public static void ReqUserInfo(uint userId, bool forceRefresh = false)
        {
            UserInfo cache = null;
            if (ProjectSetting.IsRobot(userId))
            {
                return;
            }
            if (!forceRefresh)
            {
                cache = UserManager.GetUserCacheInfo(userId);
            }
            if (cache != null)
            {
                ClassPrivateTool.CallStaticMethod(typeof(UserManager), "DispatchUserInfoResult", new object[] { cache });
            }
            else
            {
                // Both callbacks clear the throttle entry so a later request for the same id is
                // not blocked. The success callback forwards the result outside its try block, so
                // exceptions from OnGetUserInfoResult are not swallowed.
                Action<SpRpcResult> callbackError = delegate(SpRpcResult result)
                {
                    try
                    {
                        if (_userDict != null)
                        {
                            _userDict.Remove(userId);
                        }
                        Debug.LogWarning("callbackError:" + userId);
                    }
                    catch { }
                };
                Action<SpRpcResult> doCall = delegate(SpRpcResult result)
                {
                    try
                    {
                        if (_userDict != null)
                        {
                            _userDict.Remove(userId);
                        }
                        Debug.LogWarning("callback:" + userId);
                    }
                    catch { }
                    ClassPrivateTool.CallStaticMethod(typeof(UserManager), "OnGetUserInfoResult", new object[] { result });
                };

                try
                {
                    // A forced refresh neither checks nor records a throttle timestamp. For a
                    // normal request, a stored timestamp equal to the current server second ends
                    // the call without sending; otherwise the current second is stored and the
                    // request goes out.
                    if (_userDict != null && !forceRefresh)
                    {
                        string timeStr;
                        if (_userDict.TryGetValue(userId, out timeStr))
                        {
                            if (timeStr.ToLong() == TimeManager.serverLocalTimestamp)
                            {
                                ///发送间隔小于1s的请求不发
                                return;
                            }
                        }
                        _userDict[userId] = TimeManager.serverLocalTimestamp.ToString();
                    }
                }
                catch { }
                Action<String, SpObject, Action<SpRpcResult>, Action<SpRpcResult>> send = SocketConnection.SendDiscRetry;
                // c3133 carries the user id in a UserId table; doCall handles the reply and
                // callbackError handles the failure.
                send("c3133", new SpTable("UserId", userId), doCall, callbackError);
            }
        }
    }
}
