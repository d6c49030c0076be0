// Stand-in for the client's UserManager: the signed-in player's profile, and a cache of other players.
// A player's profile is asked with c3133 (src's command for it); "user.setSignature" is the stand-in's own name, and so are the
// server's pushes of the player's properties, "user.property" (Diamond, as src reads it; Gold, Level) and VIP, "user.vip"
// (VipLevel, VipExp): src names none.
// Left empty: DispatchNobleChanged, DispatchHeadBorderUpdate, DispatchHeadImgUpdate (no listener in src: the client's views listen);
// IsHeadOrBorderOrBackgroundUnLock answers false (src's patch replaces it and does not call it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Login;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.User
{
    public class UserManager
    {
        public static uint roleId;
        public static uint serverId;
        public static string nickname;
        public static string headPath;
        public static uint blueDiamond;
        public static long gold;
        public static DateTime createdTime;
        public static bool hideDiamondPanel;
        public static int payDiamondMonth;
        public static byte showDrawId;
        public static byte vipLevel;
        public static uint vipExp;

        private static uint _level;
        private static uint _oldLvShow;
        private static uint _headImgId;
        private static uint _headBorderId;
        private static readonly Dictionary<uint, UserInfo> _userCache = new Dictionary<uint, UserInfo>();

        public static event Action OnLevelExpUpdate;
        public static event Action<uint, uint> OnLevelUpgrade;
        public static event Action<int> OnPayAmountEvent;
        public static event Action OnPropertyUpdate;
        public static event Action<UserInfo> OnUserInfoResult;
        public static event Action OnVipExpUpdate;
        public static event Action<byte> OnVipLevelChanged;
        public static event Action OnSetSignatureEvent;

        public static uint level
        {
            get { return _level; }
            set
            {
                uint old = _level;
                _level = value;
                if (old != value && OnLevelUpgrade != null)
                {
                    OnLevelUpgrade(old, value);
                }
            }
        }

        public static uint HeadImgId
        {
            get { return _headImgId; }
            set { _headImgId = value; }
        }

        public static uint HeadBorderId
        {
            get { return _headBorderId; }
            set { _headBorderId = value; }
        }

        public static string signature { get; private set; }

        public const string PropertyCommand = "user.property";
        public const string VipCommand = "user.vip";

        static UserManager()
        {
            SocketConnection.AddCommandListener(PropertyCommand, OnProperty);
            SocketConnection.AddCommandListener(VipCommand, OnVIP);
        }

        public static void Initialize(uint roleId, ServerInfo serverInfo, Dictionary<object, SpObject> table)
        {
            UserManager.roleId = roleId;
        }

        // The player's properties pushed: each value sent is kept, a Level only when risen (which shows the level-up).
        public static void OnProperty(SpRpcResult result)
        {
            SpObject data = result.Data;
            if (data["Diamond"] != null)
            {
                blueDiamond = data["Diamond"].AsUint();
            }
            if (data["Gold"] != null)
            {
                gold = data["Gold"].AsLong();
            }
            if (data["Level"] != null && data["Level"].AsUint() > _level)
            {
                level = data["Level"].AsUint();
                ShowLevelUp();
            }
            if (OnPropertyUpdate != null)
            {
                OnPropertyUpdate();
            }
        }

        // The player's VIP pushed: its experience, and its level when that changed.
        public static void OnVIP(SpRpcResult result)
        {
            byte oldLevel = vipLevel;
            if (result.Data["VipLevel"] != null)
            {
                vipLevel = result.Data["VipLevel"].AsByte();
            }
            if (result.Data["VipExp"] != null)
            {
                vipExp = result.Data["VipExp"].AsUint();
            }
            OnVipExpUpdate?.Invoke();
            if (vipLevel != oldLevel && OnVipLevelChanged != null)
            {
                OnVipLevelChanged(vipLevel);
            }
        }

        public static void ShowLevelUp(bool isMessage = false)
        {
            _oldLvShow = _level;
        }

        public static bool IsHeadOrBorderOrBackgroundUnLock(CustomizeShowDefinition imgdef)
        {
            return false;
        }

        public static UserInfo GetUserCacheInfo(uint userId)
        {
            UserInfo info;
            return _userCache.TryGetValue(userId, out info) ? info : null;
        }

        public static UserInfo GetUserInfo(uint userId)
        {
            return GetUserCacheInfo(userId);
        }

        // A cached profile is handed out at once; else the server is asked for it.
        public static void RequestUserInfo(uint userId, bool forceRefresh = false, Action<UserInfo> callback = null)
        {
            UserInfo info = forceRefresh ? null : GetUserCacheInfo(userId);
            if (info != null)
            {
                DispatchUserInfoResult(info);
                callback?.Invoke(info);
                return;
            }
            SocketConnection.SendAsync("c3133", new SpTable("UserId", userId), result =>
            {
                OnGetUserInfoResult(result);
                callback?.Invoke(GetUserCacheInfo(userId));
            });
        }

        public static void ReqSetSignature(string text)
        {
            SocketConnection.SendAsync("user.setSignature", new SpTable("Signature", text), result =>
            {
                signature = text;
                OnSetSignatureEvent?.Invoke();
            });
        }

        public static void DispatchNobleChanged()
        {
        }

        private static void DispatchHeadBorderUpdate(uint id)
        {
        }

        private static void DispatchHeadImgUpdate(uint id)
        {
        }

        private static void DispatchUserInfoResult(UserInfo info)
        {
            if (info != null)
            {
                _userCache[info.userId] = info;
            }
            if (OnUserInfoResult != null)
            {
                OnUserInfoResult(info);
            }
        }

        // The profile row the server sent, read as the client's UserInfo (its ParseExtend is src's hook).
        private static void OnGetUserInfoResult(SpRpcResult result)
        {
            UserInfo info = (UserInfo)BaseUserInfo.ToFromProtoBase(new UserInfo(), result.Data);
            info.ParseExtend(result.Data);
            DispatchUserInfoResult(info);
        }
    }
}
